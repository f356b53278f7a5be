using System;
using System.Collections.Generic;
using GameEngine.Network;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;

namespace ClutterWord
{
    class cPacketProcessorPlayerScore : cPacketProcessor
    {

        public override void Process(cPacket Packet)
        {
            try
            {
                string gamerTag = Packet.PacketData.ReadString();
                int scoreThisRound = Packet.PacketData.ReadInt32();
                int scoreOverAll = Packet.PacketData.ReadInt32();
                int roundWordLongest = Packet.PacketData.ReadInt32();
                int playerReadyForNextRound = Packet.PacketData.ReadInt32();
                string wordsFoundThisRound = Packet.PacketData.ReadString();
                int wordsFoundThisRoundCount = Packet.PacketData.ReadInt32();
                int wordsFoundOverAllCount = Packet.PacketData.ReadInt32();
                int wordsFoundOverAllPoints = Packet.PacketData.ReadInt32();
                bool mostRecentWordValid = Packet.PacketData.ReadBoolean();

                cPlayerScore.AddOrUpdate(
                    ref gamerTag,
                    scoreThisRound,
                    scoreOverAll,
                    roundWordLongest,
                    0, //gamepad_index not used in multiplayer
                    ref wordsFoundThisRound,
                    wordsFoundThisRoundCount,
                    wordsFoundOverAllCount,
                    wordsFoundOverAllPoints,
                    mostRecentWordValid,
                    Packet.PacketFromGamer.Gamertag
                    );

            }
            catch (Exception e)
            {
                //ignore but required: Guide.MessageBox beginshow() causes BinaryReader to fail with 
                //this exception "Cannot access a disposed object.Object name: 'stream'."
                //Stack trace shows exception occurring during BeginShow()
                //So the only work around seems to be to ignore it.
                //Other packet reader.reads work
            }
        }

    }



}
