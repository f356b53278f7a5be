/*
 * Reads a word-found packet from another gamer and records the word against that gamer's score,
 * either as valid with its points or as invalid.
 */
namespace ClutterWord
{
    #region Using Directives
    using System;
    using System.Diagnostics;

    using GameEngine.Network;

    using Microsoft.Xna.Framework;
    #endregion

    internal class cPacketProcessorWordFound : cPacketProcessor
    {
        public override void Process(cPacket Packet)
        {
            // A packet of 10 bytes or fewer is traced as corrupt and not applied.
            if (Packet.PacketData.Length > 10)
            {
                try
                {
                    // Fields are read in a fixed order (Int32 milliseconds, the word, Int32
                    // points, a Boolean), which must match how the sender wrote them. Any
                    // exception while reading or recording drops the packet.
                    int Time = Packet.PacketData.ReadInt32();
                    TimeSpan ts = new TimeSpan(0, 0, 0, 0, Time);

                    string Word = Packet.PacketData.ReadString();
                    int Points = Packet.PacketData.ReadInt32();
                    bool ValidWord = Packet.PacketData.ReadBoolean();

                    if (ValidWord)
                    {
                        cPlayerScore.PlayerAddWordValid(Packet.PacketFromGamer.Gamertag, ref Word, Points);
                    }
                    else
                    {
                        cPlayerScore.PlayerAddWordInvalid(Packet.PacketFromGamer.Gamertag, ref Word);
                    }
                }
                catch
                {
                }
            }
            else
            {
                Trace.WriteLine("Received a corrupt packet Length = " + Packet.PacketData.Length);
            }
        }
    }
}
