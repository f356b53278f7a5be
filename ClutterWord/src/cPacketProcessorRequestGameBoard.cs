/*
 * Answers a peer's request for the board. The host sends the board string and the current form's
 * time, tagged as game board or review screen depending on which form is showing. Then any peer,
 * host or not, that has a board sends every found word to the requester.
 */
namespace ClutterWord
{
    using GameEngine;
    using GameEngine.Network;

    internal class cPacketProcessorRequestGameBoard : cPacketProcessor
    {
        public override void Process(cPacket Packet)
        {
            if (Global.Network.IsHost)
            {
                // Exceptions while reading the form or sending are swallowed, so a failure skips
                // the board send but not the word replay below.
                try
                {
                    cForm_GameBoard gForm = GameEngine.cGameEngine.FormManager.CurrentForm as cForm_GameBoard;
                    if (gForm != null)
                    {
                        cPacketSender.SendGameBoard(Global.GameBoard.GameBoard, cPacketSender.GB_OR_RS.GameBoard, gForm.Time, Packet.PacketFromGamer);
                    }

                    cForm_ReviewScreen RSForm = GameEngine.cGameEngine.FormManager.CurrentForm as cForm_ReviewScreen;
                    if (RSForm != null)
                    {
                        cPacketSender.SendGameBoard(Global.GameBoard.GameBoard, cPacketSender.GB_OR_RS.ReviewScreen, RSForm.Time, Packet.PacketFromGamer);
                    }
                }
                catch
                {
                }
            }
            if (Global.GameBoard != null)
            {
                foreach (cGameBoard_FoundWord wordFound in Global.GameBoard.FoundWords)
                {
                    cPacketSender.SendWordFound(wordFound, Packet.PacketFromGamer);
                }
            }
        }
    }
}
