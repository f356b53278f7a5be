/*
 * Pairs a received packet's reader with the gamer it came from; Clear sets both to null.
 */
using Microsoft.Xna.Framework.Net;

namespace GameEngine.Network
{
    public class cPacket
    {
        public PacketReader PacketData;
        public NetworkGamer PacketFromGamer;

        public void Clear()
        {
            PacketData = null;
            PacketFromGamer = null;
        }
    }
}
