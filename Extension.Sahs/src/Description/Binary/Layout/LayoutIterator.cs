/*
 * Reads a layout stream in two-byte steps and lets LayoutTokenFactory classify each pair as an
 * element, attribute or instruction token. The stream length and position decide whether another
 * complete pair remains, so a trailing odd byte is never read.
 */
using System.IO;
using Extension.Elvotix.Description.Binary.Iterator;
using Extension.Elvotix.Description.Binary.Layout.Tokens;

namespace Extension.Elvotix.Description.Binary.Layout
{
    public class LayoutIterator : BinaryIteratorBase
    {
        private readonly IBinaryTokenFactory _binaryTokenFactory;

        public LayoutIterator()
        {
            this._binaryTokenFactory = new LayoutTokenFactory();
        }

        public override bool IsNext()
        {
            return _inputFileStream.Length - _inputFileStream.Position >= 2;
        }

        public override void ToNext()
        {
            // With fewer than two bytes left nothing is read, and Current keeps the token read
            // before.
            if (IsNext())
            {
                var bytes = _binaryReader.ReadBytes(2);
                this._currentBinaryToken = _binaryTokenFactory.Create(bytes);
            }
        }
    }
}
