/*
 * Main menu form. Initialize builds five pulsing buttons stacked 100 pixels apart, all disabled,
 * plus a state machine holding an initial state and an animate-in state that is given this form.
 * Activate runs the animate-in only once and afterwards just re-enables the multiplayer button.
 * Unless an invite is being joined, it also opens a shared high-score network session if none
 * exists, then starts the menu music and sets gamer presence. Update drives the waves, the state
 * machine and the Start-button options popup. Each button handler records which controller pressed
 * it before acting.
 */
namespace ClutterWord
{
    #region Using Directives
    using System;
    using System.Threading;

    using GameEngine;
    using GameEngine.Network;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    #endregion

    internal class cForm_MenuScreen : cForm
    {
        #region Declarations

        /// <summary>
        /// Drawn first in Draw, underneath the waves and the form's own drawing.
        /// </summary>
        private Texture2D mLocalBackground;

        private Vector2 mLogoPos = new Vector2(83, 63);

        /// <summary>
        /// Kept in a field, unlike the other buttons, so Activate and Deactivate can re-enable this
        /// one button on its own.
        /// </summary>
        private cButton mStartGameButton;

        /// <summary>
        /// Holds the initial state and the menu animation state, and is updated and drawn every
        /// frame by this form.
        /// </summary>
        private cStateMachine mSM = new cStateMachine();

        /// <summary>
        /// False until the first Activate, which is the only activation that starts the animate-in
        /// state.
        /// </summary>
        private bool mDoneAnimation = false;

        /// <summary>
        /// Built once in Initialize and reused each time the multiplayer button is pressed.
        /// </summary>
        private cPopUp_Multiplayer mMultiplayerPopUp;

        #endregion

        public cForm_MenuScreen(string BackgroundName) : base(BackgroundName)
        {
        }

        public cForm_MenuScreen(string BackgroundName, string FormName) : base(BackgroundName, FormName)
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            // The buttons share one X and sit at Y -82, 18, 118, 218 and 318, so ChangeButtonsX
            // moves them as a single column.
            mStartGameButton = new cButton_Pulse(1380, -82,  cGameEngine.Content.Load<Texture2D>(@"Menus/Btn_MainMenu_Multiplayer"), cGameEngine.Content.Load<Texture2D>(@"Menus/Btn_MainMenu_Multiplayer_SELECTED"));
            mStartGameButton.ButtonSelectedCueName = "Tink2";
            mStartGameButton.ButtonProc = Button_StartGame_MultiPlayer;
            this.ButtonAdd(mStartGameButton);

            cButton b = new cButton_Pulse(1380, 18,  cGameEngine.Content.Load<Texture2D>(@"Menus/Btn_MainMenu_SinglePlayer"), cGameEngine.Content.Load<Texture2D>(@"Menus/Btn_MainMenu_SinglePlayer_SELECTED"));
            b.ButtonSelectedCueName = "Tink2";
            b.ButtonProc = Button_StartGame_SinglePlayer;
            ButtonAdd(b);

            b = new cButton_Pulse(1380, 118,  cGameEngine.Content.Load<Texture2D>(@"Menus/Btn_MainMenu_HighScores"), cGameEngine.Content.Load<Texture2D>(@"Menus/Btn_MainMenu_HighScores_SELECTED"));
            b.ButtonProc = Button_HighScores;
            b.ButtonSelectedCueName = "Tink2";
            ButtonAdd(b);

            b = new cButton_Pulse(1380, 218,  cGameEngine.Content.Load<Texture2D>(@"Menus/Btn_MainMenu_WhatThe"), cGameEngine.Content.Load<Texture2D>(@"Menus/Btn_MainMenu_WhatThe_SELECTED"));
            b.ButtonProc = Button_WhatThe;
            b.ButtonSelectedCueName = "Tink2";
            ButtonAdd(b);

