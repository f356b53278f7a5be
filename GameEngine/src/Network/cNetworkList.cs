/*
 * Keeps the on-screen list of network games: a fixed first entry for creating a game, then one
 * entry for each session found, each tagged Create or Join. Clear rebuilds that first entry and
 * resets scrolling and selection. AddAvailableGame appends a found session and lets the base class
 * recompute the visible window. Draw renders only the rows from TopVisibleIndex up to
 * BottomVisibleIndex. Adding and drawing both hold the lock on mCriticalSectionList.
 */
#region Using


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;

#endregion

namespace GameEngine.Network
{
    internal class cNetworkList : cList
    {
        #region properties

        /// <summary>
        /// Static, so every list shares one background texture; each constructor reloads it, along
        /// with the item textures that are static on cNetworkListItem.
        /// </summary>
        public static Texture2D NetworkListGraphic;

        public int MaxPlayers { get; set; }

        #endregion

        #region constructors

        public cNetworkList(cNetwork ParentNetwork, int MaximumPlayers)
        {
            mParentNetwork = ParentNetwork;
            // MaxPlayers must be set before Clear below, because Clear copies it into the Create
            // entry's PlayersMax.
            MaxPlayers = MaximumPlayers;

            // load some artwork::

            NetworkListGraphic = cGameEngine.Content.Load<Texture2D>("NetworkList");
            cNetworkListItem.ItemGraphic = cGameEngine.Content.Load<Texture2D>("NetworkListItem");
            cNetworkListItem.ItemGraphicHighlight = cGameEngine.Content.Load<Texture2D>("NetworkListItemHighlight");
            cNetworkListItem.DetailsGraphic = cGameEngine.Content.Load<Texture2D>("Network_Gamercard");

            Clear();

            mFont = cGameEngine.FontFind("Miramonte", 18);

            mPicA = cGameEngine.Texture2DFind("A");
            mPicX = cGameEngine.Texture2DFind("X");
            mPicY = cGameEngine.Texture2DFind("Y");
        }

        #endregion

        #region methods

        #region overrides

        public override void Clear()
        {
            // calls the base class to clear out the internal items....
            base.Clear();


            // adds a new controlller at the begining to create a new game
            cNetworkListItem d = new cNetworkListItem(this, mParentNetwork);
            d.GameName = "<Create Game>";
            d.GameDesc = "Create a new network game.";
            d.PlayersMax = MaxPlayers;
            d.Selected = true;
            d.CreateOrJoin = cNetworkListItem.CREATE_OR_JOIN.Create;

            lock (mCriticalSectionList)
            {
                mListItems.Add(d);
            }
            // With only the Create entry, the visible window covers row 0 up to, but not
            // including, row 1, and that entry is selected.
            TopVisibleIndex = 0;
            BottomVisibleIndex = 1;
            SelectedIndex = 0;
        }

        #endregion

        public void AddAvailableGame(AvailableNetworkSession Ans)
        {
            cNetworkListItem d = new cNetworkListItem(this, mParentNetwork);
            // A host tag of Host1 gives the name "Host1's game"; the session object itself is kept
            // on the item.
            d.GameName = Ans.HostGamertag + "'s game";
            d.GameDesc = "Join " + Ans.HostGamertag + "'s network game.";
            d.PlayersMax = MaxPlayers;
            d.GameNetworkSessionAvailable = Ans;
            d.CreateOrJoin = cNetworkListItem.CREATE_OR_JOIN.Join;

            lock (mCriticalSectionList)
            {
                mListItems.Add(d);
            }
            FixTopBottomIndex();
        }

        public void Draw()
        {
            // draw the background
            cGameEngine.SpriteBatch.Draw(NetworkListGraphic, new Vector2(X, Y), Color.White);

            // DrawCounter is the row's position on screen, counted from the top visible row, so
            // the item at TopVisibleIndex is drawn as row 0 whatever its index in the list.
            int DrawCounter = 0;

            lock (mCriticalSectionList)
            {
                // now draw the available games in the list
                for (int i = TopVisibleIndex; i < BottomVisibleIndex; i++)
                {
                    cNetworkListItem nli = (cNetworkListItem)mListItems[i];
                    nli.Draw(DrawCounter);
                    DrawCounter++;
                }
            }

            // draw the help strings

            if (!mParentNetwork.mRefreshInProgress)
            {
                // The hint is hidden while the parent network reports a refresh in progress.
                cGameEngine.SpriteBatch.DrawString(mFont,
                "Refresh list",
                new Vector2(150, cGameEngine.Graphics.GraphicsDevice.Viewport.Height - 60),
                Color.White);
            }

        }

        #endregion
    }
}
