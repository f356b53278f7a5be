/*
 * Starts the shared in-process game and checks what it loads from the seeded storage and the
 * dictionary. Then it launches separate copies of the game as dotnet processes to check two
 * startup failures: an altered dictionary closes the game with a message, and a missing texture
 * leaves the crash screen up. Each child process gets XNA_STORAGE_ROOT set to its own temporary
 * folder, so its saves stay apart from the shared test storage.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GameEngine;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace ClutterWord.Tests
{
    public class StartupTests
    {
        [Fact]
        public void GameStartsThroughSplashToMenuWithEverythingLoaded()
        {
            TestGame.Run(() =>
            {
                TestGame.ToMenu();
                // The first menu button takes its width from the multiplayer texture, which shows
                // the menu art was loaded.
                Assert.Equal(cGameEngine.Content.Load<Texture2D>("Menus/Btn_MainMenu_Multiplayer").Width, cGameEngine.FormManager.CurrentForm.Buttons[0].Width);
                Assert.True(Global.DoneLoadingStuff >= 3);
                Assert.NotNull(Global.StorageDev);
                // TestGame wrote this value to Options.cfg before the game started.
                Assert.Equal(TestGame.SeededMusicOption, Global.MusicOption);
                Assert.True(Global.ValidWord("QUARTZ"));
                cPlayerScore.ClearQueryList();
                cPlayerScore.OrderPlayerAllByGamerTag();
                // Walks the list sorted by gamertag until the seeded player appears; a null PS
                // means the record was not loaded.
                cPlayerScore PS = cPlayerScore.GetFirstPlayer();
                while (PS != null && PS.GamerTag != TestGame.SeededPlayer) PS = cPlayerScore.GetNextPlayer();
                Assert.NotNull(PS);
                Assert.Equal(450, PS.ScoreOverall);
                Assert.Equal("QUARTZ", PS.WordLongest);
            });
        }

        [Fact]
        public void DictionaryAcceptsListedWordsInAnyCaseOnly()
        {
            TestGame.Run(() =>
            {
                TestGame.ToMenu();
                Assert.True(Global.ValidWord("apple"));
                Assert.True(Global.ValidWord("Apple"));
                Assert.False(Global.ValidWord("XQZT"));
                Assert.False(Global.ValidWord("AN"));
            });
        }

        [Fact]
        public void ChangedDictionaryClosesTheGame()
        {
            string Folder = Path.Combine(Path.GetTempPath(), "ClutterWordDictionary-" + Guid.NewGuid());
            Directory.CreateDirectory(Path.Combine(Folder, "Content"));
            string[] Words = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Content", "Dictionary.txt"));
            // Changes one word while keeping its length; for example, "APPLE" would become
            // "PPLEZ".
            Words[100] = Words[100].Substring(1) + "Z";
            File.WriteAllLines(Path.Combine(Folder, "Content", "Dictionary.txt"), Words);

            // The path is quoted because the output folder may contain spaces; the working
            // directory makes the game read the altered Content/Dictionary.txt.
            ProcessStartInfo PSI = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "ClutterWord.dll") + "\"");
            PSI.WorkingDirectory = Folder;
            PSI.RedirectStandardOutput = true;
            PSI.Environment["XNA_STORAGE_ROOT"] = Folder;
            using (Process P = Process.Start(PSI))
            {
                // The game must exit on its own within 60 seconds and print the message on
                // standard output.
                Assert.True(P.WaitForExit(60000), "the game did not close");
                Assert.Contains("Dictionary corrupted", P.StandardOutput.ReadToEnd());
            }
            Directory.Delete(Folder, true);
        }
    
        [Fact]
        public void AnExceptionOutOfTheGameOpensTheCrashScreen()
        {
            // A copy of the game without one of its textures: loading it fails.
            string Folder = Path.Combine(Path.GetTempPath(), "ClutterWordCrash-" + Guid.NewGuid());
            // Copies the whole build output, so the copy differs from a working game only by the
            // texture deleted below.
            foreach (string File in Directory.GetFiles(AppContext.BaseDirectory, "*", SearchOption.AllDirectories))
            {
                string Target = Path.Combine(Folder, Path.GetRelativePath(AppContext.BaseDirectory, File));
                Directory.CreateDirectory(Path.GetDirectoryName(Target));
                System.IO.File.Copy(File, Target);
            }
            System.IO.File.Delete(Path.Combine(Folder, "Content", "Forms", "MainGameScreen.png"));

            ProcessStartInfo PSI = new ProcessStartInfo("dotnet", "ClutterWord.dll");
            PSI.WorkingDirectory = Folder;
            PSI.Environment["XNA_STORAGE_ROOT"] = Folder;
            using (Process P = Process.Start(PSI))
            {
                // The crash screen stays up until a pad button is pressed.
                Assert.False(P.WaitForExit(8000), "the game ended with code " + (P.HasExited ? P.ExitCode : 0));
                // Nothing presses a pad button, so the process has to be killed before its folder
                // can be deleted.
                P.Kill();
                P.WaitForExit();
            }
            Directory.Delete(Folder, true);
        }
    }
}
