/*
 * A line of text drawn through the engine's sprite batch, whose alpha changes by one step per
 * Update. FadeOut runs alpha from 255 down to 0 and FadeIn from 0 up to 255; once the end is
 * reached, the next Update sets DeleteMe. Static text stays at full alpha and is never flagged.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine
{
    public class cText
    {
        #region Declarations

        private byte mAlphaValue = 255;

        private Color mColor = new Color(255, 255, 255, 255);

        public Vector2 mPos;

        private string mText;

        private SpriteFont mFont;

        private bool mDeleteMe = false;

        public enum TEXT_TYPE
        {
            FadeOut,
            FadeIn,
            Static
        }
        TEXT_TYPE mTextType = TEXT_TYPE.FadeOut;

        public int ID { get; set; }



        // this is a static data member, it is across all instances of teh class
        private static int NextID = 0;
        #endregion

        #region construction
        public cText(int id, Vector2 Pos, string Text)
        {
            Initialize(id, Pos, Text, TEXT_TYPE.FadeOut);

        }

        public cText(int id, Vector2 Pos, string Text, TEXT_TYPE TextType)
        {
            Initialize(id, Pos, Text, TextType);
        }
        #endregion

        #region private methods
        private void Initialize(int id, Vector2 Pos, string Text, TEXT_TYPE TextType)
        {
            ID = id;

            mPos = Pos;
            mText = Text;

            mTextType = TextType;
            if (mTextType == TEXT_TYPE.FadeIn)
                mAlphaValue = 0;

            mFont = cGameEngine.FontFind("Miramonte", 18);
            // Falls back to size 20 if the size-18 font is not found; if neither is found, Draw
            // draws nothing.
            if (mFont == null)
                mFont = cGameEngine.FontFind("Miramonte", 20);
        }

        /// <summary>
        /// Pre-increments, so the first ID given is 1; the constructors take an id and never call
        /// this themselves.
        /// </summary>
        public static int GetNextID()
        {
            return ++NextID;
        }

        #endregion

        #region Public methods

        public bool DeleteMe
        {
            get
            {
                return mDeleteMe;
            }

        }

        public void Update()
        {
            if (mTextType == TEXT_TYPE.FadeOut)
            {
                // From 255 it takes 255 Updates to reach 0 and one more to set DeleteMe; until
                // then Draw still draws the text at alpha 0.
                if (mAlphaValue > 0)
                    mAlphaValue--;
                else
                    mDeleteMe = true;
            }
            else if (mTextType == TEXT_TYPE.FadeIn)
            {
                if (mAlphaValue < 255)
                    mAlphaValue++;
                else
                    mDeleteMe = true;

            }

            // Only A changes; the colour channels stay at 255.
            mColor.A = mAlphaValue;
        }

        public void Draw()
        {
            if (mFont != null)
            {
                cGameEngine.SpriteBatch.DrawString(mFont, mText, mPos, mColor);
            }
        }
        #endregion
    }
}
