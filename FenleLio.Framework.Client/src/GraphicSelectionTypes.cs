/*
 * Kinds of geometric entity that can be selected, each with an explicit numeric code.
 */
namespace FenleLio.Framework.Client
{
	public enum GraphicSelectionTypes
	{
		Unknown=0,
		Vertex=1,
		Edge=2,
		Face=3,
		Loop=4,
		Shell=5,
		Region=6,
		Brep=7,
		Component=8
	}
}
