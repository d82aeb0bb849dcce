/*
 * A contract for writing data to a CSV stream and reading it back; the caller supplies the open
 * writer or reader.
 */
using System.IO;

namespace lanleLor.SBus.ViewModels
{
    public interface ICsvManager
    {
        void ExportToCsv(StreamWriter streamWriter);
        void ImportFromCsv(StreamReader streamReader);
    }
}
