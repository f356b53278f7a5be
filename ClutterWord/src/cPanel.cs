using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameEngine;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using System.Xml.Serialization;


namespace ClutterWord
{
    /// <summary>
    /// Base class for a screen panel. It draws a background texture at Position, and subclasses
    /// override the lifecycle hooks.
    /// </summary>
    internal class cPanel
    {
        private Texture2D mBackground;
        public Vector2 Position;
        protected SpriteFont mFont;
        private cPanelManager mPanelManager;
        public cPanelManager PanelManager
        {
            set { mPanelManager = value; }
            get { return mPanelManager; }
        }
        public bool ShowSortingIcon = true;
        /// <summary>
        /// Held by a panel's sort thread for the whole sort, so sorts run one at a time and each
        /// reads the column chosen last; the one that ends last matches the highlighted column.
        /// </summary>
        protected object mSortSection = new object();


        public cPanel(Texture2D Background)
        {
            mBackground = Background;
            // Every panel starts with the Miramonte 20 font; subclasses can replace it through the
            // protected field.
            mFont = cGameEngine.FontFind("Miramonte", 20);
        }

        public virtual void Initialize()
        {

        }

        public virtual void Activate()
        {

        }

        public virtual void Deactivate()
        {

        }

        public virtual void Update()
        {

        }

        /// <summary>
        /// Overrides that draw content should call this first, so the background ends up behind the
        /// content.
        /// </summary>
        public virtual void Draw()
        {
            cGameEngine.SpriteBatch.Draw(mBackground, Position, Color.White);
        }
    }
}
