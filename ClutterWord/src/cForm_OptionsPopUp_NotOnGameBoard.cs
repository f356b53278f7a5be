/*
 * Options pop-up for screens other than the game board, with only a music button and a resume
 * button. Initialize builds the two buttons and pauses the review music if the current form is the
 * review screen. On the menu and high-score forms, Activate stops the menu track and Deactivate
 * plays it again when music is on. The track picked with the music button plays only while the
 * pop-up is open: both Resume and a Start press stop it before the pop-up is removed.
 */
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GameEngine;

namespace ClutterWord
{
    class cForm_OptionsPopUp_NotOnGameBoard : cPopUp
    {
        /// <summary>
        /// Same option-to-label mapping as the in-game pop-up: index 0 is off and indexes 1–4 name
        /// the tracks.
        /// </summary>
        string[] MusicNames = { "Music Off", "Alex's Choice", "Sam's Choice", "Jordan's Choice", "Casey's Choice" };
        public cForm_OptionsPopUp_NotOnGameBoard(
        string Background)
            : base(Background)
        {
        }
        public override void Initialize()
        {
            base.Initialize();
            cButton_FlashWhenPressed NewButton = new cButton_FlashWhenPressed(
                400,
               360,
                cGameEngine.Content.Load<Texture2D>("Menus/Paused_Btn_MusicToggle_Idle"),
               cGameEngine.Content.Load<Texture2D>("Menus/Paused_Btn_MusicToggle_Active"));
            NewButton.ButtonProc = Button_ToggleMusic;
            NewButton.PlayerIndex = Global.PlayerIndexActive;
            NewButton.GamePadButton = cButton_FlashWhenPressed.GAMEPAD_BUTTON.X;
            base.ButtonAdd(NewButton);
  
           // New Button
            NewButton = new cButton_FlashWhenPressed(
              700,
               360,
               cGameEngine.Content.Load<Texture2D>("Menus/Paused_Btn_Resume_Idle"),
               cGameEngine.Content.Load<Texture2D>("Menus/Paused_Btn_Resume_Active"));
            NewButton.ButtonProc = Button_ResumeGame;
            NewButton.PlayerIndex = Global.PlayerIndexActive;
            NewButton.GamePadButton = cButton_FlashWhenPressed.GAMEPAD_BUTTON.A;
            base.ButtonAdd(NewButton);
            // This check runs once, when the pop-up is built, rather than on each activation.
            if (cGameEngine.FormManager.CurrentForm.Name == "ReviewScreen")
            {
                if (Global.SinglePlayer)
                {
                    cGameEngine.AudioManager.Pause("RoundReview_music_1");
                }
                else
                {
                    cGameEngine.AudioManager.Pause("RoundReview_music_2");
                }

            }
        }
        public override void Activate()
        {
            base.Activate();
            if ((cGameEngine.FormManager.CurrentForm.Name == "Menu") || (cGameEngine.FormManager.CurrentForm.Name == "HighScores"))
            {
                cGameEngine.AudioManager.Stop("TL_Menu_1");
            }
        }
        public override void Deactivate()
        {
            base.Deactivate();
            if ((cGameEngine.FormManager.CurrentForm.Name == "Menu") ||(cGameEngine.FormManager.CurrentForm.Name == "HighScores"))
            {
                // With music option 0 the menu stays silent after the pop-up closes.
                if (Global.MusicOption > 0)
                {
                    cGameEngine.AudioManager.Play("TL_Menu_1");
                }
            }
        }
        void Button_ToggleMusic()
        {
            // The old track is stopped before the option advances. Example: option 4 stops
            // MusicHeading+"4", wraps to 0 and plays nothing.
            if (Global.MusicOption > 0)
            {
                cGameEngine.AudioManager.Stop(Global.MusicHeading + Global.MusicOption.ToString());
            }
            Global.MusicOption++;
            if (Global.MusicOption > 4)
            {
                Global.MusicOption = 0;
            }
            // The label goes to the left of the music button, which sits at (400, 360).
            TextAdd(new Vector2(100, 360), MusicNames[Global.MusicOption]);
            if (Global.MusicOption > 0)
            {
                cGameEngine.AudioManager.Play(Global.MusicHeading + Global.MusicOption.ToString());
            }
        }
        void Button_ResumeGame()
        {
            // The chosen track is stopped here, so it plays only while the pop-up is open.
            if (Global.MusicOption > 0)
            {
                cGameEngine.AudioManager.Stop(Global.MusicHeading + Global.MusicOption.ToString());
            }
            cGameEngine.FormManager.CurrentForm.PopUpRemove();
        }
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (cGameEngine.InputManager.ButtonJustPressedStart[(int)Global.PlayerIndexActive])
            {
                cGameEngine.InputManager.ButtonJustPressedStart[(int)Global.PlayerIndexActive] = false;
                // The menu-level Start flag is cleared as well as the per-player one, so neither
                // check reads this press again.
                cGameEngine.InputManager.MenuJustPressedStart = false;
                if (Global.MusicOption > 0)
                {
                    cGameEngine.AudioManager.Stop(Global.MusicHeading + Global.MusicOption.ToString());
                }
                ParentForm.PopUpRemove();
            }
        }
     }
}
