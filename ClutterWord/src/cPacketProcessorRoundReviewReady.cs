/*
 * Handles a round-review-ready packet by marking the gamer who sent it as ready in the player
 * scores.
 */
using GameEngine;
using GameEngine.Network;
using Microsoft.Xna.Framework.GamerServices;
namespace ClutterWord
{
    class cPacketProcessorRoundReviewReady : cPacketProcessor
    {
        public override void Process(cPacket Packet)
        {
            cPlayerScore.PlayerInGameRoundReviewReady(Packet.PacketFromGamer.Gamertag);
        }
    }
}
