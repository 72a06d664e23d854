// A small stand-in for Cudafy.NET, written from the project's calls: part 003 imports this
// namespace but calls nothing in it; one type keeps the import valid.
namespace Cudafy.Compilers
{
	/// <summary>Options of a kernel compiler.</summary>
	public abstract class CompilerOptions
	{
	}
}
