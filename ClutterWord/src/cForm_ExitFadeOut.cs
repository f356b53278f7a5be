using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Threading;
using GameEngine;

namespace ClutterWord
{
    /// <summary>
    /// Final screen that waits for the network close to finish, then exits the game.
    /// </summary>
    class cForm_ExitFadeOut : cForm
    {
        public cForm_ExitFadeOut(string BackgroundName, string FormName)
            : base(BackgroundName, FormName)
        {
        }

        #region Overrides

        public override void Activate()
        {
            base.Activate();

            //Wait until after network has left the game to close
            TimeSpan TimeSpentInExitScreen = cGameEngine.CurrentGameTimeUnPaused - Global.NetworkCloseTime;

            // The wait target is 2500 ms after NetworkCloseTime: 1.5 s fade plus 1 s. If 900 ms
            // have passed, it sleeps 1600 ms.
            if (TimeSpentInExitScreen.TotalMilliseconds < ((1.5 * 1000) + 1000)) //1.5 fadeout closing time, and 1 second wait
            {
                // The sleep blocks the game thread, so nothing updates or draws during the wait.
                System.Threading.Thread.Sleep((1500 + 1000) - (Int32)TimeSpentInExitScreen.TotalMilliseconds);
            }

            //Make sure we let any highscore file saving occur first before quitting since
            //this can happen if a user hits start very quickly and exits before the calculations
            //are finish.
            lock (Global.CriticalSectionHighScoreFile)
            {
                cGameEngine.mGame.Exit();
            }
        }

        #endregion
    }
}
