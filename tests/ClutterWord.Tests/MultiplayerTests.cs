/*
 * Drives the one shared game through its multiplayer paths: menu choices that open public and
 * private games, and packets built as another player's game would send them and fed straight to
 * cPacketProcessor.ProcessPacket. Replies are read back from the remote NetworkGamer's Inbox. Each
 * packet starts with an int type, followed by that type's fields in the order the processor reads
 * them. Every test runs on the game thread through TestGame.Run, so Global state such as Network,
 * SinglePlayer and the player list carries over from one test to the next unless a test resets it.
 * Paid wraps the tests that need the trial lifted and puts the game back on the menu afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameEngine;
using GameEngine.Network;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Xunit;

namespace ClutterWord.Tests
{
    public class MultiplayerTests
    {
        static cForm Current { get { return cGameEngine.FormManager.CurrentForm; } }

        /// <summary>
        /// Sets both the menu-wide A and the A of the active pad, so the press counts on forms that
        /// read either one.
        /// </summary>
        static void A() { TestGame.Press(I => { I.MenuJustPressedA = true; I.ButtonJustPressedA[(int)Global.PlayerIndexActive] = true; }); }

        /// <summary>
        /// Runs with the trial lifted (multiplayer is for paid games), then back on the menu.
        /// </summary>
        static void Paid(Action Test)
        {
            // The finally block runs even when an assert fails, so trial mode and the menu are
            // restored before the next test starts.
            TestGame.Run(() =>
            {
                Guide.IsTrialMode = false;
                try { Test(); }
                finally
                {
                    Guide.IsTrialMode = true;
                    // Waits for any transition to finish before reading Current.Name;
                    // mid-transition the name could still be the outgoing form.
                    TestGame.FramesUntil(() => !cGameEngine.FormManager.TransitionInProgress, 100);
                    // Back on the menu, which opens its own session again.
                    if (Current.Name != "Menu")
                    {
                        // Closing and clearing the session the test left behind stops it from
                        // carrying into the menu and the next test.
                        if (Global.Network != null) Global.Network.CloseSession();
                        Global.Network = null;
                        cGameEngine.FormManager.TransitionToNewForm("Menu", cFormManager.FORM_TRANSITIONS.Instant);
                    }
                    TestGame.ToMenu();
                }
            });
        }

        /// <summary>
        /// A packet as another player's game sends it: the type, then the fields.
        /// </summary>
        static cPacket From(NetworkGamer Sender, int Type, Action<PacketWriter> Fields)
        {
            // Fields goes straight after the type, so each caller writes exactly the layout the
            // processor expects for that type.
            PacketWriter W = new PacketWriter();
            W.Write(Type);
            Fields(W);
            PacketReader R = new PacketReader();
            R.BaseStream.Write(((MemoryStream)W.BaseStream).ToArray());
            // Rewinds the stream after copying the bytes in; without this the processor would
            // start reading at the end of the stream.
            R.BaseStream.Position = 0;
            return new cPacket { PacketData = R, PacketFromGamer = Sender };
        }

        /// <summary>
        /// A reader for each packet handed to the gamer, in order.
        /// </summary>
        static BinaryReader[] Received(NetworkGamer Gamer)
        {
            // Each Inbox entry's Key holds the raw bytes of one packet; a fresh reader per packet
            // lets asserts read each one from its start.
            return Gamer.Inbox.ToArray().Select(P => new BinaryReader(new MemoryStream(P.Key))).ToArray();
        }

        [Fact]
        public void PublicGameStartsAloneAsHostAndAnswersABoardRequest()
        {
            Paid(() =>
            {
                TestGame.ChooseMenuButton(0);
                TestGame.Press(I => I.MenuJustPressedUp = true);
                A();                                                // Public game
                TestGame.FramesUntil(() => Current.Name == "GameBoard" && !cGameEngine.FormManager.TransitionInProgress, 400);
                Assert.False(Global.SinglePlayer);
                Assert.Equal(Global.GAME_TYPE_NORMAL_GAME, Global.GameSessionProperties);

                cForm_GameBoard Board = (cForm_GameBoard)Current;
                // Gives the round 100 seconds so it does not end while the test is typing.
                Board.Time = TimeSpan.FromSeconds(100);
                // The first letter of the board is always on the board, so a one-letter word can
                // be typed without knowing the layout.
                string Word = Global.GameBoard.GameBoard.Substring(0, 1);      // a one-letter try
                foreach (char C in Word) Board.KeyPress((Keys)C, C);
                Board.KeyPress(Keys.Enter, null);

                NetworkGamer Remote = new NetworkGamer("Remote Player");
                // Type 5 carries no fields; the host answers it with the board and with the words
                // already found.
                cPacketProcessor.ProcessPacket(From(Remote, 5, W => { }));
                BinaryReader[] Answer = Received(Remote);
                // Exactly two packets: the board answer (type 6: board string, then GB_OR_RS flag)
                // and one word packet (type 3) for the single word typed.
                Assert.Equal(2, Answer.Length);
                Assert.Equal(6, Answer[0].ReadInt32());            // the board, then the word found
                Assert.Equal(Global.GameBoard.GameBoard, Answer[0].ReadString());
                Assert.Equal((int)cPacketSender.GB_OR_RS.GameBoard, Answer[0].ReadInt32());
                Assert.Equal(3, Answer[1].ReadInt32());
                // Skips the int that comes before the word in a type 3 packet.
                Answer[1].ReadInt32();
                Assert.Equal(Word, Answer[1].ReadString());
            });
        }

        [Fact]
        public void APacketThatCouldNotBeSentIsNotSentWithTheNext()
        {
            TestGame.Run(() =>
            {
                cNetworkSimple Network = new cNetworkSimple();
                Network.SendPrepare(9);
                Network.SendAddData("LOST");
                // Send fails because there is no session, but the prepared type 9 and "LOST" are
                // still in the buffer.
                Assert.False(Network.Send());                      // no session yet
                Network.CreatePrivateSession(Global.NetworkHooks, 1);
                NetworkGamer Remote = new NetworkGamer("Remote Player");
                Network.SendPrepare(7);
                // SendPrepare(7) must start a new buffer: the received packet is 4 bytes, just the
                // int 7, with nothing from the failed send.
                Assert.True(Network.SendToSinglePlayer(Remote, SendDataOptions.ReliableInOrder));
                Network.CloseSession();
                BinaryReader Packet = Received(Remote).Single();
                Assert.Equal(7, Packet.ReadInt32());
                Assert.Equal(4, Packet.BaseStream.Length);
            });
        }

        [Fact]
        public void PrivateGameStartsAsHostAfterASinglePlayerRound()
        {
            Paid(() =>
            {
                // Set to true first, so the later assert shows that starting a private game clears
                // it.
                Global.SinglePlayer = true;                         // as after a single-player round
                TestGame.ChooseMenuButton(0);
                TestGame.Press(I => I.MenuJustPressedDown = true);
                A();                                                // Private game
                TestGame.FramesUntil(() => Current.Name == "GameBoard" && !cGameEngine.FormManager.TransitionInProgress, 400);
                Assert.False(Global.SinglePlayer);
            });
        }

        [Fact]
        public void MenuSharesHighScoresInASessionOfItsOwn()
        {
            TestGame.Run(() =>
            {
                // As after a game whose session was closed: the menu opens one to share scores.
                TestGame.ChooseMenuButton(2);
                if (Global.Network != null) Global.Network.CloseSession();
                Global.Network = null;
                TestGame.Press(I => { I.MenuJustPressedBack = true; I.ButtonJustPressedBack[(int)Global.PlayerIndexActive] = true; });
                TestGame.ToMenu();
                // After Back, the menu must open a network of its own within 100 frames and mark
                // it for sharing high scores within 10 more.
                TestGame.FramesUntil(() => Global.Network != null, 100);
                TestGame.FramesUntil(() => Global.GameSessionProperties == Global.GAME_TYPE_SHARE_HIGHSCORES, 10);
            });
        }

        [Fact]
        public void StartAndBoardPacketsStartTheRoundTheySend()
        {
            Paid(() =>
            {
                TestGame.ToMenu();
                NetworkGamer Host = new NetworkGamer("Host Player");
                Global.StartGameExecuted = false;
                // Type 1 carries the round time, then the board; 90000 comes out as a round of at
                // most 90 seconds, hence the 89 to 90 range once frames have run.
                cPacketProcessor.ProcessPacket(From(Host, 1, W => { W.Write(90000); W.Write(RoundTests.Board); }));
                TestGame.FramesUntil(() => Current.Name == "GameBoard", 5);
                Assert.Equal(RoundTests.Board, Global.GameBoard.GameBoard);
                Assert.InRange(((cForm_GameBoard)Current).Time.TotalSeconds, 89, 90);

                // A client joining late asks for the board: the host's answer puts it on the board.
                cGameEngine.FormManager.TransitionToNewForm("Menu", cFormManager.FORM_TRANSITIONS.Instant);
                TestGame.ToMenu();
                // A network with no session leaves this game as a client, so it takes the board
                // from the answer and does not serve its own.
                Global.Network = new cNetworkSimple();             // no session: not the host
                Global.StartGameExecuted = false;
                // Differs from RoundTests.Board, so the assert shows the board came from the
                // answer and not from the earlier round.
                string Other = "ZZZZZZZZZZZZZZZZZZZZZCATS";
                cPacketProcessor.ProcessPacket(From(Host, 6, W => { W.Write(Other); W.Write((int)cPacketSender.GB_OR_RS.GameBoard); W.Write(60000); }));
                TestGame.FramesUntil(() => Current.Name == "GameBoard", 5);
                Assert.Equal(Other, Global.GameBoard.GameBoard);
                Assert.False(Global.SinglePlayer);
            });
        }

        [Fact]
        public void PlayerPacketsRecordWordsScoresAndReadiness()
        {
            TestGame.Run(() =>
            {
                TestGame.ToMenu();
                NetworkGamer Remote = new NetworkGamer("Word Finder");
                // Clears the player list and adds only the remote player, so GetFirstPlayer below
                // can only return that player.
                cPlayerScore.PlayersRemoveAllFromGame();
                cPlayerScore.PlayerAddToCurrentGame(Remote.Gamertag, Remote);
                // Type 3 fields: an int, the word, its points and whether it is valid; the second
                // packet sends an invalid word worth 0.
                cPacketProcessor.ProcessPacket(From(Remote, 3, W => { W.Write(5000); W.Write("QUIZ"); W.Write(16); W.Write(true); }));
                cPacketProcessor.ProcessPacket(From(Remote, 3, W => { W.Write(6000); W.Write("QZX"); W.Write(0); W.Write(false); }));
                cPlayerScore.ClearQueryList();
                cPlayerScore.OrderPlayerInGameByScoreThisRoundGameBoardScreen();
                cPlayerScore PS = cPlayerScore.GetFirstPlayer();
                Assert.Equal(Remote.Gamertag, PS.GamerTag);
                Assert.Equal(16, PS.ScoreThisRound);
                Assert.Equal(new[] { "QUIZ" }, PS.WordsValidList);
                Assert.Equal(new[] { "QZX" }, PS.WordsInvalidList);

                // Its totals, as cPacketSender.SendPlayerScore writes them, join the table.
                cPacketProcessor.ProcessPacket(From(Remote, 4, W =>
                {
                    // Type 4 fields in the order cPacketSender.SendPlayerScore writes them; only
                    // some of them are asserted below.
                    W.Write(Remote.Gamertag); W.Write(900); W.Write(200); W.Write(7); W.Write(16);
                    W.Write("QUIZZES"); W.Write(60); W.Write(6); W.Write(300); W.Write(true);
                }));
                Assert.Equal(900, PS.ScoreOverall);
                Assert.Equal(200, PS.ScoreSingleRound);
                Assert.Equal(7, PS.RoundsPlayed);
                Assert.Equal("QUIZZES", PS.WordLongest);
                Assert.Equal(300, PS.CharactersValidWords);

                // Ready for the next round on the review screen.
                cPlayerScore.RoundReviewCopyPlayers();
                Assert.False(cPlayerScore.PlayersInGameAllReady());
                cPacketProcessor.ProcessPacket(From(Remote, 7, W => { }));
                Assert.True(cPlayerScore.PlayersInGameAllReady());
                // Removes the remote player so later tests do not see it in the game.
                cPlayerScore.PlayersRemoveAllFromGame();
            });
        }

        [Fact]
        public void OnlyTheOlderSideIsToldToUpgrade()
        {
            Version Mine = Global.GetVersion();
            // Each case pairs the peer's major version with how many upgrade messages are
            // expected: one when the peer is newer, none when it matches or is older.
            foreach (var Case in new[] { (Mine.Major + 1, 1), (Mine.Major, 0), (Mine.Major - 1, 0) })
            {
                // Traced wraps the whole Run, so its listener is attached while the game thread
                // processes the version packet.
                List<string> Lines = TestGame.Traced(() => TestGame.Run(() => cPacketProcessor.ProcessPacket(From(new NetworkGamer("Peer"), 0, W =>
                {
                    W.Write(Case.Item1); W.Write(Mine.Minor); W.Write(Mine.Build); W.Write(Mine.Revision);
                }))));
                Assert.Equal(Case.Item2, Lines.Count(L => L.StartsWith("Game Versions don't match!")));
            }
        }
    }
}
