/*
 * Pulses a texture by repeatedly shrinking it around its centre and growing it back, optionally
 * hiding it for a while first. The constructor derives per-step edge movements from the aspect
 * ratio, Initialize arms both countdowns, Update advances them, and Draw places the current
 * rectangle at the set opacity. Initialize must run before the first Update, since the inflate
 * countdown starts at zero and otherwise goes negative without hitting zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GameEngine
{
    class cShrinkAndGrowTexture2D
    {
        enum INFLATE_DIRECTION
        {
            Increase,
            Decrease,
        }

        Rectangle mRect = new Rectangle(0, 0, 0, 0);
        int mInflateDelay;
        INFLATE_DIRECTION mInflateDirection;
        int mInflateAmount;
        int mInflationMax = 6;
        Texture2D mPulseGraphic;
        bool mHide = false;
        float mScale = 1f;
        float mYIncreaseAmount;
        float mXIncreaseAmount;
        float mX;
        float mY;
        float mOrigX;
        float mOrigY;
        float mWidth;
        float mHeight;
        int mDrawDelay;
        int mInitInflateDelay;
        int mInitDrawDelay;
        byte mTransparency;


        public cShrinkAndGrowTexture2D(Texture2D Graphic, int InflateDelay, int DrawDelay)
        {

            mPulseGraphic = Graphic;
            mRect.Width = mPulseGraphic.Width;
            mRect.Height = mPulseGraphic.Height;
            mWidth = mPulseGraphic.Width;
            mHeight = mPulseGraphic.Height;
            // The longer side moves one pixel per edge per step and the shorter side moves in
            // proportion; a 200x100 texture gives an X step of 1 and a Y step of 0.5.
            if (mRect.Width > mRect.Height)
            {
                mYIncreaseAmount = mHeight / mWidth;
                mXIncreaseAmount = 1;
            }
            else
            {
                mYIncreaseAmount = 1;
                mXIncreaseAmount = mWidth / mHeight;
            }
            mInitDrawDelay = DrawDelay;
            mInitInflateDelay = InflateDelay;
            mTransparency = 255;

        }
        public void Initialize()
        {
            mInflateDelay = mInitInflateDelay;
            mInflateDirection = INFLATE_DIRECTION.Increase;
            mDrawDelay = mInitDrawDelay;
            // A positive draw delay hides the sprite until Update counts it down to exactly zero.
            if (mDrawDelay > 0)
                mHide = true;
            else
                mHide = false;

        }
        public float Scale
        {
            get { return mScale; }
            // The value is clamped to 0.05..1 and then multiplies the current size, so repeated
            // sets compound: setting 0.5 twice leaves a quarter.
            set
            {
                mScale = value;
                if (mScale > 1)
                    mScale = 1;
                if (mScale < .05f)
                    mScale = .05f;
                mWidth *= mScale;
                mHeight *= mScale;
            }
        }
        public float X { get { return mX; } set { mX = value; } }
        public float Y { get { return mY; } set { mY = value; } }
        public int DrawDelay { get { return mDrawDelay; } set { mDrawDelay = value; } }
        public int InflationMax { get { return mInflationMax; } set { mInflationMax = value; } }
        public byte Opacity { get { return mTransparency; } set { mTransparency = value; } }
        public bool Hide { get { return mHide; } set { mHide = value; } }
        public void Update()
        {

            // Past zero the counter keeps falling, so it unhides only once.
            mDrawDelay--;
            if (mDrawDelay == 0)
                mHide = false;

            // The size changes once every mInitInflateDelay calls; a delay of 3 means a change on
            // every third Update.
            mInflateDelay--;
            if (mInflateDelay == 0)
            {
                // Increase moves the corner inward and narrows the rectangle, so it shrinks the
                // drawn sprite; Decrease grows it back around the same centre.
                if (mInflateDirection == INFLATE_DIRECTION.Increase)
                {
                    mX += mXIncreaseAmount;
                    mY += mYIncreaseAmount;
                    mWidth -= mXIncreaseAmount * 2;
                    mHeight -= mYIncreaseAmount * 2;
                }
                else
                {
                    mX -= mXIncreaseAmount;
                    mY -= mYIncreaseAmount;
                    mWidth += mXIncreaseAmount * 2;
                    mHeight += mYIncreaseAmount * 2;
                }
                mInflateAmount++;
                // After mInflationMax steps the direction flips; with 6, the sprite shrinks 6
                // steps then grows back 6.
                if (mInflateAmount >= mInflationMax)
                {
                    mInflateAmount = 0;
                    if (mInflateDirection == INFLATE_DIRECTION.Increase)
                        mInflateDirection = INFLATE_DIRECTION.Decrease;
                    else
                        mInflateDirection = INFLATE_DIRECTION.Increase;
                }
                mInflateDelay = mInitInflateDelay;
            }

        }
        public void Draw()
        {
            if (!mHide)
            {
                // Truncation happens only here, so a 0.5 step accumulates and shows on alternate
                // steps.
                mRect.X = (int)mX;
                mRect.Y = (int)mY;
                mRect.Width = (int)mWidth;
                mRect.Height = (int)mHeight;
                cGameEngine.SpriteBatch.Draw(mPulseGraphic, mRect, new Color(255, 255, 255, (int)mTransparency));
            }
        }




    }
}
