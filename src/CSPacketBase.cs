
/*
 * Base class for client-to-server packets; subclasses inherit a PacketType that always reports
 * ClientToServer.
 */
namespace ValneVio
{
    public abstract class CSPacketBase : PacketBase
    {
        /// <summary>
        /// 获取数据包类型。
        /// </summary>
        public override PacketType PacketType
        {
            get
            {
                return PacketType.ClientToServer;
            }
        }
    }
}
