/*
 * Shows the current game's players in a round review table of up to 18 rows, with no scrolling.
 * The table is sorted by one of five columns that the D-pad cycles through. Activate and each sort
 * change start a worker thread that reorders the in-game query under mSortSection. Draw walks that
 * query from its first player under the query's lock, drawing a rank, the gamer tag and four
 * right-aligned round statistics per row, then a highlight over the sorted column. Unlike the high
 * score panels, it keeps no row count and no start index.
 */
using Microsoft.Xna.Framework;
using GameEngine;
using Microsoft.Xna.Framework.Graphics;
using System.Threading;
using GameEngine.Network;


namespace ClutterWord
{
    class cPanel_Review3 : cPanel
    {
        Texture2D mReadyCheckMark;
        /// <summary>
        /// Sort options in D-pad order, 0 to 4; Update wraps past either end.
        /// </summary>
        const int SORT_BY_GAMERTAG = 0;
        const int SORT_BY_AVERAGE_WORD_LENGTH = 1;
        const int SORT_BY_VALID_WORDS = 2;
        const int SORT_BY_INVALID_WORDS = 3;
        const int SORT_BY_VALID_WORD_PERCENT = 4;
        /// <summary>
        /// Initialize sets the same value again, so each reuse of the panel starts sorted by
        /// average word length.
        /// </summary>
        int mSortOption = SORT_BY_AVERAGE_WORD_LENGTH;
        Texture2D mGamerTagHighlight;
        Texture2D mAverageWordLengthHighlight;
        Texture2D mValidWordsHighlight;
        Texture2D mInvalidWordsHighlight;
        Texture2D mValidWordPercentHighlight;

        /// <summary>
        /// The ...PosOffset fields are relative to the panel; Update adds Position each frame,
        /// replacing the starting values of the ...Pos fields.
        /// </summary>
        Vector2 mGamerTagHighlightPosOffset = new Vector2(84, 59);
        Vector2 mGamerTagHighlightPos = new Vector2(245, 148);

        Vector2 mAverageWordLengthHighlightPosOffset = new Vector2(332, 59);
        Vector2 mAverageWordLengthHighlightPos = new Vector2(948, 148);

        Vector2 mValidWordsHighlightPosOffset = new Vector2(521, 59);
        Vector2 mValidWordsHighlightPos = new Vector2(948, 148);

        Vector2 mInvalidWordsHighlightPosOffset = new Vector2(670, 59);
        Vector2 mInvalidWordsHighlightPos = new Vector2(722, 148);

        Vector2 mValidWordPercentHighlightPosOffset = new Vector2(825, 59);
        Vector2 mValidWordPercentHighlightPos = new Vector2(485, 148);

        public cPanel_Review3(Texture2D Background)
            : base(Background)
        {
            mReadyCheckMark = cGameEngine.Content.Load<Texture2D>("List_Green_Checkmark");
            mGamerTagHighlight = cGameEngine.Content.Load<Texture2D>("Forms/HS/HighScore_GamerTagHighlight");
            mAverageWordLengthHighlight = cGameEngine.Content.Load<Texture2D>("Forms/RoundReview/RoundReview_AvgWordLength_HL");
            mValidWordsHighlight = cGameEngine.Content.Load<Texture2D>("Forms/RoundReview/RoundReview_ValidWords_HL");    
            mInvalidWordsHighlight = cGameEngine.Content.Load<Texture2D>("Forms/RoundReview/RoundReview_InvalidWords_HL");
            mValidWordPercentHighlight = cGameEngine.Content.Load<Texture2D>("Forms/RoundReview/RoundReview_ValidWordPercent_HL");
        }

        public override void Initialize()
        {
            base.Initialize();
            mSortOption = SORT_BY_AVERAGE_WORD_LENGTH;
        }

        public override void Activate()
        {
            base.Activate();
            // Sorts with the current option each time the panel is shown; there is no friend
            // filter check on this panel.
            Thread t = new Thread(SortThread);
            t.Start();
        }

        /// <summary>
        /// Runs on a worker thread. It orders only the in-game query, and the lock on mSortSection
        /// keeps sorts from overlapping when the option changes quickly.
        /// </summary>
        void SortThread()
        {
            lock (mSortSection)
            {
                switch (mSortOption)
                {
                    case SORT_BY_GAMERTAG:
                        cPlayerScore.OrderPlayerInGameByGamerTag();
                        break;
                    case SORT_BY_AVERAGE_WORD_LENGTH:
                        cPlayerScore.OrderPlayerInGameByAverageWordLength();
                        break;
                    case SORT_BY_VALID_WORDS:
                        cPlayerScore.OrderPlayerInGameByValidWords();
                        break;
                    case SORT_BY_INVALID_WORDS:
                        cPlayerScore.OrderPlayerInGameByInvalidWords();
                        break;
                    case SORT_BY_VALID_WORD_PERCENT:
                        cPlayerScore.OrderPlayerInGameByValidWordPercent();
                        break;
                }
            }
        }

