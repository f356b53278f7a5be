/*
 * Lists words from cPlayerScore in the order WordsOrderedByLength leaves them, with a rank, the
 * word, its points and the gamertags that found it, showing 18 rows at a time with scrolling.
 * Initialize resets the game board and starts InitializeThread, which builds cPlayerScoreData rows
 * from cPlayerScore's word cursor. Each row is appended under mCriticalSection as soon as it is
 * built, so Update and Draw can show the rows already loaded while the rest keep coming. Update
 * applies thumbstick and shoulder scrolling to mStartIndex, clamps it, and lays out the visible
 * rows. Draw renders those rows, tinting them red when the signed-in gamer is not among the
 * finders, and holding X overlays the game board.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameEngine;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using GameEngine.Network;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace ClutterWord
{
    class cPanel_Review2 : cPanel
    {

        /// <summary>
        /// One display row. Its strings and text widths are computed once by the loader, so Update
        /// only positions the row and Draw only draws it.
        /// </summary>
        class cPlayerScoreData
        {
            public string Position;
            /// <summary>
            /// PostionPos is set only by Update, not by the loader, so a new row's rank gets its
            /// position the first time Update lays that row out.
            /// </summary>
            public Vector2 PostionPos;
            public float PositionWidth;
            public string Word;
            public Vector2 WordPos;
            public float WordWidth;
            public int ActualPoints;
            public string Points;
            public Vector2 PointsPos;
            public float PointsWidth;
            public string GamerTags;
            public Vector2 GamerTagsPos;
            /// <summary>
            /// True when the signed-in gamer is among this word's finders. Draw uses white for such
            /// rows and red for the rest.
            /// </summary>
            public bool PlayerFound = false;
        }
        private List<cPlayerScoreData> mData = new List<cPlayerScoreData>();
        /// <summary>
        /// A float, so fractional thumbstick movement builds up over frames; it is truncated to an
        /// int when used as the first visible row. A full left-stick push moves 0.2 per frame, so
        /// it takes five frames to move one row.
        /// </summary>
        private float mStartIndex;

        /// <summary>
        /// Guards mData between the loader thread and Update and Draw.
        /// </summary>
        private Object mCriticalSection = new Object();
        /// <summary>
        /// Held for a whole load, so a load started by a second Initialize waits for the first.
        /// </summary>
        private Object mLoaderSection = new Object();
        public cPanel_Review2(Texture2D Background)
            : base(Background)
        {

        }
        private void InitializeThread() //After first form, thread the loading of potentially large list
        {
            lock (mLoaderSection)
            {
                cPlayerScoreData playerdata;
                string word = "";
                List<string> gamertags;

                // Clears the rows under the lock so Update and Draw never see a half-cleared list.
                lock (mCriticalSection)
                {
                    mData.Clear();
                }

                cPlayerScore.WordsOrderedByLength();
                // The loop treats an empty word as the end of the list, and gamertags receives the
                // finders of the returned word.
                word = cPlayerScore.GetFirstWord(out gamertags, 0);

                int position = 0;
                while (word.Length > 0)
                {
                    playerdata = new cPlayerScoreData();
                    // Ranks are 1-based, so the first word shows "1".
                    playerdata.Position = "" + (position + 1);
                    playerdata.PositionWidth = mFont.MeasureString(playerdata.Position).X;
                    // The displayed word is cut to 197 px with "..." appended, but WordWidth
                    // measures the full word.
                    playerdata.Word = cGameEngine.FixStringWidth(mFont, word, 197, "...");
                    playerdata.WordPos.X = this.Position.X + 105;
                    playerdata.WordPos.Y = this.Position.Y + 85 + position * 24;
                    playerdata.WordWidth = mFont.MeasureString(word).X;
                    // Points are the word length squared; a 7-letter word is worth 49.
                    playerdata.ActualPoints = word.Length * word.Length;
                    playerdata.Points = "" + word.Length * word.Length;
                    playerdata.PointsWidth = mFont.MeasureString(playerdata.Points).X;
                    // Right-aligns the points so the text ends at X+381.
                    playerdata.PointsPos.X = this.Position.X + 381 - playerdata.PointsWidth;
                    playerdata.PointsPos.Y = this.Position.Y + 85 + position * 24;

                    word = "";
                    // Joins the finders with ", " and adds no trailing separator, so ["A","B"]
                    // becomes "A, B". GamerTags starts null, and += treats null as empty.
                    for (int i = 0; i < gamertags.Count(); i++)
                    {
                        if (gamertags[i] == Global.SIG.Gamertag)
                            playerdata.PlayerFound = true;
                        playerdata.GamerTags += gamertags[i];
                        if (i != gamertags.Count() - 1)
                        {
                            playerdata.GamerTags += ", ";
                        }
                    }
                    // The joined gamertag list is cut to 400 px with "...".
                    playerdata.GamerTags = cGameEngine.FixStringWidth(mFont, playerdata.GamerTags, 400, "...");
                    playerdata.GamerTagsPos.X = 467 + this.Position.X;
                    playerdata.GamerTagsPos.Y = this.Position.Y + 85 + position * 24;
                    // Rows are added one at a time under the lock, so the list grows visibly while
                    // loading continues.
                    lock (mCriticalSection)
                    {
                        mData.Add(playerdata);
                    }


                    position++;

                    word = cPlayerScore.GetNextWord(out gamertags);
                }
            }
        }
        public override void Initialize()
        {
            base.Initialize();
            // Scrolling returns to the top on each Initialize.
            mStartIndex = 0;

            // Places the board at (720, 170), hides its cursor and resets it; Draw shows this
            // board while X is held.
            if (Global.GameBoard != null) //shouldn't be null, but dont want to risk exceptions
            {
                Global.GameBoard.GameBoardX = 720;
                Global.GameBoard.GameBoardY = 170;
                Global.GameBoard.ShowCursor = false;
                Global.GameBoard.ResetGameBoard();
            }

            // Loading runs on a background thread, so Initialize returns immediately.
            System.Threading.Thread t = new System.Threading.Thread(InitializeThread);
            t.Start();
        }
        public override void Update()
        {
            base.Update();

            // The right stick scrolls five times faster than the left.
            mStartIndex -= cGameEngine.InputManager.LeftThumbstickY[(int)Global.PlayerIndexActive] * .2f;
            mStartIndex -= cGameEngine.InputManager.RightThumbstickY[(int)Global.PlayerIndexActive] * 1f;
            if (cGameEngine.InputManager.ButtonJustPressedShoulderLeft[(int)Global.PlayerIndexActive])
            {
                mStartIndex = 0;
            }
            if (cGameEngine.InputManager.ButtonJustPressedShoulderRight[(int)Global.PlayerIndexActive])
            {
                // Setting the index to Count relies on the clamp below to land on the last page;
                // with 30 rows it becomes 12.
                mStartIndex = mData.Count;
            }
            if (mStartIndex < 0) mStartIndex = 0;
            // With more than 18 rows, the highest start index is Count-18; with 18 or fewer rows,
            // the start index is always 0.
            if (mStartIndex > mData.Count() - 18 && mData.Count() > 18)
            {
                mStartIndex = mData.Count() - 18;
            }
            else if (mData.Count() <= 18)
            {
                mStartIndex = 0;
            }

            int position = 0;
            cPlayerScoreData playerdata;
            int dataCount = 0;

            // The count and the rows are read under one lock, so the loader thread cannot
            // change the list in between.
            lock (mCriticalSection)
            {
                dataCount = mData.Count();
                // Lays out at most 18 rows starting at mStartIndex, at Y = Position.Y + 85 + 24 ×
                // row. Returning from inside the lock still releases it.
                for (int data = (int)mStartIndex; data < dataCount; data++)
                {

                    playerdata = mData[data];
                    // Right-aligns the rank so the text ends at X+60.
                    playerdata.PostionPos.X = this.Position.X + 60 - playerdata.PositionWidth;
                    playerdata.PostionPos.Y = this.Position.Y + 85 + position * 24;
                    playerdata.WordPos.X = this.Position.X + 105;
                    playerdata.WordPos.Y = this.Position.Y + 85 + position * 24;
                    playerdata.PointsPos.X = this.Position.X + 381 - playerdata.PointsWidth;
                    playerdata.PointsPos.Y = this.Position.Y + 85 + position * 24;
                    playerdata.GamerTagsPos.X = 467 + this.Position.X;
                    playerdata.GamerTagsPos.Y = this.Position.Y + 85 + position * 24;
                    position++;
                    if (position >= 18) return;
                }
            }
        }
        public override void Draw()
        {
            base.Draw();
            int position = 0;
            cPlayerScoreData playerdata;
            Color colorText = Color.White;

            int dataCount = 0;
            lock (mCriticalSection)
            {
                dataCount = mData.Count();
                for (int data = (int)mStartIndex; data < dataCount; data++)
                {
                    playerdata = mData[data];
                    if (playerdata.PlayerFound)
                    {
                        colorText = Color.White;
                    }
                    else
                    {
                        // Rows the signed-in gamer did not find are drawn in light red.
                        colorText = new Color(255, 100, 100);
                    }

                    cGameEngine.SpriteBatch.DrawString(mFont, playerdata.Position, playerdata.PostionPos, colorText);
                    cGameEngine.SpriteBatch.DrawString(mFont, playerdata.Word, playerdata.WordPos, colorText);
                    cGameEngine.SpriteBatch.DrawString(mFont, playerdata.Points, playerdata.PointsPos, colorText);
                    cGameEngine.SpriteBatch.DrawString(mFont, playerdata.GamerTags, playerdata.GamerTagsPos, colorText);
                    position++;
                    if (position >= 18) break;
                }
            }

            // Reads the raw pad state instead of a just-pressed flag, so the board shows for as
            // long as X is held. It is drawn only while the panel is static and no form transition
            // is running.
            if (GamePad.GetState(Global.PlayerIndexActive).Buttons.X == ButtonState.Pressed)
            {
                if (Global.GameBoard!=null && PanelManager.PanelState == cPanelManager.PANEL_STATES.StaticPanel && !cGameEngine.FormManager.TransitionInProgress)
                {
                    Global.GameBoard.Draw();
                }
            }

        }



    }
}
