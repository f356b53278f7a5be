using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using GameEngine;
using GameEngine.Network;

namespace ClutterWord
{
    /// <summary>
    /// Round review screen with review panels, a countdown to the next round in multiplayer, and
    /// Back and Ready buttons.
    /// </summary>
    class cForm_ReviewScreen : cForm
    {
        cPanelManager mPanelManager = new cPanelManager();

        Texture2D mCountDownTimerBackground;
        TimeSpan mCountDownTimer = new TimeSpan();
        TimeSpan mOverrideTimerValue = TimeSpan.Zero;
        TimeSpan mTimeAtZeroSecs = TimeSpan.Zero;
        SpriteFont mFont;

        cButton_FlashWhenPressed mButtonReady;
        List<cButton_FlashWhenPressed> mLocalButtons = new List<cButton_FlashWhenPressed>();

        /// <summary>
        /// Reading gives the live countdown, but setting only stores an override that the next
        /// Activate uses and Deactivate clears.
        /// </summary>
        public TimeSpan Time { get { return (mCountDownTimer); } set { mOverrideTimerValue = value; } }

        public cForm_ReviewScreen(string BackgroundName, string FormName)
            : base(BackgroundName, FormName)
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            //Sorting by word lists
            mPanelManager.ShowSortingIcon = true;

            mPanelManager.PanelAdd(new cPanel_Review1(cGameEngine.Content.Load<Texture2D>("Forms/RoundReviewScreen_01")));
            mPanelManager.PanelAdd(new cPanel_Review2(cGameEngine.Content.Load<Texture2D>("Forms/RoundReviewScreen_02")), false);
            mPanelManager.PanelAdd(new cPanel_Review3(cGameEngine.Content.Load<Texture2D>("Forms/RoundReviewScreen_03")));

            //Timer
            mCountDownTimerBackground = cGameEngine.Content.Load<Texture2D>("Forms/RoundReview/RoundReview_CountdownTimer");
            mFont = cGameEngine.FontFind("Miramonte", 20);

            //Menu back button
            cButton_FlashWhenPressed Back;
            Back = new cButton_FlashWhenPressed(100, 630, cGameEngine.Content.Load<Texture2D>("Menus/MainMenu_Idle"), cGameEngine.Content.Load<Texture2D>("Menus/MainMenu_Active"), cButton_FlashWhenPressed.GAMEPAD_BUTTON.BACK, Global.PlayerIndexActive);
            Back.ButtonProc = Button_B;
            ButtonAdd(Back);
            mLocalButtons.Add(Back);

            //Ready for next round
            mButtonReady = new cButton_FlashWhenPressed(340, 630, cGameEngine.Content.Load<Texture2D>("Menus/ReadyNextRound_Idle"), cGameEngine.Content.Load<Texture2D>("Menus/ReadyNextRound_Active"), cButton_FlashWhenPressed.GAMEPAD_BUTTON.A, Global.PlayerIndexActive);
            mButtonReady.ButtonProc = Button_A_NextRound;
            ButtonAdd(mButtonReady);
            mLocalButtons.Add(mButtonReady);
        }

        private void Button_B()
        {
            cGameEngine.FormManager.TransitionToNewForm("Menu", cFormManager.FORM_TRANSITIONS.NONE);

            // The session is closed and dropped only when one exists, so Back also works in single
            // player.
            if (Global.Network != null)
            {
                Global.Network.CloseSession();
                Global.Network = null;
            }
        }

        private void Button_A_NextRound()
        {
            if (Global.SinglePlayer)
            {
                Global.StartGame("", TimeSpan.Zero);
            }
            else
            {
                // In multiplayer the button only tells the others we are ready and hides itself;
                // the host starts the round once everyone is ready.
                cPacketSender.SendRoundReviewReady();

                //We are ready for the next round.  
                mButtonReady.Visible = false;
            }
        }

        #region Overrides

