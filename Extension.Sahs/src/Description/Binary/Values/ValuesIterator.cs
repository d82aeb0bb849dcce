/*
 * Reads value tokens of a size the caller chooses from the values stream. SetRequestedBytesCount
 * must run before IsNext or ToNext, and the size stays until it is changed again.
 * BackToPreviousPosition moves the underlying stream back by one byte, which needs a seekable
 * stream.
 */
using System;

using Extension.Elvotix.Description.Binary.Iterator;
using Extension.Elvotix.Description.Binary.Values.Tokens;

namespace Extension.Elvotix.Description.Binary.Values
{
    public class ValuesIterator : BinaryIteratorBase, IValueIteratorExtension
    {
        /// <summary>
        /// -1 means no size has been requested yet, and IsNext throws while it stays so.
        /// </summary>
        private int _nextTokenBytesCount = -1;

        public override bool IsNext()
        {
            if(this._nextTokenBytesCount == -1)
            {
                throw new Exception("Value not RequestedBytesCount not setted");
            }

            // Example: a 10-byte stream at position 8 with 4 requested gives false, and ToNext
            // then reads nothing.
            return (_inputFileStream.Length - _inputFileStream.Position) >= _nextTokenBytesCount;
        }

        public override void ToNext()
        {
            if (IsNext())
            {
                var bytes = _binaryReader.ReadBytes(_nextTokenBytesCount);
                this._currentBinaryToken = new ValueToken(this._nextTokenBytesCount, bytes);
            }
        }

        public void SetRequestedBytesCount(int count)
        {
            this._nextTokenBytesCount = count;
        }

        public void BackToPreviousPosition()
        {
            this._binaryReader.BaseStream.Position--;
        }
    }
}
