/*
 * Splash form that runs start-up loading and then moves to the menu. Global.DoneLoadingStuff
 * counts finished tasks: the dictionary thread, the storage-selection callback, and a three-second
 * delay thread that the callback starts. Update starts the dictionary thread on its first call.
 * After 180 updates it requests the storage device selector once, if no connected device is known.
 * It moves to the menu once the count reaches 3, more than six seconds have passed since the first
 * update, and the Guide is hidden.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace ClutterWord
{
    class cForm_Splash : GameEngine.cForm
    {
        #region " Private Variables "
        bool Init = false;
        /// <summary>
        /// Counts Update calls; the storage selector is not requested before the 180th.
        /// </summary>
        Int32 mFrame = 0;
        /// <summary>
        /// Unpaused game time of the first Update, used for the six-second minimum on screen.
        /// </summary>
        TimeSpan mFirstDrawn = TimeSpan.Zero;
        /// <summary>
        /// Set only after BeginShowStorageDeviceSelector returns without throwing, so a failed
        /// request is tried again on the next frame.
        /// </summary>
        bool mShownStorageSelector = false;
        #endregion
        #region " Constructors "
        public cForm_Splash(
            string BackgroundName)
            : base(BackgroundName)
        {
        }
        public cForm_Splash(
            string BackgroundName,
            string FormName)
            : base(BackgroundName, FormName)
        {
        }
        #endregion


        public override void Activate()
        {
            base.Activate();
        }
        void LoadDictionaryThread()
        {
            Global.LoadDictionary();
            Global.CheckDictionary();
            // The count is increased with Interlocked because this thread, the storage callback
            // and DelayDone all add to it.
            System.Threading.Interlocked.Add(ref Global.DoneLoadingStuff, 1);
        }
        public override void Deactivate()
        {
            base.Deactivate();
        }
        public void StorageSelected(IAsyncResult result)
        {
            // Runs as the Guide's async callback: it reads the chosen device, then loads options
            // and scores from it before adding its own count.
            Global.StorageDev = Guide.EndShowStorageDeviceSelector(result);
            Global.OptionsLoad();
            GameEngine.Network.cNetworkSimple.SubscribeToInviteAcceptedEvent(Global.NetworkSession_InviteAccepted);
            // The delay thread adds its count three seconds later, so the menu transition waits at
            // least that long after a storage device is chosen.
            System.Threading.Thread t = new System.Threading.Thread(DelayDone);
            t.Start();
            cPlayerScore.ScoresLoad();
            cPlayerScore.SendAllPlayerScores();
            System.Threading.Interlocked.Add(ref Global.DoneLoadingStuff, 1);
        }
        void DelayDone()
        {
            System.Threading.Thread.Sleep(3000);
            System.Threading.Interlocked.Add(ref Global.DoneLoadingStuff, 1);
        }
        public override void  Update(GameTime gameTime)
        {
 	        base.Update(gameTime);
            if (!Init)
            {
                mFirstDrawn = GameEngine.cGameEngine.CurrentGameTimeUnPaused;
                 Init = true;
                 System.Threading.Thread t = new System.Threading.Thread(LoadDictionaryThread);
                t.Start();
            }
            mFrame++;
            if (mFrame >= 180)
            {
                if (!mShownStorageSelector)
                {
                    if (!Guide.IsVisible)
                    {
                        if ((Global.StorageDev == null) || (!Global.StorageDev.IsConnected))
                        {
                            try
                            {
                                Guide.BeginShowStorageDeviceSelector(StorageSelected, null);
                                mShownStorageSelector = true;
                            }
                            catch (Exception e)
                            {
                                Global.OutputDebug("Game1 EXCEPTION **** " + e.Message);
                            }
                        }
                    }
                }
            }
            if (Global.DoneLoadingStuff >= 3)
            {
                // Example: with the count at 3 and the first update at 2 s of unpaused time, the
                // transition happens once that time passes 8 s and the Guide is hidden.
                if ((GameEngine.cGameEngine.CurrentGameTimeUnPaused - mFirstDrawn).TotalSeconds > 6)
                {
                    if (!Guide.IsVisible)
                    {
                        GameEngine.cGameEngine.FormManager.TransitionToNewForm("Menu");
                    }
                }
            }
        }
        public override void  Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }
    }
}