            b = new cButton_Pulse(1380, 318,  cGameEngine.Content.Load<Texture2D>(@"Menus/Btn_MainMenu_Exit"), cGameEngine.Content.Load<Texture2D>(@"Menus/Btn_MainMenu_Exit_SELECTED"));
            b.ButtonProc = Button_Exit;
            b.ButtonSelectedCueName = "Tink2";
            this.ButtonAdd(b);

            this.SetButtonNavigateSound("Tink");

            // Every button starts disabled, and EnableAllButtons is the method in this form that
            // turns them all back on.
            mButtons.ForEach(B => B.Enabled = false);

            mLocalBackground = cGameEngine.Content.Load<Texture2D>(@"Forms/Background_Blue");

            // Initial State
            mSM.Add(new cState((int)GENERIC_STATES.INITIAL));

            // Animate Menu
            cState AnimateInState = new cStateAnimateMenu(this);
            // The state gets a reference to this form, so it can reach public members such as
            // ChangeButtonsX and EnableAllButtons.
            mSM.Add(AnimateInState);

            mMultiplayerPopUp = new cPopUp_Multiplayer(@"Forms/MultiChoice_Screen");


        }

        /// <summary>
        /// Shifts every button by the same amount. For example, -20 moves each button from X 1380
        /// to 1360 and keeps the column aligned.
        /// </summary>
        public void ChangeButtonsX(int AddToX)
        {
            mButtons.ForEach(B => B.X += AddToX);
        }

        public void EnableAllButtons()
        {
            mButtons.ForEach(B => B.Enabled = true);
        }

        public override void Activate()
        {
            // Only the first activation plays the animate-in. On later visits only the multiplayer
            // button is re-enabled, and the other buttons are left as they were.
            if (mDoneAnimation == false)
            {
                mSM.SetStateById((int) cStateAnimateMenu.MENU_STATES.ANIM_IN);
                mDoneAnimation = true;
            }
            else
            {
                mStartGameButton.Enabled = true;
            }

            base.Activate();

            // While an invite is being joined, no session is created here and the current players
            // are left in place.
            if (!Global.JoiningInvitedGame)
            {
                // As long as we are not going to join an expliciate session start one.
                if (Global.Network == null)
                {
                    Global.Network = new cNetworkSimple();
                    Global.Network.JoinOrCreateSession(Global.NetworkHooks, Global.GAME_TYPE_SHARE_HIGHSCORES);
                    // Records when the session was opened. The single-player handler waits until
                    // 2500 ms have passed from this moment before closing the session.
                    Global.NetworkCloseTime = cGameEngine.CurrentGameTimeUnPaused;
                }
                cPlayerScore.PlayersRemoveAllFromGame();
            }

            // A MusicOption of 0 keeps the menu silent.
            if (Global.MusicOption != 0)
            {
                cGameEngine.AudioManager.Play("TL_Menu_1");
            }
            
            // Presence can only be set when a gamer is signed in.
            if (Global.SIG != null)
            {
                Global.SIG.Presence.PresenceMode = GamerPresenceMode.AtMenu;
            }

            cPlayerScore.SendHighscoresMode(cPlayerScore.SEND_HIGHSCORES_MODE.Send);
        }

        public override void Deactivate()
        {
            base.Deactivate();

            // The music keeps playing when the next form is the high-score screen, so it carries
            // over without restarting.
            if (cGameEngine.FormManager.TransitioningToForm is cForm_HighScores == false)
            {
                cGameEngine.AudioManager.Stop("TL_Menu_1");
            }

            mStartGameButton.Enabled = true;

            // Any open popup, including the multiplayer one, is closed when the form is left.
            PopUpRemove();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            Global.Waves.Update();

            this.mSM.Update();

            // Start stops the menu music and opens the options popup. The flag is cleared here so
            // this same press is not handled again.
            if ((cGameEngine.InputManager.MenuJustPressedStart))
            {
                Global.PlayerIndexActive = cGameEngine.InputManager.MenuPlayerIndexThatPressedButton;
                cGameEngine.AudioManager.Stop("TL_Menu_1");
                cGameEngine.InputManager.MenuJustPressedStart = false;
                PopUpAdd(new cForm_OptionsPopUp_NotOnGameBoard(@"Forms/Paused_Menu"));
            }
        }

