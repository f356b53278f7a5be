using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace GameEngine
{
    /// <summary>
    /// Faster than normal fade out transition
    /// </summary>
    class cTransition_FadeOutReallyFast : cTransition
    {
        private Texture2D mFadeOut;
        private int mFadeAmount = 0;

        /// <summary>
        /// Used to initilize the object
        /// </summary>
        public override void Initilize()
        {
            // The texture must be loaded here before Draw runs, because Draw uses it.
            mFadeOut = cGameEngine.PrivateContent.Load<Texture2D>("Transition_FadeOut");
            mFadeAmount = 0;
            base.Initilize();
        }
        /// <summary>
        /// Used to Update the object
        /// </summary>
        /// <param name="gameTime">A object that represents the game time</param>
        public override void Update(GameTime gameTime)
        {
            if (Direction == TRANSITION_DIRECTION.tdTransitionOut)
            {
                // 255 is 17 steps of 15, so the fade reaches fully opaque in 17 updates and clears
                // again in 17 more.
                mFadeAmount += 15;
                if (mFadeAmount >= 255)
                {
                    Direction = TRANSITION_DIRECTION.tdTransitionIn;
                    // The form is swapped while the screen is fully covered, so the change is
                    // never seen.
                    cGameEngine.FormManager.SetCurrentForm(TransitionToForm);
                }
            }
            else
            {
                mFadeAmount -= 15;
                if (mFadeAmount <= 0)
                {
                    Done = true;
                }
            }


            base.Update(gameTime);
        }
        /// <summary>
        /// Used to draw the object
        /// </summary>
        /// <param name="gameTime">A Gametime object</param>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            // The alpha is clamped to the byte range, and the texture is stretched over the whole
            // viewport.
            cGameEngine.SpriteBatch.Draw(mFadeOut, new Rectangle(0, 0, cGameEngine.Graphics.GraphicsDevice.Viewport.Width, cGameEngine.Graphics.GraphicsDevice.Viewport.Height), new Color(255, 255, 255, (int)MathHelper.Clamp(mFadeAmount, 0.0f, 255.0f)));

        }

    }
}
