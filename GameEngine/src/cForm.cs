#region File Description
//-----------------------------------------------------------------------------
// cForm.cs
//
// Generic form class for the GameEngine - a form can be many things from a
// GamePlay screen to a popup form that pulls up a dialog..
// The base class provides a lot of the generic behavior
//
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace GameEngine
{
    /// <summary>
    /// A base screen that owns a list of buttons with one selected index, a set of text overlays,
    /// and at most one popup. While a popup is held, Update sends input only to the popup. The draw
    /// passes put the popup above the buttons and the text above the popup.
    /// </summary>
    public class cForm
    {
        string name; 
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        // All Forms have a position
        public float PositionX
        {
            get { return this.mPosition.X; }
            set { this.mPosition.X = value; }
        }
        public float PositionY
        {
            get { return this.mPosition.Y; }
            set { this.mPosition.Y = value; }
        }
        /// <summary>
        /// Vector2 is a struct, so this returns a copy; change the position through PositionX and
        /// PositionY.
        /// </summary>
        public Vector2 Position
        {
            get { return this.mPosition; }
        }

        // Buttons
        protected List<cButton> mButtons = new List<cButton>();
        public int ButtonSelectedIndex
        {
            get { return this.mSelectedButtonIndex; }
        }

        protected Texture2D mBackground = null;

        /// <summary>
        /// Stays -1 until the first ButtonAdd, which ButtonIncrement relies on to do nothing when
        /// the form has no buttons.
        /// </summary>
        protected int mSelectedButtonIndex = -1;

        List<cText> mText = new List<cText>();


        protected Vector2 mPosition = Vector2.Zero;

        /// <summary>
        /// An empty cue name means button navigation plays no sound.
        /// </summary>
        protected string mButtonNavigateCueName = "";

        // time when Activated
        protected TimeSpan mActivateTime;


        /// <summary>
        /// Only one popup is held at a time. While it is non-null, Update sends input to it instead
        /// of the buttons.
        /// </summary>
        public cPopUp mPopup = null;
        
        // constructors

        // background value is optional - pass "" for none
        public cForm(string BackgroundName)
        {
            // An empty name skips loading, so mBackground stays null and Draw skips the
            // background.
            if (BackgroundName != "")
            {
                mBackground = cGameEngine.Content.Load<Texture2D>(BackgroundName);
            }
            Name = BackgroundName;  // we use the background name if one is not given

            // Initialize is virtual and called from the base constructor. A subclass override
            // therefore runs before the subclass constructor body, while fields set in that body
            // are still unassigned.
            Initialize();
        }

        public cForm(string BackgroundName, string FormName)
        {
            if (BackgroundName != "")
            {
                mBackground = cGameEngine.Content.Load<Texture2D>(BackgroundName);
            }
            Name = FormName;

            Initialize();
        }

        /// <summary>
        /// The returned id comes from cText.GetNextID and can be passed later to TextRemoveByID.
        /// </summary>
        public int TextAdd(Vector2 Pos, string Text, cText.TEXT_TYPE TextType)
        {
            int tid = cText.GetNextID();
            mText.Add(new cText(tid, Pos, Text, TextType));
            return tid;
        }

        public int TextAdd(Vector2 Pos, string Text)
        {
            int tid = cText.GetNextID();

            // if we are adding new text- when we have very have space
            // we need to shuffle the current text up to let this get plugged in
            for (int i = 0; i < mText.Count; i++)
            {
                // Each existing line moves 30 pixels up before the new one is added at Pos; for
                // example, a line at Y 400 moves to 370.
                mText[i].mPos.Y = mText[i].mPos.Y - 30;
            }


            mText.Add(new cText(tid, Pos, Text));
            return tid;
        }

        /// <summary>
        /// The caller chooses the id, and existing text is not shifted. Ids can repeat, and
        /// TextRemoveByID then removes every line that shares the id.
        /// </summary>
        public void TextAdd(int id, Vector2 Pos, string Text, cText.TEXT_TYPE TextType)
        {
            mText.Add(new cText(id, Pos, Text, TextType));
        }

        public void TextAdd(int id, Vector2 Pos, string Text)
        {
            mText.Add(new cText(id, Pos, Text));
        }


        public void TextRemoveByID(int ID)
        {
            mText.RemoveAll(Text => Text.ID == ID);
        }

        public void TextClear()
        {
            mText.Clear();
        }


        /// <summary>
        /// Replaces any popup already held. ParentForm is set before Activate runs.
        /// </summary>
        public void PopUpAdd(cPopUp PopUp)
        {
            mPopup = PopUp;
            mPopup.ParentForm = this;
            mPopup.Activate();
        }

        public cPopUp PopUpAdd(string Background)
        {
            mPopup = new cPopUp(Background);
            mPopup.ParentForm = this;
            mPopup.Activate();

            return mPopup;
        }

        /// <summary>
        /// ID is assigned before Activate, and PopUpGetID reads it back later.
        /// </summary>
        public cPopUp PopUpAdd(string Background, int ID)
        {
            mPopup = new cPopUp(Background);
            mPopup.ParentForm = this;
            mPopup.ID = ID;
            mPopup.Activate();

            return mPopup;
        }

        /// <summary>
        /// Returns 0 when no popup is held, which is the same value a popup whose ID was never set
        /// reports.
        /// </summary>
        public int PopUpGetID()
        {
            int popupid = 0;

            if (mPopup != null)
                popupid = mPopup.ID;

            return popupid;
        }

        public bool PopUpIsShowing
        {
            get
            {
                if (mPopup == null)
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// Returns None both when no popup is held and when the popup's result is still None.
        /// </summary>
        public cPopUp.POPUP_RESULT PopUpResult()
        {
            if (mPopup == null)
                return cPopUp.POPUP_RESULT.None;

            return mPopup.Result;
        }

        /// <summary>
        /// Deactivates the popup before dropping the reference. With no popup, it only leaves the
        /// field null.
        /// </summary>
        public void PopUpRemove()
        {
            if (mPopup != null)
            {
                mPopup.Deactivate();
            }
            mPopup = null;
        }




        // methods

        public virtual void Activate()
        {
            // An override that skips the base call leaves mActivateTime at its default.
            mActivateTime = cGameEngine.CurrentGameTimeUnPaused;
        }


        public virtual void Deactivate()
        {
        }

        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Only the first button added becomes selected. Later buttons are added unselected and the
        /// selection stays at index 0.
        /// </summary>
        public void ButtonAdd(cButton Button)
        {
            Button.ParentForm = this;
            mButtons.Add(Button);

            if (mSelectedButtonIndex < 0)
            {
                mSelectedButtonIndex = 0;
                Button.Selected = true;
            }
        }

        // return a list of active buttons
        public List<cButton> Buttons
        {
            get { return this.mButtons; }
        }

        public void ButtonsUnSelectAll()
        {
            foreach (cButton B in mButtons)
            {
                B.Selected = false;
            }
        }

        protected void SetButtonNavigateSound(string CueName)
        {
            mButtonNavigateCueName = CueName;
        }

        /// <summary>
        /// Moves up one button and stops at index 0. The cue plays only when the selection actually
        /// moves.
        /// </summary>
        protected void ButtonDecrement()
        {
            if (mSelectedButtonIndex > 0)
            {
                ButtonsUnSelectAll();
                mSelectedButtonIndex--;

                if (mButtonNavigateCueName.Length > 0)
                {
                    cGameEngine.AudioManager.Play(mButtonNavigateCueName);
                }

                Buttons[mSelectedButtonIndex].Selected = true;
            }
        }


        /// <summary>
        /// Stops at the last button. With no buttons the index is -1, and -1 &lt; -1 is false, so
        /// nothing happens.
        /// </summary>
        protected void ButtonIncrement()
        {
            if (mSelectedButtonIndex < Buttons.Count() - 1)
            {
                ButtonsUnSelectAll();
                mSelectedButtonIndex++;

                if (mButtonNavigateCueName.Length > 0)
                {
                    cGameEngine.AudioManager.Play(mButtonNavigateCueName);
                }

                Buttons[mSelectedButtonIndex].Selected = true;
            }
        }


        // use this for a full screen draw
        public virtual void Draw(GameTime gameTime)
        {
            // note popup is responsible for drawing from here...
            mHackForPopUp = gameTime;

            // draw background
            if (mBackground != null)
                cGameEngine.SpriteBatch.Draw(mBackground, mPosition, Color.White);

            // Buttons are drawn after the background so they sit on top of it. The popup is drawn
            // in Draw2DAfter3D, not here.
            foreach (cButton B in mButtons)
            {
                B.Draw();
            }
        }


        public virtual void Draw3D()
        {
            if (mPopup != null)
            {
                mPopup.Draw3D();
            }

        }

        /// <summary>
        /// The popup is drawn with the GameTime saved by the last Draw call, so Draw must run
        /// earlier in the frame. Before any Draw, that value is null.
        /// </summary>
        public virtual void Draw2DAfter3D()
        {
            if (mPopup != null)
            {
                mPopup.Draw(mHackForPopUp);
                mPopup.Draw2DAfter3D();
            }

            // draw the Text ON TOP
            foreach (cText T in mText)
            {
                T.Draw();
            }
        }


        /// <summary>
        /// Written only by Draw and read only by Draw2DAfter3D to hand a GameTime to the popup.
        /// </summary>
        GameTime mHackForPopUp;

        /// <summary>
        /// Text overlays update whether or not a popup is showing.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {

            // A held popup is modal: menu navigation and button updates are skipped until
            // PopUpRemove clears it.
            if (mPopup == null)
            {
                if (cGameEngine.InputManager.MenuJustPressedUp)
                {
                    ButtonDecrement();
                }

                if (cGameEngine.InputManager.MenuJustPressedDown)
                {
                    ButtonIncrement();
                }




                foreach (cButton B in mButtons)
                {
                    B.Update();
                }
            }
            else
            {
                mPopup.Update(gameTime);
            }


            foreach (cText T in mText)
            {
                T.Update();
            }

            // Removing after the loop keeps the list unchanged while foreach walks it, which would
            // otherwise throw. Lines flagged DeleteMe during this frame's update are dropped in
            // the same frame.
            mText.RemoveAll(Text => Text.DeleteMe);

        }


    }

}
