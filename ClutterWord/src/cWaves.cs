/*
 * Scrolls three wave textures sideways at different speeds. Each wave wraps back to 0 after
 * travelling its offset distance and is drawn again one offset away, so the strip stays covered.
 * The menu form updates and draws Global.Waves every frame.
 */
namespace ClutterWord
{
    #region Using Directives
    using GameEngine;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    #endregion

    internal class cWaves
    {
        Texture2D mWave1;
        Texture2D mWave2;
        Texture2D mWave3;

        Vector2 mWave1Pos = new Vector2(-200, 265);
        Vector2 mWave2Pos = new Vector2(0, 300);
        Vector2 mWave3Pos = new Vector2(80, 230);

        Vector2 mWave1Offset = new Vector2(1800, 0);
        Vector2 mWave2Offset = new Vector2(1800, 0);
        Vector2 mWave3Offset = new Vector2(1200, 0);

        public cWaves()
        {
            mWave1 = cGameEngine.Content.Load<Texture2D>(@"Wave01");
            mWave2 = cGameEngine.Content.Load<Texture2D>(@"Wave02");
            mWave3 = cGameEngine.Content.Load<Texture2D>(@"Wave03");
        }

        public void Update()
        {
            // Wave 1 moves left 0.3 per Update and wraps to 0 once it passes -1800, about 6000
            // updates after starting from 0.
            mWave1Pos.X -= .30f;
            if (mWave1Pos.X < -mWave1Offset.X)
                mWave1Pos.X = 0;

            // Waves 2 and 3 move right and wrap to 0 once they pass their offsets. At 0.4 per
            // Update, wave 2 needs 4500 updates to pass 1800.
            mWave2Pos.X += .40f;
            if (mWave2Pos.X > mWave2Offset.X)
                mWave2Pos.X = 0;

            mWave3Pos.X += .25f;
            if (mWave3Pos.X > mWave3Offset.X)
                mWave3Pos.X = 0;
        }

        public void Draw()
        {
            cGameEngine.SpriteBatch.Draw(mWave1, mWave1Pos, Color.White);
            cGameEngine.SpriteBatch.Draw(mWave2, mWave2Pos, Color.White);
            cGameEngine.SpriteBatch.Draw(mWave3, mWave3Pos, Color.White);

            // Each extra copy sits one offset away on the side the wave is moving from, which
            // fills the gap it leaves behind. Wave 3 gets copies on both sides.
            cGameEngine.SpriteBatch.Draw(mWave1, mWave1Pos + mWave1Offset, Color.White);
            cGameEngine.SpriteBatch.Draw(mWave2, mWave2Pos - mWave2Offset, Color.White);
            cGameEngine.SpriteBatch.Draw(mWave3, mWave3Pos - mWave3Offset, Color.White);
            cGameEngine.SpriteBatch.Draw(mWave3, mWave3Pos + mWave3Offset, Color.White);
        }
    }
}
