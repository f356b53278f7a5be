using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameEngine.Network
{
    /// <summary>
    /// Routes each incoming packet to a registered processor. The first Int32 in the packet selects
    /// it by registration order.
    /// </summary>
    public class cPacketProcessor
    {
        // We will provide the capability to process packets from multiple
        // types - this will allow support for multiple "games" in the future.
        // We will only support 1 "at this time"
        public static void AddPacketProcessor(cPacketProcessor PacketProcessor)
        {
            mPacketProcessors.Add(PacketProcessor);
        }

        // all packets come in here, then we call the appropriate
        // packet processor
        public static void ProcessPacket(cPacket Packet)
        {
            // determine the type of packet this is -
            int t = GetPacketType(Packet);

            // Unknown or negative packet types are dropped silently. The type Int32 has already
            // been read, so Process receives the stream positioned after it.
            if ((t >= 0) && (t < mPacketProcessors.Count))
            {
                cPacketProcessor pp = mPacketProcessors[t];
                pp.Process(Packet);
            }
        }

        private static int GetPacketType(cPacket Packet)
        {
            int PacketType = Packet.PacketData.ReadInt32();

            return PacketType;
        }


        /// <summary>
        /// Base does nothing. Subclasses read the rest of the packet.
        /// </summary>
        public virtual void Process(cPacket Packet)
        {
        }

        private static List<cPacketProcessor> mPacketProcessors = new List<cPacketProcessor>();
    }
}
