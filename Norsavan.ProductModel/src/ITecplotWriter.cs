/*
 * Emits Tecplot output as formatted text, optionally as a whole line, or as a sequence of numbers.
 */
using System.Collections.Generic;

namespace Norsavan.ProductModel
{
    public interface ITecplotWriter
    {
        void Write(string text, params object[] o);

        void WriteLine(string text, params object[] o);

        void Write(IEnumerable<double> o);
    }
}
