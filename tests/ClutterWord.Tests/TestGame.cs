using System;
using System.Collections.Concurrent;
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

        static TestGame()
        {
            Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", StorageRoot);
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
        /// Sets input for the next frame (the forms read it then) and runs that frame.
        /// </summary>
        public static void Press(Action<cInputManager> Set)
        {
            Set(cGameEngine.InputManager);
            mGame.RunOneFrame();
        }
    }
}
