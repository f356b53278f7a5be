/*
 * A packet processor whose Process override takes a packet and does nothing with it.
 */
namespace ClutterWord
{
    #region Using Directives
    using System.Diagnostics;

    using GameEngine.Network;

    using Microsoft.Xna.Framework;
    #endregion

    internal class cPacketProcessorPlayerReady : cPacketProcessor
    {
        public override void Process(cPacket Packet)
        {
        }
    }
}
