/*
 * Gives read-only access to a point's X, Y and Z coordinates plus a dimension count. Callers can
 * read positions without depending on a concrete point type.
 */
using System.Reflection;

namespace FenleLio.Geometry
{
    public interface ICartesianPoint
    {
        int Dimensions { get; }

        /// <summary>
        /// X coordinate
        /// </summary>
        [Obfuscation(Exclude = true, Feature = "renaming", ApplyToMembers = true)]
        double X { get; }

        /// <summary>
        /// Y coordinate
        /// </summary>
        [Obfuscation(Exclude = true, Feature = "renaming", ApplyToMembers = true)]
        double Y { get; }

        /// <summary>
        /// Z coordinate
        /// </summary>
        [Obfuscation(Exclude = true, Feature = "renaming", ApplyToMembers = true)]
        double Z { get; }
    }
}
