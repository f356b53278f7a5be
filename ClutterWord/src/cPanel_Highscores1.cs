/*
 * Shows a scrollable, sortable leaderboard of all players, 18 rows at a time, with four sort
 * columns that the D-pad cycles through. Activate, a change of sort column and a change of the
 * friend filter each start a worker thread. That thread reorders the shared cPlayerScore query and
 * stores its row count in mQueryCount. Update turns stick, trigger and shoulder input into a
 * fractional start index clamped against that count. Draw walks the query from that index under
 * the query's lock, drawing a rank and four columns per row plus a highlight over the sorted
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
    class cPanel_Highscores1 : cPanel
    {
        /// <summary>
        /// Fractional first-row index, so small stick deflections scroll gradually; Draw truncates
        /// it, so 3.9 starts at index 3 with rank 4.
        /// </summary>
        float mStartIndex;
        /// <summary>
        /// Sort options in D-pad order; Update wraps past either end, and each value selects both a
        /// sort call and a highlight.
        /// </summary>
        const int SORT_BY_GAMERTAG = 0;
        const int SORT_BY_OVERALLSCORE = 1;
        const int SORT_BY_ROUND_SCORE = 2;
        const int SORT_BY_ROUNDS_PLAYED = 3;
        int mSortOption = 1;

        Texture2D mGamerTagHighlight;
        Texture2D mScoreOverallHighlight;
        Texture2D mRoundScoreHighlight;
        Texture2D mRoundsPlayedHighlight;

        /// <summary>
        /// The ...PosOffset fields are highlight positions relative to the panel; Update adds
        /// Position to them each frame, replacing the starting values of the ...Pos fields.
        /// </summary>
        Vector2 mGamerTagHighlightPosOffset = new Vector2(84, 59);
        Vector2 mGamerTagHighlightPos = new Vector2(245, 148);

        Vector2 mScoreOverallHighlightPosOffset = new Vector2(332, 59);
        Vector2 mScoreOverallHighlightPos = new Vector2(485, 148);

        Vector2 mRoundScoreHighlightPosOffset = new Vector2(569, 59);
        Vector2 mRoundScoreHighlightPos = new Vector2(722, 148);

        Vector2 mRoundsPlayedHighlightPosOffset = new Vector2(794, 59);
        Vector2 mRoundsPlayedHighlightPos = new Vector2(948, 148);

        /// <summary>
        /// Filter setting the current sort was made for; Update compares it with
        /// cPlayerScore.FriendFilterOn to detect a change.
        /// </summary>
        bool mFriendFilterOn;

        /// <summary>
        /// Row count from the latest sort, written by the sort thread and used by Update to clamp
        /// scrolling.
        /// </summary>
        int mQueryCount;

        public cPanel_Highscores1(Texture2D Background)
            : base(Background)
        {
            mGamerTagHighlight = cGameEngine.Content.Load<Texture2D>("Forms/HS/HighScore_GamerTagHighlight");
            mScoreOverallHighlight = cGameEngine.Content.Load<Texture2D>("Forms/HS/HighScore_OverallScoreHighlight");
            mRoundScoreHighlight = cGameEngine.Content.Load<Texture2D>("Forms/HS/HighScore_MaxRoundScoreHighlight");
            mRoundsPlayedHighlight = cGameEngine.Content.Load<Texture2D>("Forms/HS/HighScore_RoundsPlayedHighlight");
        }

        public override void Initialize()
        {
            base.Initialize();
            mStartIndex = 0;
            mSortOption = SORT_BY_OVERALLSCORE;
        }

        public override void Activate()
        {
            base.Activate();
            // Taking the filter value before sorting keeps Update from starting a second sort for
            // the same setting on the next frame.
            mFriendFilterOn = cPlayerScore.FriendFilterOn;
            Thread t = new Thread(SortThread);
            t.Start();
        }

        /// <summary>
        /// Runs on a worker thread. The lock on mSortSection keeps sorts started by quick D-pad
        /// presses from running at the same time, and mSortOption is read inside the lock, so each
        /// run uses the value current when it gets the lock.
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
                    case SORT_BY_OVERALLSCORE :
                        cPlayerScore.OrderPlayerAllByScoreOverall();
                        break;
                    case SORT_BY_ROUND_SCORE :
                        cPlayerScore.OrderPlayerAllByRoundScore();
                        break;
                    case SORT_BY_ROUNDS_PLAYED :
                        cPlayerScore.OrderPlayerAllByRoundsPlayed();
                        break;
                }

                // The count is read after the sort, so it reflects the new ordering and the
                // current filter.
                mQueryCount = cPlayerScore.GetQueryCount();
            }
        }

        public override void Update()
        {
            base.Update();
            float speedMultiplier = 1;
            // A trigger reading of 1 gives a multiplier of 11, and a reading of 0 leaves it at 1.
            speedMultiplier = 1 + cGameEngine.InputManager.LeftTrigger[(int)Global.PlayerIndexActive] * 10;
            // Subtracting makes a positive stick Y scroll toward rank 1; with full trigger and
            // full deflection the left stick moves 0.2 × 11 = 2.2 rows per frame and the right
            // stick 2 × 11 = 22.
            mStartIndex -= cGameEngine.InputManager.LeftThumbstickY[(int)Global.PlayerIndexActive] * 0.2f * speedMultiplier;
            mStartIndex -= cGameEngine.InputManager.RightThumbstickY[(int)Global.PlayerIndexActive] * 2f * speedMultiplier;

            if (mStartIndex < 0)
            {
                mStartIndex = 0;
            }

            if (cGameEngine.InputManager.ButtonJustPressedShoulderLeft[(int)Global.PlayerIndexActive])
            {
                mStartIndex = 0;
            }

            // Right shoulder is checked after left, so if both are pressed in the same frame this
            // jump to the end wins.
            if (cGameEngine.InputManager.ButtonJustPressedShoulderRight[(int)Global.PlayerIndexActive])
            {
                // Jumps past the end; the clamp below pulls this back to the last full page of 18.
                mStartIndex = mQueryCount;
            }

            if (cGameEngine.InputManager.DPadJustPressedRight[(int)Global.PlayerIndexActive])
            {
                cGameEngine.AudioManager.PlayQuick("curser_move");

                // Each press starts a new sort thread; the highlight moves at once, while the rows
                // keep their old order until that sort finishes.
                mSortOption++;

                if (mSortOption > SORT_BY_ROUNDS_PLAYED)
                {
                    mSortOption = SORT_BY_GAMERTAG;
                }

                Thread t = new Thread(SortThread);
                t.Start();
            }

            if (cGameEngine.InputManager.DPadJustPressedLeft[(int)Global.PlayerIndexActive])
            {
                cGameEngine.AudioManager.PlayQuick("curser_move");

                // Stepping back from gamer tag wraps to rounds played.
                mSortOption--;

                if (mSortOption < SORT_BY_GAMERTAG)
                {
                    mSortOption = SORT_BY_ROUNDS_PLAYED;
                }

                Thread t = new Thread(SortThread);
                t.Start();
            }

            // For example, with 25 rows the cap is 7. With 18 rows or fewer scrolling is turned
            // off.
            if (mStartIndex > mQueryCount - 18 && mQueryCount > 18)
            {
                mStartIndex = mQueryCount - 18;
            }
            else if(mStartIndex < 0 || mQueryCount <= 18)
            {
                mStartIndex = 0;
            }

            // Highlights are re-anchored to the panel's current position every frame, so they move
            // with the panel.
            mGamerTagHighlightPos = mGamerTagHighlightPosOffset + Position;
            mScoreOverallHighlightPos = mScoreOverallHighlightPosOffset + Position;
            mRoundScoreHighlightPos = mRoundScoreHighlightPosOffset + Position;
            mRoundsPlayedHighlightPos = mRoundsPlayedHighlightPosOffset + Position;

            // Re-sorts when the friend filter has been toggled elsewhere since the last sort.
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
            // Draw holds this lock object for the whole GetFirstPlayer/GetNextPlayer walk.
            cPlayerScore.GetCriticalSectionQueryObject(ref criticalSection);

            lock (criticalSection)
            {
                cPlayerScore cps = cPlayerScore.GetFirstPlayer((int)mStartIndex);

                int rank = (int)mStartIndex + 1;
                int count = 0;

                while (cps != null)
                {
                    cps.FormatScores();

                    // Rows are 24 pixels apart from y = 173, so the 18th row sits at 173 + 17 × 24
                    // = 581; y ignores Position.Y, and rank is right-justified at X + 80.
                    cGameEngine.DrawInt32(mFont, rank, new Vector2(this.Position.X + 80, 173 + count * 24), Color.White, cGameEngine.NUMBER_JUSTIFICATION.Right);

                    cGameEngine.SpriteBatch.DrawString(mFont, cps.GamerTagFormat, new Vector2(this.Position.X + 125, 173 + count * 24), Color.White);

                    // Numeric columns are right-aligned by subtracting the text width from the
                    // column edge, so a 60-pixel-wide score starts at X + 440 and ends at X + 500.
                    float position = 500 - cps.ScoreOverallWidth;
                    cGameEngine.SpriteBatch.DrawString(mFont, cps.ScoreOverallFormat,
                        new Vector2(this.Position.X + position, 173 + count * 24), Color.White);

                    position = 695 - cps.ScoreSingleRoundWidth;
                    cGameEngine.SpriteBatch.DrawString(mFont, cps.ScoreSingleRoundFormat,
                        new Vector2(this.Position.X + position, 173 + count * 24), Color.White);

                    position = 900 - cps.RoundsPlayedWidth;
                    cGameEngine.SpriteBatch.DrawString(mFont, cps.RoundsPlayedFormat,
                        new Vector2(this.Position.X + position, 173 + count * 24), Color.White);

                    ++rank;
                    ++count;

                    // Stops after 18 rows before fetching another player, the same page size the
                    // scroll clamp in Update uses.
                    if (count >= 18)
                    {
                        break;
                    }

                    cps = cPlayerScore.GetNextPlayer();
                }
            }

            // The highlight is drawn after the rows, so it sits on top of them.
            switch (mSortOption)
            {
                case SORT_BY_GAMERTAG:
                    cGameEngine.SpriteBatch.Draw(mGamerTagHighlight, mGamerTagHighlightPos, Color.White);
                    break;
                case SORT_BY_OVERALLSCORE:
                    cGameEngine.SpriteBatch.Draw(mScoreOverallHighlight, mScoreOverallHighlightPos, Color.White);
                    break;
                case SORT_BY_ROUND_SCORE:
                    cGameEngine.SpriteBatch.Draw(mRoundScoreHighlight, mRoundScoreHighlightPos, Color.White);
                    break;
                case SORT_BY_ROUNDS_PLAYED:
                    cGameEngine.SpriteBatch.Draw(mRoundsPlayedHighlight, mRoundsPlayedHighlightPos, Color.White);
                    break;
            }
        }
    }
}
