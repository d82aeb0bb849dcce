/*
 * A bus interface the program can connect through: its name, address, port, position in the list and kind.
 */
namespace lanleLor.Base.Interfaces
{
    public interface IConnectionInterface
    {
        string Name { get; set; }

        string Address { get; set; }

        ushort Port { get; set; }

        int Index { get; set; }

        ConnectionType Type { get; set; }
    }
}
