/*
 * Byte-sized packet direction, where Undefined is 0, the default value.
 */
namespace ValneVio
{
    public enum PacketType : byte
    {
        Undefined,
        ClientToServer,
        ServerToClient
    }
}
