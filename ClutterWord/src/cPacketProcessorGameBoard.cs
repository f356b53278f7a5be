/*
 * On a client, reads a board string, a mode value and a millisecond duration from the packet. It
 * then either starts the game with that board and duration, or opens the review screen with the
 * duration as its time. A failed read or cast is swallowed and nothing else happens. SinglePlayer
 * is cleared on every call, on the host as well.
 */
using System;

namespace ClutterWord
{
    class cPacketProcessorGameBoard : GameEngine.Network.cPacketProcessor
    {
        public override void Process(GameEngine.Network.cPacket Packet)
        {
            if (Global.Network.IsHost == false)
            {
                try
                {
                    // These three reads must stay in the order the sender wrote them: board
                    // string, then mode, then milliseconds.
                    String strGameBoard = Packet.PacketData.ReadString();
                    cPacketSender.GB_OR_RS game_or_round = (cPacketSender.GB_OR_RS)Packet.PacketData.ReadInt32();
                    // The duration arrives as whole milliseconds, so 90000 becomes a TimeSpan of 1
                    // minute 30 seconds.
                    TimeSpan expiring_time = new TimeSpan(0, 0, 0, 0, Packet.PacketData.ReadInt32());

                    if (game_or_round == cPacketSender.GB_OR_RS.GameBoard)
                    {
                        Global.StartGame(strGameBoard, expiring_time);
                    }
                    else
                    {
                        // Any other mode value takes this branch, not only the review value.
                        Global.SkipCalculationAndSave = true;
                        cForm_ReviewScreen review = (cForm_ReviewScreen)GameEngine.cGameEngine.FormManager.FindFormByName("ReviewScreen");
                        review.Time = expiring_time;
                        GameEngine.cGameEngine.FormManager.TransitionToNewForm("ReviewScreen");
                    }
                }
                catch
                {
                }
            }


            // This runs outside the host check, so receiving any board packet marks the session as
            // multiplayer.
            Global.SinglePlayer = false;
        }
    }
}
