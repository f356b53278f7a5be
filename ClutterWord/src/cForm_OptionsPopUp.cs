/*
 * Pause pop-up with four buttons: cycle the music track, invite friends, resume and quit to the
 * menu. Initialize adds the buttons in a fixed order, and Activate relies on that order to hide
 * the invite button in single player. When the current form is the review screen, its music is
 * stopped while the pop-up is active and is restarted afterwards only if music is switched on. The
 * music button steps Global.MusicOption through 0–4 and starts the track named by MusicHeading
 * plus that number. A Start press also closes the pop-up.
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
    class cForm_OptionsPopUp : cPopUp
    {
        /// <summary>
        /// Indexed by Global.MusicOption: entry 0 is the off state and entries 1–4 label the tracks
        /// numbered 1–4, so the length must stay five to match the wrap in Button_ToggleMusic.
        /// </summary>
        string[] MusicNames = { "Music Off", "Alex's Choice", "Sam's Choice", "Jordan's Choice", "Casey's Choice" };
        public cForm_OptionsPopUp(
        string Background)
            : base(Background)
        {
        }
        public override void Initialize()
        {
            base.Initialize();
            // Buttons land at indexes 0 music, 1 invite, 2 resume and 3 quit, in a left column at
            // x 240 and a right column at x 820.
            cButton_FlashWhenPressed NewButton = new cButton_FlashWhenPressed(
                240,
               290,
                cGameEngine.Content.Load<Texture2D>("Menus/Paused_Btn_MusicToggle_Idle"),
               cGameEngine.Content.Load<Texture2D>("Menus/Paused_Btn_MusicToggle_Active"));
            NewButton.ButtonProc = Button_ToggleMusic;
            NewButton.PlayerIndex = Global.PlayerIndexActive;
            NewButton.GamePadButton = cButton_FlashWhenPressed.GAMEPAD_BUTTON.X;
            base.ButtonAdd(NewButton);
            //New button

            NewButton = new cButton_FlashWhenPressed(
              240,
              360,
                cGameEngine.Content.Load<Texture2D>("Menus/Paused_Btn_InviteFriends_Idle"),
                cGameEngine.Content.Load<Texture2D>("Menus/Paused_Btn_InviteFriends_Active"));
            NewButton.ButtonProc = Button_InviteFriends;
            NewButton.PlayerIndex = Global.PlayerIndexActive;
            NewButton.GamePadButton = cButton_FlashWhenPressed.GAMEPAD_BUTTON.Y;

            base.ButtonAdd(NewButton);            
           // New Button
            NewButton = new cButton_FlashWhenPressed(
              820,
               290,
               cGameEngine.Content.Load<Texture2D>("Menus/Paused_Btn_Resume_Idle"),
               cGameEngine.Content.Load<Texture2D>("Menus/Paused_Btn_Resume_Active"));
            NewButton.ButtonProc = Button_ResumeGame;
            NewButton.PlayerIndex = Global.PlayerIndexActive;
            NewButton.GamePadButton = cButton_FlashWhenPressed.GAMEPAD_BUTTON.A;
            base.ButtonAdd(NewButton);

            NewButton = new cButton_FlashWhenPressed(
               820,
                360   ,
                cGameEngine.Content.Load<Texture2D>("Menus/Paused_Btn_Quit_Idle"),
                cGameEngine.Content.Load<Texture2D>("Menus/Paused_Btn_Quit_Active"));
            NewButton.ButtonProc = Button_QuitGame;
            NewButton.PlayerIndex = Global.PlayerIndexActive;
            NewButton.GamePadButton = cButton_FlashWhenPressed.GAMEPAD_BUTTON.B;
            base.ButtonAdd(NewButton);


        }
        public override void Activate()
        {
            base.Activate();
            //Hide invite button in single player
            Buttons[1].Visible = !Global.SinglePlayer;
            if(cGameEngine.FormManager.CurrentForm.Name == "ReviewScreen")
            {
                if (Global.SinglePlayer)
                {
                    cGameEngine.AudioManager.Stop("RoundReview_music_1"); 
                }
                else
                {
                    cGameEngine.AudioManager.Stop("RoundReview_music_2"); 
                }

            }
        }
        public override void Deactivate()
        {
            base.Deactivate();
            // Review music comes back only when music is on; with option 0 the review screen stays
            // silent after the pop-up closes.
            if ((Global.MusicOption > 0) && (cGameEngine.FormManager.CurrentForm.Name == "ReviewScreen"))
            {
                if (Global.SinglePlayer)
                {
                    cGameEngine.AudioManager.Play("RoundReview_music_1");
                }
                else
                {
                    cGameEngine.AudioManager.Play("RoundReview_music_2"); 
                }
            }
        }
        void Button_ToggleMusic()
        {
            // The current track is stopped before the option advances so two tracks never overlap.
            // Example: option 2 stops MusicHeading+"2", becomes 3 and plays MusicHeading+"3"; from
            // 4 it wraps to 0, shows the off label and plays nothing.
            if (Global.MusicOption > 0)
            {
                cGameEngine.AudioManager.Stop(Global.MusicHeading + Global.MusicOption.ToString());
            }
            Global.MusicOption++;
            if (Global.MusicOption > 4)
            {
                Global.MusicOption = 0;
            }

            TextAdd(new Vector2(200,200), MusicNames[Global.MusicOption]);
            if (Global.MusicOption > 0)
            {
                cGameEngine.AudioManager.Play(Global.MusicHeading + Global.MusicOption.ToString());
            }
        }
        void Button_InviteFriends()
        {
            try
            {
                // If the invite call throws, PopUpRemove is skipped and the empty catch leaves the
                // pop-up open.
                Guide.ShowGameInvite(Global.PlayerIndexActive, null);
                ParentForm.PopUpRemove();
            }
            catch { }
        }
        void Button_QuitGame()
        {
            // After the transition to the menu, the session is closed and Global.Network is set to
            // null, so every cPacketSender method returns without sending from then on.
            ParentForm.PopUpRemove();
            Global.StartGameExecuted = false;
            cGameEngine.FormManager.TransitionToNewForm("Menu");
            if (Global.Network != null)
            {
                Global.Network.CloseSession();
                Global.Network = null;
            }
        }
        void Button_ResumeGame()
        {
            ParentForm.PopUpRemove();
        }
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (cGameEngine.InputManager.ButtonJustPressedStart[(int)Global.PlayerIndexActive])
            {
                // The just-pressed flag is cleared so later checks in this frame don't see the
                // same Start press a second time.
                cGameEngine.InputManager.ButtonJustPressedStart[(int)Global.PlayerIndexActive] = false;
                ParentForm.PopUpRemove();
            }
        }
     }
}
