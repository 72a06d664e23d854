using System;
using System.IO;
using System.Text;

namespace FenleLio.Scripting
{
    /// <summary>
    /// A write-only stream that decodes the bytes written to it and passes the text on to a
    /// <see cref="TextWriter"/>.
    /// </summary>
    public class TextWriterStream : Stream
    {
        private readonly TextWriter _writer;
        private readonly Decoder _decoder;

        public TextWriterStream(TextWriter writer)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            _writer = writer;
            // IronPython encodes its output with the console's encoding, taken when the engine was
            // made, whatever the writer's own encoding; a decoder keeps the bytes of a character
            // split across two writes.
            _decoder = Console.OutputEncoding.GetDecoder();
        }

        public override bool CanRead
        {
            get { return false; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override void Flush()
        {
            _writer.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            char[] chars = new char[_decoder.GetCharCount(buffer, offset, count)];
            int length = _decoder.GetChars(buffer, offset, count, chars, 0);
            if (length > 0) {
                // Passed on as one string: a writer may override Write(string) alone.
                _writer.Write(new string(chars, 0, length));
            }
        }
    }
}