        public override void Update()
        {
            base.Update();
            // Highlight positions follow the panel's current position each frame, before any input
            // is handled.
            mGamerTagHighlightPos = mGamerTagHighlightPosOffset + Position;
            mAverageWordLengthHighlightPos = mAverageWordLengthHighlightPosOffset + Position;
            mValidWordsHighlightPos = mValidWordsHighlightPosOffset + Position;
            mInvalidWordsHighlightPos = mInvalidWordsHighlightPosOffset + Position;
            mValidWordPercentHighlightPos = mValidWordPercentHighlightPosOffset + Position;

            if (cGameEngine.InputManager.DPadJustPressedRight[(int)Global.PlayerIndexActive])
            {
                cGameEngine.AudioManager.PlayQuick("curser_move");

                // Each press starts a new sort thread; the highlight changes immediately, while
                // the rows reorder once the sort finishes.
                mSortOption++;

                if (mSortOption > SORT_BY_VALID_WORD_PERCENT)
                {
                    mSortOption = SORT_BY_GAMERTAG;
                }

                Thread t = new Thread(SortThread);
                t.Start();
            }

            if (cGameEngine.InputManager.DPadJustPressedLeft[(int)Global.PlayerIndexActive])
            {
                cGameEngine.AudioManager.PlayQuick("curser_move");

                // Stepping back from gamer tag wraps to valid-word percentage.
                mSortOption--;

                if (mSortOption < SORT_BY_GAMERTAG)
                {
                    mSortOption = SORT_BY_VALID_WORD_PERCENT;
                }

                Thread t = new Thread(SortThread);
                t.Start();
            }
        }

        public override void Draw()
        {
            base.Draw();

            object criticalSection = null;
            // Draw holds this lock object while walking the query from GetFirstPlayer through each
            // GetNextPlayer call.
            cPlayerScore.GetCriticalSectionQueryObject(ref criticalSection);

            lock (criticalSection)
            {
                // Always starts at the first player, because this table does not scroll.
                cPlayerScore cps = cPlayerScore.GetFirstPlayer();

                int count = 0;

                while (cps != null)
                {
                    cps.FormatScores();
                    float position;

                    // Rank is the row number, count + 1; rows are placed from Position.Y + 85, 24
                    // pixels apart, so unlike the high score panels they follow the panel
                    // vertically.
                    cGameEngine.DrawInt32(mFont, count + 1, new Vector2(Position.X + 45, Position.Y + 85 + count * 24), Color.White, cGameEngine.NUMBER_JUSTIFICATION.Right);

                    cGameEngine.SpriteBatch.DrawString(mFont, cps.GamerTagFormat, new Vector2(Position.X + 105, Position.Y + 85 + count * 24), Color.White);

                    // Average Word Length
                    position = 450 - cps.RoundAverageWordLengthWidth;
                    // Subtracting the width right-aligns the column at X + 450; a 30-pixel-wide
                    // value starts at X + 420.
                    cGameEngine.SpriteBatch.DrawString(mFont, cps.RoundAverageWordLengthFormat, new Vector2(Position.X + position, Position.Y + 85 + count * 24), Color.White);

                    //Valid Words 
                    position = 605 - cps.RoundValidWordsWidth;
                    cGameEngine.SpriteBatch.DrawString(mFont, cps.RoundValidWordsFormat, new Vector2(Position.X + position, Position.Y + 85 + count * 24), Color.White);

                    //Incorrect Words
                    position = 770 - cps.RoundInvalidWordsWidth;
                    cGameEngine.SpriteBatch.DrawString(mFont, cps.RoundInvalidWordsFormat, new Vector2(Position.X + position, Position.Y + 85 + count * 24), Color.White);

                    //Percentage Correct
                    position = 930 - cps.RoundValidWordsPercentWidth;
                    cGameEngine.SpriteBatch.DrawString(mFont, cps.RoundValidWordsPercentFormat, new Vector2(Position.X + position, Position.Y + 85 + count * 24), Color.White);
                    ++count;

                    // At most 18 players are shown; the loop stops before fetching a 19th.
                    if (count >= 18)
                    {
                        break;
                    }

                    cps = cPlayerScore.GetNextPlayer();
                }
            }

            // Drawn after the rows, so the highlight for the current sort option lies over them.
            switch (mSortOption)
            {
                case SORT_BY_GAMERTAG:
                    cGameEngine.SpriteBatch.Draw(mGamerTagHighlight, mGamerTagHighlightPos, Color.White);
                    break;
                case SORT_BY_AVERAGE_WORD_LENGTH:
                    cGameEngine.SpriteBatch.Draw(mAverageWordLengthHighlight, mAverageWordLengthHighlightPos, Color.White);
                    break;
                case SORT_BY_VALID_WORDS:
                    cGameEngine.SpriteBatch.Draw(mValidWordsHighlight, mValidWordsHighlightPos, Color.White);
                    break;
                case SORT_BY_INVALID_WORDS:
                    cGameEngine.SpriteBatch.Draw(mInvalidWordsHighlight, mInvalidWordsHighlightPos, Color.White);
                    break;
                case SORT_BY_VALID_WORD_PERCENT:
                    cGameEngine.SpriteBatch.Draw(mValidWordPercentHighlight, mValidWordPercentHighlightPos, Color.White);
                    break;
            }
        }
    }
}
