using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Reads numbers from the elements of an XML document, in the invariant culture.
    /// </summary>
    public static class XmlDocReader
    {
        private static readonly char[] _separators = new char[] { ' ', '\t', '\r', '\n', ',', ';' };

        /// <summary>
        /// The number held by the first element of the given name, or NaN when there is none.
        /// </summary>
        public static double ReadDoubleElement(XmlDocument doc, string elementName)
        {
            XmlNodeList nodes = doc.GetElementsByTagName(elementName);
            if (nodes.Count == 0)
            {
                return double.NaN;
            }

            return double.Parse(nodes[0].InnerText.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The numbers held by the elements of the given name, in document order; an element may
        /// hold one number or several separated by blanks, commas or semicolons.
        /// </summary>
        public static IList<double> ReadDoubleElementList(XmlDocument doc, string elementName)
        {
            var values = new List<double>();
            foreach (XmlNode node in doc.GetElementsByTagName(elementName))
            {
                values.AddRange(node.InnerText
                    .Split(_separators, StringSplitOptions.RemoveEmptyEntries)
                    .Select(s => double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture)));
            }

            return values;
        }
    }
}
