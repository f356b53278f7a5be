using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine
{
    /// <summary>
    /// A value type, so Update changes only the variable it is called on; a copy taken from a list
    /// or array must be written back.
    /// </summary>
    public struct cPointSprite
    {
        public int ID;
        public Vector3 Position;
        public Matrix World;
        public int Size;
        public int Index;
        public int Delay;
        public bool Loop;
        public int FrameDelay;
        public List<Texture2D> Textures;
        public Vector3 Velocity;

        public void Update()
        {
            // The frame advances once every FrameDelay calls; a FrameDelay of 0 or 1 advances it
            // on every call.
            Delay++;
            if (Delay >= FrameDelay)
            {
                Delay = 0;
                Index++;
            }

            // Without Loop, Index runs past the last texture and Draw then indexes out of range.
            if (Index > Textures.Count - 1 && Loop == true)
            {
                Index = 0;
            }

            Position += Velocity;
        }

        /// <summary>
        /// XNA 4.0 has no point sprites, so the texture is drawn Size pixels square, centred where
        /// Position lands on the screen; SpriteBatch must be between Begin and End.
        /// </summary>
        public void Draw()
        {
            // The world part is identity, so the sprite's World field is not applied; Position
            // alone places it.
            Vector3 P = cGameEngine.Graphics.GraphicsDevice.Viewport.Project(Position, cGameEngine.Projection, cGameEngine.View, Matrix.Identity);

            cGameEngine.SpriteBatch.Draw(Textures[Index], new Rectangle((int)P.X - Size / 2, (int)P.Y - Size / 2, Size, Size), Color.White);
        }

    }
}
