/*
 * Base for forward-only token iterators over a binary stream. SetStream must run first; it wraps
 * the stream in a BinaryReader. Subclasses implement IsNext and ToNext, and ToNext stores the
 * token it reads in _currentBinaryToken for Current to return.
 */
using System;
using System.IO;

namespace Extension.Elvotix.Description.Binary.Iterator
{
    public abstract class BinaryIteratorBase : IBinaryIterator, IDisposable
    {
        protected Stream _inputFileStream;
        protected BinaryReader _binaryReader;
        protected IBinaryToken _currentBinaryToken;

        public abstract bool IsNext();

        public abstract void ToNext();

        public IBinaryToken Current()
        {
            return _currentBinaryToken;
        }

        /// <summary>
        /// Disposes both the reader and the stream, so a stream handed to SetStream is closed when
        /// the iterator is disposed.
        /// </summary>
        public void Dispose()
        {
            if(this._binaryReader != null)
                this._binaryReader.Dispose();
            if(this._inputFileStream != null)
                this._inputFileStream.Dispose();
        }

        public void SetStream(Stream stream)
        {
            if(stream == null)
                throw new ArgumentNullException("stream cannot be null"); 
            // Releases any previous reader and stream before the new stream is taken over.
            this.Dispose();
            this._inputFileStream = stream;
            this._binaryReader =  new BinaryReader(this._inputFileStream);
        }
    }
}
