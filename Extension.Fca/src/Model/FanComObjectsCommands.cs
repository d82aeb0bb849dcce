/*
 * Byte-backed fan communication object commands, with codes 1 to 3.
 */
namespace lanleLor.Fca.Model
{
    public enum FanComObjectsCommands : byte
    {
        CmdComObjValueWrite = 1,
        CmdComObjUpdate = 2,
        CmdComObjUpdateValue = 3
    }
}
