/*
 * Tests the high-score screen and the score store behind it. The screen tests move through panels
 * and sort orders with pad presses, then read the resulting order through cPlayerScore's shared
 * first/next cursor. The store tests save, damage or rewrite the two data files and reload them,
 * checking that bad files are cleared and deleted. LoadThenRestore writes the saved bytes back and
 * reloads them so other tests see the same scores. Other tests check that a queued score from its
 * owner is merged on the next frame and that the music option survives a save and load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GameEngine;
using Xunit;

namespace ClutterWord.Tests
{
    public class HighScoresTests
    {
        /// <summary>
        /// The two seeded players in the order the screen's current list holds them.
        /// </summary>
        static string Order()
        {
            List<string> Tags = new List<string>();
            // GetFirstPlayer and GetNextPlayer walk one shared cursor, so nothing else may iterate
            // while this loop runs. Other players are skipped, giving a string such as SO when the
            // seeded player comes first.
            for (cPlayerScore P = cPlayerScore.GetFirstPlayer(); P != null; P = cPlayerScore.GetNextPlayer())
                if (P.GamerTag == TestGame.SeededPlayer || P.GamerTag == TestGame.OtherPlayer) Tags.Add(P.GamerTag == TestGame.SeededPlayer ? "S" : "O");
            return string.Join("", Tags);
        }

        static void Pad(Func<cInputManager, bool[]> Flags)
        {
            // Only the active player's slot in the flag array is set.
            TestGame.Press(I => Flags(I)[(int)Global.PlayerIndexActive] = true);
        }

        [Fact]
        public void HighScoresListSavedPlayersInEachPanelsOrders()
        {
            TestGame.Run(() =>
            {
                // Menu button 2 opens the high scores.
                TestGame.ChooseMenuButton(2);
                TestGame.FramesUntil(() => cGameEngine.FormManager.CurrentForm.Name == "HighScores", 5);

                // Each press starts a sort; the next press waits for its order.
                TestGame.FramesUntil(() => Order() == "SO", 100);   // overall score: 450, 300
                Pad(I => I.DPadJustPressedRight);
                TestGame.FramesUntil(() => Order() == "OS", 100);   // best round: 150, 120
                Pad(I => I.DPadJustPressedLeft);
                TestGame.FramesUntil(() => Order() == "SO", 100);   // overall score
                Pad(I => I.DPadJustPressedLeft);
                TestGame.FramesUntil(() => Order() == "OS", 100);   // gamer tag: Another, Seeded
                Pad(I => I.DPadJustPressedLeft);
                TestGame.FramesUntil(() => Order() == "SO", 100);   // wrapped to rounds played: 5, 2

                // The stick changes panel, and the next order checked belongs to that panel's own
                // sorts.
                Pad(I => I.ThumbstickLeftJustPressedRight);
                TestGame.Frames(45);                                // the panel slides in
                Pad(I => I.DPadJustPressedLeft);
                TestGame.FramesUntil(() => Order() == "OS", 100);   // gamer tag
                Pad(I => I.DPadJustPressedRight);
                TestGame.FramesUntil(() => Order() == "SO", 100);   // longest word: QUARTZ, ZOO
                Pad(I => I.ThumbstickLeftJustPressedRight);
                TestGame.Frames(45);
                TestGame.FramesUntil(() => Order() == "OS", 100);   // score per round: 150, 90

                // The stand-in profile has no friends, so the filter stays off.
                Pad(I => I.ButtonJustPressedY);
                Assert.False(cPlayerScore.FriendFilterOn);
                // Start opens the options pop-up here too; A resumes.
                TestGame.Press(I => { I.MenuJustPressedStart = true; I.ButtonJustPressedStart[(int)Global.PlayerIndexActive] = true; });
                Assert.IsType<cForm_OptionsPopUp_NotOnGameBoard>(cGameEngine.FormManager.CurrentForm.mPopup);
                Pad(I => I.ButtonJustPressedA);
                Assert.False(cGameEngine.FormManager.CurrentForm.PopUpIsShowing);

                // Back returns to the menu, where the later tests expect to start.
                Pad(I => I.ButtonJustPressedBack);
                TestGame.FramesUntil(() => cGameEngine.FormManager.CurrentForm.Name == "Menu", 5);
            });
        }

        [Fact]
        public void ScrollingToTheEndShowsTheLastFullPage()
        {
            TestGame.Run(() =>
            {
                TestGame.ChooseMenuButton(2);
                TestGame.FramesUntil(() => cGameEngine.FormManager.CurrentForm.Name == "HighScores", 5);
                // The panel manager, its panel list, mQueryCount and mStartIndex are private and
                // are read by reflection. mQueryCount reaches the number of listed players once a
                // sort has finished.
                object Panels = EngineTests.Field<object>(cGameEngine.FormManager.CurrentForm, "mPanelManager");
                object Panel = EngineTests.Field<List<cPanel>>(Panels, "mPanels")[0];
                TestGame.FramesUntil(() => EngineTests.Field<int>(Panel, "mQueryCount") > 0, 100);
                Func<int, float> ShoulderRightWith = Players =>
                {
                    // Fillers are added from the current count up to Players, so the second call
                    // adds only the difference. The query list is then cleared and a sort is
                    // forced so the panel counts them.
                    for (int i = EngineTests.Field<int>(Panel, "mQueryCount"); i < Players; i++)
                    {
                        string Tag = "Filler " + i, Word = "CAT";
                        cPlayerScore.AddOrUpdate(ref Tag, 1, 1, 1, 0, ref Word, 1, 0, 3, true, "");
                    }
                    cPlayerScore.ClearQueryList();
                    Pad(I => I.DPadJustPressedRight);               // sorts again
                    TestGame.FramesUntil(() => EngineTests.Field<int>(Panel, "mQueryCount") == Players, 100);
                    Pad(I => I.ButtonJustPressedShoulderRight);
                    return EngineTests.Field<float>(Panel, "mStartIndex");
                };
                // Worked: with 18 rows on screen, 12 players fit, so the start stays 0. With 25
                // players, the last full page starts at 25 - 18 = 7.
                Assert.Equal(0, ShoulderRightWith(12));             // 18 rows fit: the table stays put
                Assert.Equal(7, ShoulderRightWith(25));             // rows 8 to 25
                Pad(I => I.ButtonJustPressedBack);
                TestGame.FramesUntil(() => cGameEngine.FormManager.CurrentForm.Name == "Menu", 5);
            });
        }

        /// <summary>
        /// Loads the files as at start-up, then puts the saved scores back for the other tests.
        /// </summary>
        static void LoadThenRestore(Action Check)
        {
            string Scores = Path.Combine(TestGame.DataFolder, "HighScores.dat");
            string Extra = Path.Combine(TestGame.DataFolder, "HighScoresExtra.dat");
            TestGame.Run(() =>
            {
                // Going to the menu and saving first means the bytes copied here are the current
                // scores, which are put back after Check.
                TestGame.ToMenu();
                cPlayerScore.ScoresSave();
                byte[] SavedScores = File.ReadAllBytes(Scores), SavedExtra = File.ReadAllBytes(Extra);
                Check();
                File.WriteAllBytes(Scores, SavedScores);
                File.WriteAllBytes(Extra, SavedExtra);
                cPlayerScore.ScoresLoad();
            });
        }

        static void AssertCleared()
        {
            string Scores = Path.Combine(TestGame.DataFolder, "HighScores.dat");
            cPlayerScore.ClearQueryList();
            // A sort rebuilds the query list from the store, so an empty store leaves no first
            // player.
            cPlayerScore.OrderPlayerAllByGamerTag();
            Assert.Null(cPlayerScore.GetFirstPlayer());
            Assert.False(File.Exists(Scores));
            Assert.False(File.Exists(Path.Combine(TestGame.DataFolder, "HighScoresExtra.dat")));
        }

        [Fact]
        public void ScoresWithAWrongCheckSumAreClearedAndDeleted()
        {
            LoadThenRestore(() =>
            {
                string Scores = Path.Combine(TestGame.DataFolder, "HighScores.dat");
                byte[] Bytes = File.ReadAllBytes(Scores);
                // Changing one byte inside the file breaks its check sum, so ScoresLoad has to
                // clear the list and delete both files.
                Bytes[10]++;
                File.WriteAllBytes(Scores, Bytes);
                cPlayerScore.ScoresLoad();
                AssertCleared();
            });
        }

        [Fact]
        public void TagsAndWordsLongerThanTheFormatAllowsAreRefused()
        {
            LoadThenRestore(() =>
            {
                // The tag is 16 characters. Below, a 26-letter word is refused too, while a
                // 15-character tag with a 25-letter word loads and keeps its file. The last tuple
                // value matches each word's length.
                TestGame.WriteScores(("A Tag Of 16 Char", 1, 1, 1, "CAT", 1, 0, 3));
                cPlayerScore.ScoresLoad();
                AssertCleared();
                // The refused file is not left open.
                Assert.DoesNotContain(new DirectoryInfo("/proc/self/fd").GetFileSystemInfos(), F => (F.LinkTarget ?? "").Contains("HighScores.dat"));
                TestGame.WriteScores(("Word", 1, 1, 1, new string('E', 26), 1, 0, 26));
                cPlayerScore.ScoresLoad();
                AssertCleared();
                TestGame.WriteScores(("Fifteen Letters", 1, 1, 1, new string('E', 25), 1, 0, 25));
                cPlayerScore.ScoresLoad();
                Assert.True(File.Exists(Path.Combine(TestGame.DataFolder, "HighScores.dat")));
            });
        }

        [Fact]
        public void ScoresMergedThroughTheQueueShowTheirNewValues()
        {
            TestGame.Run(() =>
            {
                TestGame.ToMenu();
                string Tag = "Queued Player", Word = "CAT";
                // This call, with true and an empty last argument, takes effect at once: the
                // format check below runs without stepping a frame.
                cPlayerScore.AddOrUpdate(ref Tag, 10, 10, 1, 0, ref Word, 1, 0, 3, true, "");
                cPlayerScore.ClearQueryList();
                cPlayerScore.OrderPlayerAllByGamerTag();
                cPlayerScore PS = cPlayerScore.GetFirstPlayer();
                while (PS.GamerTag != Tag) PS = cPlayerScore.GetNextPlayer();
                PS.FormatScores();
                Assert.Equal("10", PS.ScoreOverallFormat);
                // A score sent by its owner waits in the queue, then the next update merges it.
                string Longer = "QUEUED";
                cPlayerScore.AddOrUpdate(ref Tag, 70, 60, 2, 0, ref Longer, 4, 1, 15, false, Tag);
                // One frame is enough for the merge. PS is the same object as before and now shows
                // 70 and the longer word.
                TestGame.Frames(1);
                PS.FormatScores();
                Assert.Equal("70", PS.ScoreOverallFormat);
                Assert.Equal("QUEUED", PS.WordLongestFormat);
            });
        }

        [Fact]
        public void OptionsKeepTheMusicOption()
        {
            TestGame.Run(() =>
            {
                TestGame.ToMenu();
                // The old value is saved back at the end so the options file and later tests keep
                // it.
                int Saved = Global.MusicOption;
                Global.MusicOption = 4;
                Global.OptionsSave();
                Global.MusicOption = 0;
                Global.OptionsLoad();
                Assert.Equal(4, Global.MusicOption);
                Global.MusicOption = Saved;
                Global.OptionsSave();
            });
        }
    }
}
