/*
 * Builds the path that leads from absolutePath to relativeTo. It splits both strings on the
 * platform directory separator and finds their shared leading segments. It then climbs with ".."
 * once for each remaining non-empty segment of absolutePath and descends through the rest of
 * relativeTo.
 */
using System;
using System.Text;

namespace FenleLio.Framework
{
    using System.IO;

    public static class PathHelpers
    {
        public static string RelativePath(string absolutePath, string relativeTo)
        {
            char separator = Path.DirectorySeparatorChar;
            string[] absoluteDirectories = absolutePath.Split(separator);
            string[] relativeDirectories = relativeTo.Split(separator);

            //Get the shortest of the two paths 
            int length = absoluteDirectories.Length < relativeDirectories.Length ? absoluteDirectories.Length : relativeDirectories.Length;

            //Use to determine where in the loop we exited 
            int lastCommonRoot = -1;

            //Find common root 
            for (int x = 0; x < length; x++)
            {
                // Segments are compared case-sensitively, so names that differ only in case end
                // the common root.
                if (absoluteDirectories[x] != relativeDirectories[x])
                    break;

                lastCommonRoot = x;
            }
            if (lastCommonRoot == -1)
            {
                throw new ArgumentException("Paths do not have a common base");
            }

            //Build up the relative path 
            StringBuilder relativePath = new StringBuilder();

            //Add on the .. 
            for (int x = lastCommonRoot + 1; x < absoluteDirectories.Length; x++)
            {
                // Empty segments, such as the one a trailing separator leaves, add no level.
                // Example: "a/b/c" to "a/d/e" gives "../../" here, then "d/e".
                if (absoluteDirectories[x].Length > 0)
                {
                    relativePath.Append(@"..").Append(separator);
                }
            }
            if (relativePath.Length == 0)
            {
                relativePath.Append(@".").Append(separator);
            }

            //Add on the folders 
            for (int x = lastCommonRoot + 1; x < relativeDirectories.Length - 1; x++)
            {
                relativePath.Append(relativeDirectories[x]).Append(separator);
            }
            // The last segment gets no trailing separator. When relativeTo lies wholly within the
            // common root, nothing is added.
            if (lastCommonRoot < relativeDirectories.Length - 1)
            {
                relativePath.Append(relativeDirectories[relativeDirectories.Length - 1]);
            }

            return relativePath.ToString();
        }

    }
}
