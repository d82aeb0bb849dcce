/*
 * Builds a BinaryLayout from a stream of layout bytes.
 */
using System.IO;
using Extension.Elvotix.Description.Binary.Models;

namespace Extension.Elvotix.Description.Binary.Layout
{
    public interface ILayoutBuilder
    {
        BinaryLayout Build(Stream stream);
    }
}
