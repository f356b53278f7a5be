using System;
using System.IO;
using System.Linq;
using GameEngine;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace ClutterWord.Tests
{
    public class RoundTests
    {
        /// <summary>
        /// The board used in the round: C A T S in the top row, nothing else spells a word.
        /// </summary>
        public const string Board = "CATSXZZZZZZZZZZZZZZZZZZZZ";

        /// <summary>
        /// From the menu: Single Player, on to the board, swapped for the known board, with the
        /// get-ready seconds over.
        /// </summary>
        internal static cForm_GameBoard StartSinglePlayerRound()
        {
            TestGame.ChooseMenuButton(1);
            TestGame.FramesUntil(() => cGameEngine.FormManager.CurrentForm.Name == "GameBoard" && !cGameEngine.FormManager.TransitionInProgress);
            cForm_GameBoard Form = (cForm_GameBoard)cGameEngine.FormManager.CurrentForm;
            Assert.True(Form.Time.TotalSeconds > 121 && Form.Time.TotalSeconds <= 123);
            string GB = Board;
            Global.GameBoard = new cGameBoard(ref GB);
            Form.Time = TimeSpan.FromSeconds(120);
            return Form;
        }

        static void Type(cForm_GameBoard Form, string Word)
        {
            foreach (char C in Word) Form.KeyPress((Keys)C, C);
            Form.KeyPress(Keys.Enter, null);
            TestGame.Frames(1);
        }

        static void Pad(Action<cInputManager, int> Set)
        {
            TestGame.Press(I => Set(I, (int)Global.PlayerIndexActive));
        }

        [Fact]
        public void SinglePlayerRoundFromMenuToReviewScoresAndSaves()
        {
            TestGame.Run(() =>
            {
                cForm_GameBoard Form = StartSinglePlayerRound();
                string Tag = Global.SIG.Gamertag;
                cPlayerScore Player = cPlayerScore.GetSignedInPlayerScore();
                int OverallBefore = Player.ScoreOverall, RoundsBefore = Player.RoundsPlayed;

                Type(Form, "CAT");      // valid: 9
                Type(Form, "TAC");      // on the board, not a word
                Type(Form, "CAT");      // repeated
                Type(Form, "DOG");      // not on the board
                // CATS with the pad: cursor from the middle to the top left, then right.
                Pad((I, P) => I.DPadJustPressedUp[P] = true);
                Pad((I, P) => I.DPadJustPressedUp[P] = true);
                Pad((I, P) => I.DPadJustPressedLeft[P] = true);
                Pad((I, P) => I.DPadJustPressedLeft[P] = true);
                Pad((I, P) => I.ButtonJustPressedA[P] = true);
                for (int i = 0; i < 3; i++)
                {
                    Pad((I, P) => I.ThumbstickLeftJustPressedRight[P] = true);
                    Pad((I, P) => I.ButtonJustPressedA[P] = true);
                }
                Assert.Equal("CATS", Global.GameBoard.FoundWord.ToString());
                Pad((I, P) => I.ButtonJustPressedX[P] = true);

                Assert.Equal(new[] { "CAT", "TAC", "DOG", "CATS" }, Global.GameBoard.FoundWords.Select(W => W.Word));
                Assert.Equal(new[] { 9, 0, 0, 16 }, Global.GameBoard.FoundWords.Select(W => W.Points));
                Assert.Equal(new[] { true, false, false, true }, Global.GameBoard.FoundWords.Select(W => W.ValidWord));
                Assert.Equal(25, Player.ScoreThisRound);
                // Holding the right stick down: four words fit, so the list does not move.
                for (int i = 0; i < 30; i++) Pad((I, P) => I.RightThumbstickY[P] = -1);
                Assert.Equal(0, EngineTests.Field<int>(Form, "mWordDisplayIndex"));

                Form.Time = TimeSpan.FromSeconds(0.5);
                TestGame.FramesUntil(() => cGameEngine.FormManager.CurrentForm.Name == "ReviewScreen" && !cGameEngine.FormManager.TransitionInProgress, 600);
                Assert.Equal(OverallBefore + 25, Player.ScoreOverall);
                Assert.Equal(RoundsBefore + 1, Player.RoundsPlayed);

                // The totals reach HighScores.dat; reading it back restores them.
                string File = Path.Combine(TestGame.DataFolder, "HighScores.dat");
                TestGame.FramesUntil(() => System.IO.File.Exists(File) && System.IO.File.ReadAllText(File).Contains(Tag), 600);
                Player.ScoreOverall = 0; Player.RoundsPlayed = 0; Player.WordLongest = "";
                cPlayerScore.ScoresLoad();
                Assert.Equal(OverallBefore + 25, Player.ScoreOverall);
                Assert.Equal(RoundsBefore + 1, Player.RoundsPlayed);
                Assert.Equal("CATS", Player.WordLongest);

                // A: the next round comes straight in, with a new board.
                cGameBoard Last = Global.GameBoard;
                Pad((I, P) => I.ButtonJustPressedA[P] = true);
                TestGame.FramesUntil(() => cGameEngine.FormManager.CurrentForm.Name == "GameBoard", 5);
                Assert.NotSame(Last, Global.GameBoard);
                Assert.Equal(0, Player.ScoreThisRound);

                // Back from the review of that round goes to the menu.
                Form.Time = TimeSpan.FromSeconds(0.1);
                TestGame.FramesUntil(() => cGameEngine.FormManager.CurrentForm.Name == "ReviewScreen" && !cGameEngine.FormManager.TransitionInProgress, 600);
                Pad((I, P) => I.ButtonJustPressedBack[P] = true);
                TestGame.FramesUntil(() => cGameEngine.FormManager.CurrentForm.Name == "Menu", 5);
            });
        }
    }
}
