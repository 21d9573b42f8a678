/*
 * Packet header for client-to-server traffic; its only change to PacketHeaderBase is that
 * PacketType always reports ClientToServer.
 */
using GameFramework;

namespace ValneVio
{
    /// <summary>
    /// 客户端地心包包头。
    /// </summary>
    public sealed class CSPacketHeader : PacketHeaderBase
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