        public override void Activate()
        {
            base.Activate();

            //Before we clear players, we need to save our highscore file.
            if (!Global.SkipCalculationAndSave)
            {
                cPlayerScore.PlayersCalculateScoresAndSave();
            }

            // The skip flag covers just one activation and is reset here whether or not it was
            // set.
            Global.SkipCalculationAndSave = false;

            //We make a copy of the players before we clear them so we have a review of 
            //the round.
            cPlayerScore.RoundReviewCopyPlayers();

            //Crappy code, but we have to reinitialize the panels so they know where to start
            mPanelManager.PanelInitialize();

            //Music
            if (Global.MusicOption != 0)
            {
                if (Global.SinglePlayer)
                    cGameEngine.AudioManager.Play("RoundReview_music_1");
                else
                    cGameEngine.AudioManager.Play("RoundReview_music_2");
            }

            //We set a timer once we enter this screen so that the person playing can make
            //sure they're done looking at the round review screen before the round moves
            //over.
            if (mOverrideTimerValue == TimeSpan.Zero)
            {
                mCountDownTimer = new TimeSpan(0, 0, 61);
            }
            else
            {
                mCountDownTimer = mOverrideTimerValue;
                // With an override this screen was entered mid-countdown, so readiness is sent at
                // once.
                cPacketSender.SendRoundReviewReady();
            }

            cPlayerScore.ClearQueryList();

            //Make sure the Ready for next round button is available again.
            mButtonReady.Visible = true;

            //Update which player index is active
            mLocalButtons.ForEach(B => B.PlayerIndex = Global.PlayerIndexActive);

            //In single player, the only person who will get this is going to be the host so we want to send this here.
            if (Global.SinglePlayer)
            {
                cPlayerScore PScore = cPlayerScore.GetSignedInPlayerScore();

                cPacketSender.SendPlayerScore(PScore, true);
            }

            // Cleared so a fresh StartGame can run when this review ends.
            Global.StartGameExecuted = false;
            mTimeAtZeroSecs = TimeSpan.Zero;
        }

        public override void Deactivate()
        {
            base.Deactivate();

            //Clear players out
            cPlayerScore.PlayersInGameClearWords();

            if (Global.SinglePlayer)
                cGameEngine.AudioManager.Stop("RoundReview_music_1", AudioStopOptions.AsAuthored);
            else
                cGameEngine.AudioManager.Stop("RoundReview_music_2", AudioStopOptions.AsAuthored);

            // The override is dropped so the next activation falls back to the 61 second default.
            mOverrideTimerValue = TimeSpan.Zero;
        }

        public override void Update(GameTime gameTime)
        {
            // While the pause popup is showing, panel navigation and Start are ignored, but the
            // countdown below keeps running.
            if (!PopUpIsShowing)
            {
                if (cGameEngine.InputManager.ThumbstickLeftJustPressedRight[(int)Global.PlayerIndexActive])
                {
                    mPanelManager.PanelNext();
                }

                if (cGameEngine.InputManager.ThumbstickLeftJustPressedLeft[(int)Global.PlayerIndexActive])
                {
                    mPanelManager.PanelPrevious();
                }

                mPanelManager.Update();

                if (cGameEngine.InputManager.ButtonJustPressedStart[(int)Global.PlayerIndexActive])
                {
                    // The Start press is consumed so the popup does not see the same press and
                    // close straight away.
                    cGameEngine.InputManager.ButtonJustPressedStart[(int)Global.PlayerIndexActive] = false;
                    PopUpAdd(new cForm_OptionsPopUp("Forms/Paused"));
                }
            }

            base.Update(gameTime);

            Global.Waves.Update();

            mCountDownTimer -= gameTime.ElapsedGameTime;

            // Once the countdown passes zero it is pinned at zero and the time spent there is
            // counted up.
            if (mCountDownTimer < TimeSpan.Zero)
            {
                mTimeAtZeroSecs += gameTime.ElapsedGameTime;
                mCountDownTimer = TimeSpan.Zero;

                //Need to add extra airtime so host can send first
                if (mTimeAtZeroSecs.TotalMilliseconds > 2500)
                {
                    Global.StartGameExecuted = false;
                    cPacketSender.SendRequestGameBoard();

                    mTimeAtZeroSecs = TimeSpan.Zero;
                }
            }


            // In multiplayer a finished countdown closes any popup, and only the host starts the
            // game.
            if ((mCountDownTimer.TotalMilliseconds <= 0) && !Global.SinglePlayer)
            {
                PopUpRemove();

                //If timeout reaches zero, start the game.
                if ((Global.Network != null) && (Global.Network.IsHost == true))
                {
                    Global.StartGame("", TimeSpan.Zero);
                }
            }

            // The host also starts early once every player in the game is ready, so this can run
            // on many frames in a row.
            if (!Global.SinglePlayer && Global.Network != null && (Global.Network.IsHost == true) && cPlayerScore.PlayersInGameAllReady())
            {
                Global.StartGame("", TimeSpan.Zero);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            Global.Waves.Draw();

            mPanelManager.Draw();

            //Draw timer after the appropriate order
            if (!Global.SinglePlayer)
            {
                cGameEngine.SpriteBatch.Draw(mCountDownTimerBackground, new Vector2(704, 620), Color.White);
                // Seconds are cut to a whole number, so 0.9 seconds left shows as 0.
                cGameEngine.DrawInt32(mFont, (Int32)mCountDownTimer.TotalSeconds, new Vector2(1070, 620), Color.White, cGameEngine.NUMBER_JUSTIFICATION.Right);
            }
        }

        #endregion
    }
}
