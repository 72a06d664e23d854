/*
 * Declares a message log that accepts text, single lines or lists of lines, and that can be
 * cleared or saved to a file.
 */
using System.Collections.Generic;

namespace FenleLio.Framework
{
    public interface IMessageServiceProvider
    {
        void Write(string message);

        void WriteLine(string message);

        void WriteLines(IList<string> messages);

        void ClearMessageLog();

        void SaveMessageLog(string fileName);
    }
}
