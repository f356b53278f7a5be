using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace GameEngine
{
    /// <summary>
    /// Draws into an off-screen render target and exposes the result as a texture. Call order:
    /// Initialize, StartRender, draw calls, EndRender, GetTexture.
    /// </summary>
    public class cRenderTargetHelper
    {
        // It has been requested that the LevelSelect be shown as a rendertarget
        // instead of the crappy "copy and cover" effect.

        RenderTarget2D mRenderTarget;
        Texture2D mTexture;

        int mTargetWidth;
        int mTargetHeight;

        Texture2D mCustomBackground = null;

        public int TargetWidth
        {
            get { return mTargetWidth; }
        }

        public int TargetHeight
        {
            get { return mTargetHeight; }
        }



        // 0,0 combo for the width and height indicates we should
        // target the Backbuffer - we will query for the width and height
        // This is the most likely targeted type, however we may deal with
        // explicit  sizes later
        public void Initialize()
        {
            Initialize("", 0, 0);
        }


        public void Initialize(int TargetWidth, int TargetHeight)
        {
            Initialize("", TargetWidth, TargetHeight);
        }

        public void Initialize(string CustomBackgroundGraphic, int TargetWidth, int TargetHeight)
        {
            // store
            mTargetWidth = TargetWidth;
            mTargetHeight = TargetHeight;


            if (CustomBackgroundGraphic != "")
            {
                mCustomBackground = cGameEngine.Content.Load<Texture2D>(CustomBackgroundGraphic);
            }


            // A zero in either dimension means use the back buffer size. In that branch, the
            // stored TargetWidth and TargetHeight stay 0.
            if ((TargetWidth == 0) || (TargetHeight == 0))
            {
                PresentationParameters pp = cGameEngine.Graphics.GraphicsDevice.PresentationParameters;

                // Initialize a render target equivilant to the back buffer size
                mRenderTarget = new RenderTarget2D(cGameEngine.Graphics.GraphicsDevice,
                                                   pp.BackBufferWidth,
                                                   pp.BackBufferHeight,
                                                   false,
                                                   SurfaceFormat.Color,
                                                   DepthFormat.None);
            }
            else
            {
                // Initialize a render target for the specific size 
                mRenderTarget = new RenderTarget2D(cGameEngine.Graphics.GraphicsDevice,
                                                   TargetWidth,
                                                   TargetHeight,
                                                   false,
                                                   SurfaceFormat.Color,
                                                   DepthFormat.None,
                                                   cGameEngine.Graphics.GraphicsDevice.PresentationParameters.MultiSampleCount,
                                                   RenderTargetUsage.DiscardContents);
            }
        }

        public Texture2D GetTexture()
        {
            // Null until the first EndRender. After that it holds the texture from the most recent
            // EndRender.
            return mTexture;
        }

        public void StartRender(Color ClearColor)
        {
            cGameEngine.Graphics.GraphicsDevice.SetRenderTarget(mRenderTarget);
            cGameEngine.Graphics.GraphicsDevice.Clear(ClearColor);

            // The batch opened here must be closed with EndRender before anything else draws.
            cGameEngine.SpriteBatch.Begin();
        }

        public void DrawCustomBackground()
        {
            if (mCustomBackground != null)
                cGameEngine.SpriteBatch.Draw(mCustomBackground, Vector2.Zero, Color.White);
        }

        public void Draw(Texture2D Texture, Rectangle Position)
        {
            cGameEngine.SpriteBatch.Draw(Texture, Position, Color.White);
        }

        public void Draw(Texture2D Texture, Vector2 Position)
        {
            Draw(Texture, Position, Color.White);
        }

        public void Draw(Texture2D Texture, Vector2 Position, Color ShadingColor)
        {
            cGameEngine.SpriteBatch.Draw(Texture, Position, ShadingColor);
        }

        public void DrawString(SpriteFont Font, string Text, Vector2 Position, Color FontColor)
        {
            cGameEngine.SpriteBatch.DrawString(Font, Text, Position, FontColor);
        }

        public void EndRender()
        {
            // The batch must be flushed before the target is unbound, or its sprites never reach
            // the target.
            cGameEngine.SpriteBatch.End();

            cGameEngine.Graphics.GraphicsDevice.SetRenderTarget(null);

            // Once unbound, the render target is itself the texture to draw.
            mTexture = mRenderTarget;
        }
    }
}
