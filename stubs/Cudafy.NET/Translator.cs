// A small stand-in for Cudafy.NET, written from the project's calls: the C# to kernel translator.
// It translates nothing; its module is only ever loaded on a device, and there is none.
namespace Cudafy.Translator
{
	/// <summary>Turns [Cudafy] methods into a module.</summary>
	public static class CudafyTranslator
	{
		public static eLanguage Language { get; set; } = eLanguage.Cuda;

		/// <summary>A module for the calling type's kernels (empty here).</summary>
		public static CudafyModule Cudafy()
		{
			return new CudafyModule();
		}
	}
}
