#region File Description
//-----------------------------------------------------------------------------
// cPopUp.cs
//
// Generic popup class
//
//-----------------------------------------------------------------------------
#endregion

#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace GameEngine
{
    /// <summary>
    /// Modal dialog shown over its ParentForm. Result records the user's choice and stays None
    /// until one is made.
    /// </summary>
    public class cPopUp : cForm
    {
        SpriteFont mFont;

        protected cForm mParentForm;
        


        // User options
        public enum POPUP_RESULT
        {
            None,
            No,
            Yes
        };

        POPUP_RESULT mResult;
        public POPUP_RESULT Result
        {
            get { return mResult; }
            private set { mResult = value; }
        }


        int mID;
        public int ID
        {
            get { return mID; }
            set { mID = value; }
        }



        // NOTE The parent class constructor gets called first by default
        // so this sets up a few things that will be used by the Base class
        public cPopUp(string BackgroundName) : base(BackgroundName)
        {
            if (BackgroundName != "")
            {
                mBackground = cGameEngine.Content.Load<Texture2D>(BackgroundName);
            }
            Name = BackgroundName;  // we use the background name if one is not given
        }

        public cPopUp(string BackgroundName, string FormName) : base(BackgroundName, FormName)
        {
            if (BackgroundName != "")
            {
                mBackground = cGameEngine.Content.Load<Texture2D>(BackgroundName);
            }
            Name = FormName;
        }

        public cForm ParentForm
        {
            get { return mParentForm; }
            set { mParentForm = value; }
        }

        /// <summary>
        /// This overload is private and is not called from the constructors, so mFont stays unset
        /// unless something calls it.
        /// </summary>
        private void Initialize(string GraphicName)
        {
            mFont = cGameEngine.FontFind("Miramonte", 18);

            // when we are created, we have no "result" because we have not
            // been touched..
            Result = POPUP_RESULT.None;
            mBackground = cGameEngine.Content.Load<Texture2D>(GraphicName);
        }

        /// <summary>
        /// Draws only the background, and assumes one was given.
        /// </summary>
        public void Draw()
        {
            // draw background
            cGameEngine.SpriteBatch.Draw(mBackground, mPosition, Color.White);

        }

    }
}
