/*
 * Shows a second leaderboard page over all players: longest word, valid words, invalid words and
 * valid-word percentage, 18 rows at a time. Five sort options are cycled by the D-pad. Activate,
 * each change of sort option and each change of the friend filter start a worker thread that
 * reorders the shared cPlayerScore query and records its row count. Update converts stick, trigger
 * and shoulder input into a fractional start index clamped by that count. Draw walks the query
 * from the truncated index under the query's lock and finishes with a highlight over the sorted
 * column.
 */
using System.Threading;
using GameEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace ClutterWord
{
    class cPanel_Highscores2 : cPanel
    {
        /// <summary>
        /// Fractional first-row index; Draw truncates it, so 5.7 starts at index 5 and shows rank 6
        /// first.
        /// </summary>
        float mStartIndex;
        /// <summary>
        /// Sort options in D-pad order, 0 to 4; Update wraps past either end.
        /// </summary>
        const int SORT_BY_GAMERTAG = 0;
        const int SORT_BY_LONGEST_WORD = 1;
        const int SORT_BY_VALID_WORDS = 2;
        const int SORT_BY_INVALID_WORDS = 3;
        const int SORT_BY_VALID_WORDS_PERCENT = 4;
        /// <summary>
        /// This is 0, the gamer tag option, until Initialize sets it to longest word.
        /// </summary>
        int mSortOption;

        Texture2D mGamerTagHighlight;
        Texture2D mLongestWordHighlight;
        Texture2D mValidWordsHighlight;
        Texture2D mInvalidWordsHighlight;
        Texture2D mValidWordsPercentHighlight;

        /// <summary>
        /// The ...PosOffset fields are relative to the panel; Update adds Position each frame,
        /// replacing the starting values of the ...Pos fields.
        /// </summary>
        Vector2 mGamerTagHighlightPosOffset = new Vector2(84, 59);
        Vector2 mGamerTagHighlightPos = new Vector2(245, 148);

        Vector2 mLongestWordHighlightPosOffset = new Vector2(332, 59);
        Vector2 mLongestWordHighlightPos = new Vector2(485, 148);

        Vector2 mValidWordsHighlightPosOffset = new Vector2(521, 59);
        Vector2 mValidWordsHighlightPos = new Vector2(722, 148);

        Vector2 mInvalidWordsHighlightPosOffset = new Vector2(670, 59);
        Vector2 mInvalidWordsHighlightPos = new Vector2(948, 148);

        Vector2 mValidWordsPercentHighlightPosOffset = new Vector2(825, 59);
        Vector2 mValidWordsPercentHighlightPos = new Vector2(722, 148);

        /// <summary>
        /// Filter setting the current sort was made for; a difference from
        /// cPlayerScore.FriendFilterOn triggers a re-sort in Update.
        /// </summary>
        bool mFriendFilterOn;

        /// <summary>
        /// Row count from the latest sort, written on the sort thread and read by Update's scroll
        /// clamp.
        /// </summary>
        int mQueryCount;

        public cPanel_Highscores2(Texture2D Background)
            : base(Background)
        {
            mGamerTagHighlight = cGameEngine.Content.Load<Texture2D>("Forms/HS/HighScore_GamerTagHighlight");
            mLongestWordHighlight = cGameEngine.Content.Load<Texture2D>("Forms/HS/HighScore_LongestWordHighlight");
            mValidWordsHighlight = cGameEngine.Content.Load<Texture2D>("Forms/HS/HighScore_ValidWordsHighlight");
            mInvalidWordsHighlight = cGameEngine.Content.Load<Texture2D>("Forms/HS/HighScore_InvalidWordsHighlight");
            mValidWordsPercentHighlight = cGameEngine.Content.Load<Texture2D>("Forms/HS/HighScore_ValidWordsPercentageHL");
        }

        public override void Initialize()
        {
            base.Initialize();
            mStartIndex = 0;
            mSortOption = SORT_BY_LONGEST_WORD;
        }

        public override void Activate()
        {
            base.Activate();
            // Recording the filter before sorting keeps Update from treating the current setting
            // as a change.
            mFriendFilterOn = cPlayerScore.FriendFilterOn;
            Thread t = new Thread(SortThread);
            t.Start();
        }

        /// <summary>
        /// Runs on a worker thread. The lock on mSortSection stops sorts from overlapping when sort
        /// options are changed quickly, and mSortOption is read once the lock is held.
        /// </summary>
        void SortThread()
        {
            lock (mSortSection)
            {
                switch (mSortOption)
                {
                    case SORT_BY_GAMERTAG:
                        cPlayerScore.OrderPlayerAllByGamerTag();
                        break;
                    case SORT_BY_LONGEST_WORD:
                        cPlayerScore.OrderPlayerAllByLongestWord();
                        break;
                    case SORT_BY_VALID_WORDS:
                        cPlayerScore.OrderPlayerAllByValidWords();
                        break;
                    case SORT_BY_INVALID_WORDS:
                        cPlayerScore.OrderPlayerAllByInvalidWords();
                        break;
                    case SORT_BY_VALID_WORDS_PERCENT:
                        cPlayerScore.OrderPlayerAllByValidWordsPercent();
                        break;
                }

                // Taken after the sort, so the count matches the filtered, reordered query.
                mQueryCount = cPlayerScore.GetQueryCount();
            }
        }

        public override void Update()
        {
            base.Update();
            float speedMultiplier = 1;
            // A trigger reading of 1 gives 1 + 10 = 11, and a reading of 0 gives 1.
            speedMultiplier = 1 + cGameEngine.InputManager.LeftTrigger[(int)Global.PlayerIndexActive] * 10;
            // Positive stick Y lowers the index toward rank 1; at full trigger and full deflection
            // the left stick moves 2.2 rows per frame and the right stick 22.
            mStartIndex -= cGameEngine.InputManager.LeftThumbstickY[(int)Global.PlayerIndexActive] * 0.2f * speedMultiplier;
            mStartIndex -= cGameEngine.InputManager.RightThumbstickY[(int)Global.PlayerIndexActive] * 2f * speedMultiplier;

            if (mStartIndex < 0)
            {
                mStartIndex = 0;
            }

            // Right shoulder is checked before left here, so when both are pressed in one frame
            // the left press wins and the list returns to the top.
            if (cGameEngine.InputManager.ButtonJustPressedShoulderRight[(int)Global.PlayerIndexActive])
            {
                // Deliberately past the end; the clamp below brings it back to mQueryCount - 18.
                mStartIndex = mQueryCount;
            }

            if (cGameEngine.InputManager.ButtonJustPressedShoulderLeft[(int)Global.PlayerIndexActive])
            {
                mStartIndex = 0;
            }

            if (cGameEngine.InputManager.DPadJustPressedRight[(int)Global.PlayerIndexActive])
            {
                cGameEngine.AudioManager.PlayQuick("curser_move");

                // Stepping past valid-word percentage wraps back to gamer tag.
                mSortOption++;

                if (mSortOption > SORT_BY_VALID_WORDS_PERCENT)
                {
                    mSortOption = SORT_BY_GAMERTAG;
                }

                // A new thread per press; the highlight switches at once, while the rows change
                // when the sort completes.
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
                    mSortOption = SORT_BY_VALID_WORDS_PERCENT;
                }

                Thread t = new Thread(SortThread);
                t.Start();
            }

            // For example, with 30 rows the index is capped at 12. With 18 rows or fewer
            // everything fits on one screen, so the index is forced back to 0.
            if (mStartIndex > mQueryCount - 18 && mQueryCount > 18)
            {
                mStartIndex = mQueryCount - 18;
            }
            else if(mStartIndex < 0 || mQueryCount <= 18)
            {
                mStartIndex = 0;
            }

            // Highlights are re-anchored to the panel every frame, so they follow it when it
            // moves.
            mGamerTagHighlightPos = mGamerTagHighlightPosOffset + Position;
            mLongestWordHighlightPos = mLongestWordHighlightPosOffset + Position;
            mValidWordsHighlightPos = mValidWordsHighlightPosOffset + Position;
            mInvalidWordsHighlightPos = mInvalidWordsHighlightPosOffset + Position;
            mValidWordsPercentHighlightPos = mValidWordsPercentHighlightPosOffset + Position;

            // Catches a filter change made elsewhere and re-sorts with the current option.
            if (mFriendFilterOn != cPlayerScore.FriendFilterOn)
            {
                mFriendFilterOn = cPlayerScore.FriendFilterOn;

                Thread t = new Thread(SortThread);
                t.Start();
            }
        }

        public override void Draw()
        {
            base.Draw();

            object criticalSection = null;
            // Draw holds this lock object for the whole walk from GetFirstPlayer through each
            // GetNextPlayer call.
            cPlayerScore.GetCriticalSectionQueryObject(ref criticalSection);

            lock (criticalSection)
            {
                // Truncates the fractional index to choose the first row.
                cPlayerScore cps = cPlayerScore.GetFirstPlayer((int)mStartIndex);

                int rank = (int)mStartIndex + 1;
                int count = 0;
                float startPosition;

                while (cps != null)
                {
                    cps.FormatScores();

                    // Row y is fixed at 173 + 24 per row and ignores Position.Y; rank is
                    // right-justified at X + 80.
                    cGameEngine.DrawInt32(mFont, rank, new Vector2(this.Position.X + 80, 173 + count * 24), Color.White, cGameEngine.NUMBER_JUSTIFICATION.Right);

                    cGameEngine.SpriteBatch.DrawString(mFont, cps.GamerTagFormat, new Vector2(this.Position.X + 125, 173 + count * 24), Color.White);

                    // Longest word is left-aligned at X + 350, unlike the right-aligned numeric
                    // columns.
                    cGameEngine.SpriteBatch.DrawString(mFont, cps.WordLongestFormat, new Vector2(this.Position.X + 350, 173 + count * 24), Color.White);

                    // Right alignment: a 40-pixel-wide count starts at X + 615 so that it ends at
                    // X + 655.
                    startPosition = 655 - cps.WordsValidWidth;
                    cGameEngine.SpriteBatch.DrawString(mFont, cps.WordsValidFormat,
                        new Vector2(this.Position.X + startPosition, 173 + count * 24), Color.White);

                    startPosition = 800 - cps.WordsInvalidWidth;
                    cGameEngine.SpriteBatch.DrawString(mFont, cps.WordsInvalidFormat,
                        new Vector2(this.Position.X + startPosition, 173 + count * 24), Color.White);

                    startPosition = 950 - cps.ValidWordsPercentWidth;
                    cGameEngine.SpriteBatch.DrawString(mFont, cps.ValidWordsPercentFormat,
                        new Vector2(this.Position.X + startPosition, 173 + count * 24), Color.White);

                    ++rank;
                    ++count;

                    // Stops at 18 rows before fetching the next player, the page size the clamp in
                    // Update assumes.
                    if (count >= 18)
                    {
                        break;
                    }

                    cps = cPlayerScore.GetNextPlayer();
                }
            }

            // Drawn after the rows, so the highlight lies over them.
            switch (mSortOption)
            {
                case SORT_BY_GAMERTAG:
                    cGameEngine.SpriteBatch.Draw(mGamerTagHighlight, mGamerTagHighlightPos, Color.White);
                    break;
                case SORT_BY_LONGEST_WORD:
                    cGameEngine.SpriteBatch.Draw(mLongestWordHighlight, mLongestWordHighlightPos, Color.White);
                    break;
                case SORT_BY_VALID_WORDS:
                    cGameEngine.SpriteBatch.Draw(mValidWordsHighlight, mValidWordsHighlightPos, Color.White);
                    break;
                case SORT_BY_INVALID_WORDS:
                    cGameEngine.SpriteBatch.Draw(mInvalidWordsHighlight, mInvalidWordsHighlightPos, Color.White);
                    break;
                case SORT_BY_VALID_WORDS_PERCENT:
                    cGameEngine.SpriteBatch.Draw(mValidWordsPercentHighlight, mValidWordsPercentHighlightPos, Color.White);
                    break;
            }
        }
    }
}
