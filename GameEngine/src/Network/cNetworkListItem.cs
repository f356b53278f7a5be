/*
 * Represents one row of the network session list. It carries the game name, description, player
 * counts, the AvailableNetworkSession it stands for, and whether pressing A creates or joins. Draw
 * places the row at an on-screen slot, using the parent list's origin and the height of the shared
 * item texture, and uses the highlight texture when Selected is set. Execute reacts only to A: it
 * calls CreateSession on the network for a create row, or JoinSession with this item for a join
 * row. The textures are static, so one assignment serves every row.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace GameEngine.Network
{
    class cNetworkListItem : cListItem
    {
        // Options for Game Types
        static string[] GameTypes = 
        {
            "",
            "Normal",
            "Timed",
            "Fastest Finger",
            "Buzz In"
        };

        /// <summary>
        /// As with GameTypes and Difficulty, index 0 holds an empty entry and the named choices
        /// begin at index 1.
        /// </summary>
        static string[] NumberOfQuestions =
        {
            "",
            "5",
            "10",
            "15",
            "20"
        };

        static string[] Difficulty =
        {
            "",
            "All",
            "Easy Only",
            "Easy & Medium",
            "Medium Only",
            "Medium & Hard",
            "Hard Only"
        };

        /// <summary>
        /// Draw offsets every row from this list's X and Y.
        /// </summary>
        private cNetworkList mParentList;

        // Graphics
        private SpriteFont mFont;

        /// <summary>
        /// It is static and shared by all rows. Draw reads its Height as the row spacing, so it
        /// must be assigned before the first Draw, or Draw throws on the null texture.
        /// </summary>
        static Texture2D itemGraphic;
        public static Texture2D ItemGraphic
        {
            get { return itemGraphic; }
            set { itemGraphic = value; }
        }

        /// <summary>
        /// Drawn instead of ItemGraphic for the selected row, at the same position and with the
        /// same text placement.
        /// </summary>
        static Texture2D itemGraphicHighlight;
        public static Texture2D ItemGraphicHighlight
        {
            get { return itemGraphicHighlight; }
            set { itemGraphicHighlight = value; }
        }


        static Texture2D detailsGraphic;
        public static Texture2D DetailsGraphic
        {
            get { return detailsGraphic; }
            set { detailsGraphic = value; }
        }

        private string gameName;
        public string GameName
        {
            get { return gameName; }
            set { gameName = value; }
        }

        // this is used so blank games can be created... this will generally happen when
        // we hit create quick-play.. instead of having a single entity appear on the network
        // we will have 20 "blank" slots that can be updated
        public enum CREATE_OR_JOIN { Create, Join };

        private string gameDesc;
        public string GameDesc
        {
            get { return gameDesc; }
            set { gameDesc = value; }
        }


        private int playersMax;
        public int PlayersMax
        {
            get { return playersMax; }
            set { playersMax = value; }
        }


        private int playersCount;
        public int PlayersCount
        {
            get { return playersCount; }
            set { playersCount = value; }
        }

        
        /// <summary>
        /// Decides what Execute does on A. Create starts a new session, and anything else joins
        /// through this item.
        /// </summary>
        private CREATE_OR_JOIN createOrJoin;
        public CREATE_OR_JOIN CreateOrJoin
        {
            get { return createOrJoin; }
            set { createOrJoin = value; }
        }

        /// <summary>
        /// ExecuteJoin hands the whole item to JoinSession, so this value reaches the network
        /// through the item rather than as a separate argument.
        /// </summary>
        private AvailableNetworkSession gameNetworkSessionAvailable;
        public AvailableNetworkSession GameNetworkSessionAvailable
        {
            get { return gameNetworkSessionAvailable; }
            set { gameNetworkSessionAvailable = value; }
        }

        /// <summary>
        /// The network field is inherited from cListItem. ExecuteCreate and ExecuteJoin call into
        /// it, so a null Network makes A presses throw.
        /// </summary>
        public cNetworkListItem(cNetworkList ParentList, cNetwork Network)
        {
            mParentList = ParentList;
            mNetwork = Network;
            mFont = cGameEngine.FontFind("Miramonte", 14);
        }

        /// <summary>
        /// Position is the on-screen slot, not the list index. For example, list Y 100, texture
        /// height 40 and Position 2 give a row top of 100 + 80 + 10 = 190. The name is drawn 10 to
        /// the right of and 20 below that corner.
        /// </summary>
        public void Draw(int Position)
        {
            Vector2 v1 = new Vector2(mParentList.X + 10, mParentList.Y + ((itemGraphic.Height * Position) + 10));
            Vector2 v2 = new Vector2(v1.X + 10, v1.Y + 20);

            if (Selected)
            {
                cGameEngine.SpriteBatch.Draw(itemGraphicHighlight, v1, Color.White);
                cGameEngine.SpriteBatch.DrawString(mFont, GameName, v2, Color.White);
            }
            else
            {
                cGameEngine.SpriteBatch.Draw(itemGraphic, v1, Color.White);
                cGameEngine.SpriteBatch.DrawString(mFont, GameName, v2, Color.White);
            }
        }

        /// <summary>
        /// Every button other than A is ignored.
        /// </summary>
        public override void Execute(cNetwork.BUTTON_PRESSED BP)
        {
            if (BP == cNetwork.BUTTON_PRESSED.A)
            {
                if (CreateOrJoin == CREATE_OR_JOIN.Create)
                {
                    ExecuteCreate();
                }
                else
                {
                    ExecuteJoin();
                }
            }
        }
        private void ExecuteCreate()
        {
            mNetwork.CreateSession();
        }

        private void ExecuteJoin()
        {
            mNetwork.JoinSession(this);
        }
    }
}
