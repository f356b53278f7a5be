/*
 * Shows the gamers in a network session as a scrolling list and handles the lobby's A button.
 * Construction loads the list background and stores the item textures in static fields of
 * cPlayerListItem, then clears the list. PlayerAdd and PlayerRemove keep the rows in step with
 * gamers, matching them by NetworkGamer.Id, and recompute the visible window after each change.
 * Execute toggles readiness for local gamers until everyone is ready. After that, an A press on
 * the host starts the game.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using System.Diagnostics;

namespace GameEngine.Network
{
    class cPlayerList : cList
    {
        // graphics
        internal static Texture2D ListGraphic;

        public cPlayerList(cNetwork ParentNetwork)
        {
            mParentNetwork = ParentNetwork;

            // The field is static, so each new cPlayerList reloads the texture and replaces the
            // one shared by all instances.
            ListGraphic = cGameEngine.Content.Load<Texture2D>("NetworkList");

            cPlayerListItem.ItemGraphic = cGameEngine.Content.Load<Texture2D>("NetworkListItem");
            cPlayerListItem.ItemGraphicHighlight = cGameEngine.Content.Load<Texture2D>("NetworkListItemHighlight");
            cPlayerListItem.DetailsGraphic = cGameEngine.Content.Load<Texture2D>("Network_Gamercard");

            cPlayerListItem.mReadyPic = cGameEngine.Texture2DFind("GreenCheckMark");

            this.Clear();

            mFont = cGameEngine.FontFind("Miramonte", 18);

            mPicA = cGameEngine.Texture2DFind("A");
            mPicX = cGameEngine.Texture2DFind("X");
            mPicY = cGameEngine.Texture2DFind("Y");
        }


        /// <summary>
        /// Appends without taking the list lock and leaves SelectedIndex where it was; only the
        /// visible window is recomputed.
        /// </summary>
        public void PlayerAdd(NetworkGamer NG)
        {
            Trace.WriteLine("Player List Player Add - " + NG.Gamertag);
            mListItems.Add(new cPlayerListItem(this, NG));
            FixTopBottomIndex();
        }

        /// <summary>
        /// Removes only the first row whose gamer Id matches. If nothing matches, the list stays as
        /// it is, but the window is still recomputed and SelectedIndex is not adjusted.
        /// </summary>
        public void PlayerRemove(NetworkGamer NG)
        {
            Trace.WriteLine("Player List Player Remove - " + NG.Gamertag);
            cPlayerListItem pli;

            int index = -1;
            for (int i = 0; i < mListItems.Count; i++)
            {
                // The cast throws if a row is not a cPlayerListItem, so only PlayerAdd should fill
                // this list.
                pli = (cPlayerListItem)mListItems[i];
                if (pli.PlayerNetworkGamer.Id == NG.Id)
                {
                    index = i;
                    break;
                }
            }
            if (index > -1)
            {
                mListItems.RemoveAt(index);
            }
            FixTopBottomIndex();
        }

        /// <summary>
        /// The selected row handles the press first through base.Execute, and the list-level A
        /// handling runs afterwards.
        /// </summary>
        public override void Execute(cNetwork.BUTTON_PRESSED BP)
        {
            base.Execute(BP);

            if (BP == cNetwork.BUTTON_PRESSED.A)
            {
                if (mParentNetwork.IsEveryoneReady == false)
                {
                    // find local player and make them ready
                    for (int i = 0; i < mListItems.Count; i++)
                    {
                        // path of least work.... not we don;t track the local player
                        // but it's likely we only have 1 local player
                        cPlayerListItem NL = (cPlayerListItem)mListItems[i];
                        // Each press flips the flag, so a second A makes the gamer not ready
                        // again. Every local gamer in the list is flipped, not only the selected
                        // row.
                        if (NL.PlayerNetworkGamer.IsLocal == true)
                            NL.PlayerNetworkGamer.IsReady = !NL.PlayerNetworkGamer.IsReady;
                    }
                }
                else if (mParentNetwork.IsHost)
                {
                    // start game
                    mParentNetwork.StartNetworkGame();
                }
            }
        }


        /// <summary>
        /// Draws rows TopVisibleIndex through BottomVisibleIndex - 1 into slots 0, 1, 2 and so on,
        /// so the first visible row always sits at the top of the list. For example, Top 3 and
        /// Bottom 7 draw items 3 to 6 into slots 0 to 3.
        /// </summary>
        internal void Draw()
        {
            cGameEngine.SpriteBatch.Draw(ListGraphic, new Vector2(X, Y), Color.White);

            int iPosition = 0;
            lock (mCriticalSectionList)
            {
                for (int i = TopVisibleIndex; i < BottomVisibleIndex; i++)
                {
                    cPlayerListItem Items = (cPlayerListItem)mListItems[i];
                    Items.Draw(iPosition);

                    iPosition++;
                }
            }
        }
    }
}
