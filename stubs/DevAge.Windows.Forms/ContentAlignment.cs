// A small stand-in for DevAge.Drawing (part of DevAge, used with SourceGrid), written from the
// project's calls: the alignment of a cell's text and image.
namespace DevAge.Drawing
{
	/// <summary>Where text or an image sits inside a cell.</summary>
	public enum ContentAlignment
	{
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
	}
}
