/*
 * Stamps hull face types onto the faces of boundary representations. The type is given either
 * directly or as a name string per brep.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Geometry.Topology;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    public static class HullFaceTypeUtils
    {
        /// <summary>
        /// Existing HullFaceAttribute entries on each face are cleared before the new one is added,
        /// so repeated calls replace the tag rather than merging with it.
        /// </summary>
        public static void AssignFaceAttributes(IBrep brep, HullFaceType faceType)
        {
            foreach (IFace face in brep.Faces)
            {
                // remove any existing face attribute informtion.
                face.ClearAttributes(typeof(HullFaceAttribute));
                // assign new information:
                face.AddAttribute(new HullFaceAttribute(faceType));
            }
        }

        public static void AssignFaceAttributesByName(IEnumerable<PersistableTuple<IBrep, string>> breps)
        {
            foreach (var brep in breps)
            {
                HullFaceType hft;
                try
                {
                    // The name is parsed without regard to case. If parsing throws, the raw string
                    // is written to the console, and the one-letter codes D, T and S map to Deck,
                    // Transom and Shell. Any other string becomes None, so every brep still gets
                    // an attribute.
                    hft = (HullFaceType)Enum.Parse(typeof(HullFaceType), brep.Item2, true);
                }
                catch
                {
                    Console.WriteLine("trying to guess facetype on mono 3, facetype string = '{0}'", brep.Item2);
                    if (brep.Item2 == "D")
                    {
                        hft = HullFaceType.Deck;
                    }
                    else if (brep.Item2 == "T")
                    {
                        hft = HullFaceType.Transom;
                    }
                    else if (brep.Item2 == "S")
                    {
                        hft = HullFaceType.Shell;
                    }
                    else
                    {
                        hft = HullFaceType.None;
                    }
                }
                AssignFaceAttributes(brep.Item1, hft);
            }
        }
    }
}
