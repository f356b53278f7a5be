/*
 * Builds and sends the game's network packets through Global.Network. Each method returns at once
 * when there is no session (the bool methods return false). Otherwise it opens a packet with
 * SendPrepare and a type id, adds fields in a fixed order, then sends it to everyone or to one
 * gamer. The field order is the wire layout, so the receiving side must read fields back in the
 * same order and with the same types.
 */
using System;
using GameEngine.Network;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace ClutterWord
{
    class cPacketSender
    {
        #region "Private Variables"
        /// <summary>
        /// Type ids go first in each packet and pick the receiving processor; the values must match
        /// on both ends, and id 2 is not used here.
        /// </summary>
        const int PACKET_GAME_VERSION = 0;
        const int PACKET_GAME_START = 1;

        const int PACKET_WORD_FOUND = 3;
        const int PACKET_PLAYER_SCORE = 4;

        const int PACKET_REQUEST_GAMEBOARD = 5;
        const int PACKET_GAMEBOARD = 6;

        const int PACKET_ROUND_REVIEW_READY = 7;
        #endregion
        static public void SendGameVersion()
        {
            if (Global.Network == null) return;
            System.Diagnostics.Trace.WriteLine("cPacketSender - SendGameVersion()"); 
            System.Version V = Global.GetVersion();
            Global.Network.SendPrepare(PACKET_GAME_VERSION);
            // The version goes out as four parts in the order Major, Minor, Build, Revision.
            Global.Network.SendAddData(V.Major);
            Global.Network.SendAddData(V.Minor);
            Global.Network.SendAddData(V.Build);
            Global.Network.SendAddData(V.Revision);
            Global.Network.Send();
        }
        static public void SendGameStart(TimeSpan TS, string GameBoard)
        {
            if (Global.Network == null) return;
            Global.Network.SendPrepare(PACKET_GAME_START);
            Global.Network.SendAddData(TS); //Add in the starting TIMESPAN
            Global.Network.SendAddData(GameBoard); //Add in the gameboard
            Global.Network.Send();
        }
        static public void SendWordFound( cGameBoard_FoundWord Word, NetworkGamer NG)
        {
            if (Global.Network == null) return;
            Global.Network.SendPrepare(PACKET_WORD_FOUND);
            // This single-gamer overload writes TimeSpan.Zero where the broadcast overload writes
            // a time, so both produce the same layout for one reader.
            Global.Network.SendAddData(TimeSpan.Zero);
            Global.Network.SendAddData(Word.Word);
            Global.Network.SendAddData(Word.Points);
            Global.Network.SendAddData(Word.ValidWord);
            Global.Network.SendToSinglePlayer(NG, SendDataOptions.Reliable);
        }
        static public void SendWordFound(TimeSpan TS, cGameBoard_FoundWord Word)
        {
            if (Global.Network == null) return;
            Global.Network.SendPrepare(PACKET_WORD_FOUND);
            Global.Network.SendAddData(TS);
            Global.Network.SendAddData(Word.Word);
            Global.Network.SendAddData(Word.Points);
            Global.Network.SendAddData(Word.ValidWord);
            Global.Network.Send(SendDataOptions.Reliable);
        }
        static public bool SendPlayerScore(cPlayerScore PS, bool InGameScore, NetworkGamer NG)
        {
            if (Global.Network == null) return false;
            Global.Network.SendPrepare(PACKET_PLAYER_SCORE);
            Global.Network.SendAddData(PS.GamerTag);
            Global.Network.SendAddData(PS.ScoreOverall);
            Global.Network.SendAddData(PS.ScoreSingleRound);
            Global.Network.SendAddData(PS.RoundsPlayed);
            Global.Network.SendAddData(PS.ScoreThisRound);
            Global.Network.SendAddData(PS.WordLongest);
            Global.Network.SendAddData(PS.WordsValid);
            Global.Network.SendAddData(PS.WordsInvalid);
            Global.Network.SendAddData(PS.CharactersValidWords);
            Global.Network.SendAddData(InGameScore);
            // This overload sends with SendDataOptions.None, so delivery to the one gamer is not
            // guaranteed; the broadcast overload below uses Reliable.
            return Global.Network.SendToSinglePlayer(NG, SendDataOptions.None);
        }
        static public bool SendPlayerScore(cPlayerScore PS, bool InGameScore)
        {
            if (Global.Network == null) return false;
            Global.Network.SendPrepare(PACKET_PLAYER_SCORE);
            Global.Network.SendAddData(PS.GamerTag);
            Global.Network.SendAddData(PS.ScoreOverall);
            Global.Network.SendAddData(PS.ScoreSingleRound);
            Global.Network.SendAddData(PS.RoundsPlayed);
            Global.Network.SendAddData(PS.ScoreThisRound);
            Global.Network.SendAddData(PS.WordLongest);
            Global.Network.SendAddData(PS.WordsValid);
            Global.Network.SendAddData(PS.WordsInvalid);
            Global.Network.SendAddData(PS.CharactersValidWords);
            // The InGameScore flag is the last field in both overloads.
            Global.Network.SendAddData(InGameScore);
            return Global.Network.Send(SendDataOptions.Reliable);
        }
        static public void SendRequestGameBoard()
        {
            if (Global.Network == null) return;
            Global.Network.SendPrepare(PACKET_REQUEST_GAMEBOARD);
            Global.Network.Send();
        }
        /// <summary>
        /// Sent as an int, so GameBoard goes out as 0 and ReviewScreen as 1; reordering the members
        /// changes the values on the wire.
        /// </summary>
        public enum GB_OR_RS
        {
            GameBoard,
            ReviewScreen
        }
        static public void SendGameBoard(string GameBoard, GB_OR_RS GR, TimeSpan TimeRemaining, NetworkGamer SendTo)
        {
            if (Global.Network == null) return;
            Global.Network.SendPrepare(PACKET_GAMEBOARD);
            Global.Network.SendAddData(GameBoard);
            Global.Network.SendAddData((int)GR);
            Global.Network.SendAddData(TimeRemaining);
            Global.Network.SendToSinglePlayer(SendTo, SendDataOptions.Reliable);
        }
        static public void SendRoundReviewReady()
        {
            if (Global.Network == null) return;
            Global.Network.SendPrepare(PACKET_ROUND_REVIEW_READY);
            Global.Network.Send();
            // The local signed-in gamer is marked ready directly, through the same call the packet
            // processor uses for remote senders; this happens only when a session exists, because
            // of the early return.
            if (Global.SIG != null)
            {
                cPlayerScore.PlayerInGameRoundReviewReady(Global.SIG.Gamertag);
            }
        }

    }
}
