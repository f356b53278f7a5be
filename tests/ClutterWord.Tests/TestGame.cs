using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using ClutterWord;
using GameEngine;

namespace ClutterWord.Tests
{
    /// <summary>
    /// One real Game1 for the whole test run, stepped frame by frame on its own thread (the GL
    /// context belongs to the thread that made it). Storage goes to a temporary folder.
    /// </summary>
    public static class TestGame
    {
        public static readonly string StorageRoot = Path.Combine(Path.GetTempPath(), "ClutterWordTests-" + Environment.ProcessId);
        static readonly BlockingCollection<Action> mWork = new BlockingCollection<Action>();
        static Game1 mGame;

        /// <summary>
        /// The storage folder the game's container uses ("I Suck At Word Games Data").
        /// </summary>
        public static readonly string DataFolder = Path.Combine(StorageRoot, "I Suck At Word Games Data");

        /// <summary>
        /// What the game finds saved when it starts: music option 3 and two players' scores.
        /// </summary>
        public const int SeededMusicOption = 3;
        public const string SeededPlayer = "Seeded Player";
        public const string OtherPlayer = "Another Player";

        static TestGame()
        {
            Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", StorageRoot);
            Directory.CreateDirectory(DataFolder);
            File.WriteAllBytes(Path.Combine(DataFolder, "Options.cfg"), BitConverter.GetBytes(SeededMusicOption));
            WriteScores((SeededPlayer, 450, 120, 5, "QUARTZ", 40, 10, 200), (OtherPlayer, 300, 150, 2, "ZOO", 50, 1, 160));
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            Thread T = new Thread(() => { foreach (Action A in mWork.GetConsumingEnumerable()) A(); });
            T.IsBackground = true;
            T.Start();
        }

        /// <summary>
        /// Runs the action on the game thread, starting the game first if it is not running.
        /// </summary>
        public static void Run(Action Action)
        {
            ExceptionDispatchInfo Error = null;
            using (ManualResetEventSlim Done = new ManualResetEventSlim())
            {
                mWork.Add(() =>
                {
                    try
                    {
                        if (mGame == null)
                        {
                            mGame = new Game1();
                            mGame.RunOneFrame();
                        }
                        Action();
                    }
                    catch (Exception E) { Error = ExceptionDispatchInfo.Capture(E); }
                    Done.Set();
                });
                Done.Wait();
            }
            if (Error != null) Error.Throw();
        }

        public static Game1 Game { get { return mGame; } }

        /// <summary>
        /// The lines written to the trace (the stand-ins' message boxes and marketplace) while
        /// the action runs.
        /// </summary>
        public static List<string> Traced(Action Action)
        {
            Lines Listener = new Lines();
            System.Diagnostics.Trace.Listeners.Add(Listener);
            try { Action(); }
            finally { System.Diagnostics.Trace.Listeners.Remove(Listener); }
            return Listener.Written;
        }

        class Lines : System.Diagnostics.TraceListener
        {
            public readonly List<string> Written = new List<string>();
            public override void Write(string Message) { }
            public override void WriteLine(string Message) { lock (Written) Written.Add(Message); }
        }

        /// <summary>
        /// Writes HighScores.dat with the records as cPlayerScore.ScoresSave lays them out, and
        /// HighScoresExtra.dat with the sum of its bytes.
        /// </summary>
        public static void WriteScores(params (string Tag, int Overall, int BestRound, int Rounds, string Longest, int Valid, int Invalid, int Characters)[] Records)
        {
            MemoryStream MS = new MemoryStream();
            BinaryWriter BW = new BinaryWriter(MS);
            foreach (var R in Records)
            {
                BW.Write(R.Tag.Length); BW.Write(System.Text.Encoding.ASCII.GetBytes(R.Tag));
                BW.Write(R.Overall); BW.Write(R.BestRound); BW.Write(R.Rounds);
                BW.Write(R.Longest.Length); BW.Write(System.Text.Encoding.ASCII.GetBytes(R.Longest));
                BW.Write(R.Valid); BW.Write(R.Invalid); BW.Write(R.Characters);
            }
            byte[] Bytes = MS.ToArray();
            long Sum = 0;
            foreach (byte B in Bytes) Sum += B;
            File.WriteAllBytes(Path.Combine(DataFolder, "HighScores.dat"), Bytes);
            File.WriteAllBytes(Path.Combine(DataFolder, "HighScoresExtra.dat"), BitConverter.GetBytes(Sum));
        }

        public static void Frames(int Count)
        {
            for (int i = 0; i < Count; i++) mGame.RunOneFrame();
        }

        /// <summary>
        /// Steps frames until the condition holds; fails after MaxFrames.
        /// </summary>
        public static void FramesUntil(Func<bool> Condition, int MaxFrames = 2000)
        {
            for (int i = 0; i < MaxFrames && !Condition(); i++) mGame.RunOneFrame();
            if (!Condition()) throw new TimeoutException("Condition not reached in " + MaxFrames + " frames");
        }

        /// <summary>
        /// Steps until the menu is up with its buttons enabled, as after the splash.
        /// </summary>
        public static void ToMenu()
        {
            FramesUntil(() => cGameEngine.FormManager.CurrentForm.Name == "Menu" && !cGameEngine.FormManager.TransitionInProgress
                && cGameEngine.FormManager.CurrentForm.Buttons.TrueForAll(B => B.Enabled), 3000);
        }

        /// <summary>
        /// From the menu: Up or Down to the button, then A.
        /// </summary>
        public static void ChooseMenuButton(int Index)
        {
            ToMenu();
            while (cGameEngine.FormManager.CurrentForm.ButtonSelectedIndex != Index)
            {
                bool Down = cGameEngine.FormManager.CurrentForm.ButtonSelectedIndex < Index;
                Press(I => { I.MenuJustPressedDown = Down; I.MenuJustPressedUp = !Down; });
            }
            Press(I => I.MenuJustPressedA = true);
        }

        /// <summary>
        /// Sets input for the next frame (the forms read it then) and runs that frame.
        /// </summary>
        public static void Press(Action<cInputManager> Set)
        {
            Set(cGameEngine.InputManager);
            mGame.RunOneFrame();
        }
    }
}
