/*
 * Declares a disposable cursor over a stream that yields IBinaryToken values, plus a factory that
 * makes a token from raw bytes.
 */
using System;
using System.IO;

namespace Extension.Elvotix.Description.Binary.Iterator
{
    public interface IBinaryIterator : IDisposable
    {
        void SetStream(Stream stream);
        bool IsNext();
        void ToNext();
        IBinaryToken Current();
    }
    
    public interface IBinaryToken
    {
        byte[] Value { get; }
    }

    public interface IBinaryTokenFactory
    {
        IBinaryToken Create(byte[] bytes);
    }
}
