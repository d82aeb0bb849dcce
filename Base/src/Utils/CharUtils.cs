/*
 * Letters counted from a first one: channel and output captions ('a'.Offset(2) gives 'c').
 */
namespace lanleLor.Utils
{
    public static class CharUtils
    {
        public static char Offset(this char first, int offset)
        {
            return (char)(first + offset);
        }
    }
}
