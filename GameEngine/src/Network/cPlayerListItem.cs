using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;

namespace GameEngine.Network
{
    /// <summary>
    /// One row in the lobby's player list: a gamer in the session, with a check mark once ready.
    /// </summary>
    class cPlayerListItem : cListItem
    {
        internal static Texture2D mReadyPic;

        public static Texture2D ItemGraphic { get; set; }
        public static Texture2D ItemGraphicHighlight { get; set; }
        public static Texture2D DetailsGraphic { get; set; }

        private cPlayerList mParentList;
        private SpriteFont mFont;

        public NetworkGamer PlayerNetworkGamer { get; private set; }

        public cPlayerListItem(cPlayerList ParentList, NetworkGamer Gamer)
        {
            mParentList = ParentList;
            mNetwork = ParentList.mParentNetwork;
            PlayerNetworkGamer = Gamer;
            mFont = cGameEngine.FontFind("Miramonte", 14);
        }

        /// <summary>
        /// Rows are placed like cNetworkListItem's: by visible slot, one item graphic high.
        /// </summary>
        public void Draw(int Position)
        {
            Vector2 v1 = new Vector2(mParentList.X + 10, mParentList.Y + ((ItemGraphic.Height * Position) + 10));
            Vector2 v2 = new Vector2(v1.X + 10, v1.Y + 20);

            cGameEngine.SpriteBatch.Draw(Selected ? ItemGraphicHighlight : ItemGraphic, v1, Color.White);
            cGameEngine.SpriteBatch.DrawString(mFont, PlayerNetworkGamer.Gamertag, v2, Color.White);
            if (PlayerNetworkGamer.IsReady && mReadyPic != null)
            {
                cGameEngine.SpriteBatch.Draw(mReadyPic, new Vector2(v1.X + ItemGraphic.Width - mReadyPic.Width - 10, v2.Y), Color.White);
            }
        }
    }
}