        private void Button_WhatThe()
        {
            PopUpAdd(new cPopUp_WhatTheAd(@"Forms/WhatThe_Ad"));
        }

        private void Button_StartGame_MultiPlayer()
        {
            // The single-player handler opens with the same three steps. They make the pressing
            // controller the active, signed-in player before anything else runs.
            Global.StartGameExecuted = false;
            Global.PlayerIndexActive = cGameEngine.InputManager.MenuPlayerIndexThatPressedButton;
            Global.SetSignedInPlayer(cGameEngine.InputManager.MenuPlayerIndexThatPressedButton);
            PopUpAdd(mMultiplayerPopUp);
        }

        private void Button_StartGame_SinglePlayer()
        {
            Global.StartGameExecuted = false;
            Global.PlayerIndexActive = cGameEngine.InputManager.MenuPlayerIndexThatPressedButton;
            Global.SetSignedInPlayer(cGameEngine.InputManager.MenuPlayerIndexThatPressedButton);

            if (Global.SIG != null)
            {
                // If the session was opened less than 2500 ms ago, the handler blocks for the
                // remainder before closing it. For example, 900 ms elapsed gives a 1600 ms sleep,
                // while 3000 ms elapsed skips the wait.
                TimeSpan SinceNetworkClose = cGameEngine.CurrentGameTimeUnPaused - Global.NetworkCloseTime;
                if (SinceNetworkClose.TotalMilliseconds < 2500)
                {
                    Thread.Sleep(2500 - (int)SinceNetworkClose.TotalMilliseconds);
                }

                if (Global.Network != null)
                {
                    Global.Network.CloseSession();
                    Global.Network = null;
                }
                Global.SIG.Presence.PresenceMode = GamerPresenceMode.SinglePlayer;
                PopUpAdd(new cPopUp_GetReady(@"Forms/GetReady_Background"));
                // Players are cleared before the signed-in gamer is added, so the game starts with
                // only that gamer. SinglePlayer is set before StartGame runs.
                cPlayerScore.PlayersRemoveAllFromGame();
                Global.SinglePlayer = true;
                cPlayerScore.PlayerAddToCurrentGame(Global.SIG.Gamertag, null);
                Global.StartGame("", TimeSpan.Zero);
            }
            else
            {
                try
                {
                    // With no signed-in gamer, the sign-in guide opens with one pane and is not
                    // limited to online accounts. Any exception it throws, such as when the guide
                    // is already showing, is ignored.
                    Guide.ShowSignIn(1, false);
                }
                catch
                {
                }
            }
        }

        private void Button_HighScores()
        {
            Global.PlayerIndexActive = cGameEngine.InputManager.MenuPlayerIndexThatPressedButton;
            Global.SetSignedInPlayer(cGameEngine.InputManager.MenuPlayerIndexThatPressedButton);
            // Switches forms with no transition. Deactivate then sees the high-score form as the
            // target and leaves the menu music playing.
            cGameEngine.FormManager.TransitionToNewForm("HighScores", cFormManager.FORM_TRANSITIONS.TRANSITION_NONE);
        }

        private void Button_Exit()
        {
            Global.PlayerIndexActive = cGameEngine.InputManager.MenuPlayerIndexThatPressedButton;
            Global.SetSignedInPlayer(cGameEngine.InputManager.MenuPlayerIndexThatPressedButton);
            // In trial mode, the purchase popup is shown instead of moving to the exit form.
            if (Guide.IsTrialMode)
            {
                PopUpAdd(new cPopUp_PurchaseWhileExiting(@"Forms/PurchaseScreen"));
            }
            else
            {
                cGameEngine.FormManager.TransitionToNewForm("Exit", cFormManager.FORM_TRANSITIONS.TRANSITION_NONE);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            cGameEngine.SpriteBatch.Draw(mLocalBackground, Vector2.Zero, Color.White);

            Global.Waves.Draw();

            base.Draw(gameTime);

            mSM.Draw2D();
        }
    }
}
