/*
 * Minimal IData with separate read and write expando objects, created empty in the constructor.
 */
using System.Dynamic;
using lanleLor.Base.Interfaces;

namespace lanleLor.Base
{
    public class Data : IData
    {
        public Data()
        {
            Read = new ExpandoObject();
            Write = new ExpandoObject();
        }

        public object Read { get; private set; }
        public object Write { get; private set; }
    }
}
