/*
 * Shows a round-review table of up to 18 players taken from cPlayerScore, and lets the active
 * player cycle the sort column with D-pad left and right. Sorting runs on a new thread that is
 * started in Activate and on each D-pad press, and each thread takes the mSortSection lock before
 * it reorders. Draw holds cPlayerScore's query lock while it walks the player list, drawing a
 * rank, a ready check mark and five columns per row. It then draws a highlight over the header of
 * the current sort column. Update recomputes the highlight positions from the panel Position every
 * frame, so the highlights follow the panel when it moves.
 */
using Microsoft.Xna.Framework.Graphics;
using GameEngine;
using GameEngine.Network;
using Microsoft.Xna.Framework;

namespace ClutterWord
{
    class cPanel_Review1 : cPanel
    {
        /// <summary>
        /// The sort options are consecutive values from 0 to 4, and the wraparound in Update
        /// depends on GAMERTAG being the lowest and OVERALLSCORE the highest.
        /// </summary>
        private const int SORT_BY_GAMERTAG = 0;
        private const int SORT_BY_WORDS_FOUND = 1;
        private const int SORT_BY_LONGEST_WORD = 2;
        private const int SORT_BY_ROUND_SCORE = 3;
        private const int SORT_BY_OVERALLSCORE = 4;

        private Texture2D mGamerTagHighlight;
        /// <summary>
        /// Each Offset is relative to the panel's Position. The matching Pos starting value is
        /// overwritten on the first Update, so only the Offset matters; for example, with Position
        /// (100, 50) the gamertag highlight lands at (184, 109).
        /// </summary>
        Vector2 mGamerTagHighlightPosOffset = new Vector2(84, 59);
        Vector2 mGamerTagHighlightPos = new Vector2(245, 148);
        private Texture2D mWordsFoundHighlight;
        Vector2 mWordsFoundHighlightPosOffset = new Vector2(332, 59);
        Vector2 mWordsFoundHighlightPos = new Vector2(948, 148);
        private Texture2D mLongestWordHighlight;
        Vector2 mLongestWordHighlightPosOffset = new Vector2(476, 59);
        Vector2 mLongestWordHighlightPos = new Vector2(948, 148);
        private Texture2D mRoundScoreHighlight;
        Vector2 mRoundScoreHighlightPosOffset = new Vector2(629, 59);
        Vector2 mRoundScoreHighlightPos = new Vector2(722, 148);
        private Texture2D mScoreOverallHighlight;
        Vector2 mScoreOverallHighlightPosOffset = new Vector2(778, 59);
        Vector2 mScoreOverallHighlightPos = new Vector2(485, 148);

        private Texture2D mReadyCheckMark;
        /// <summary>
        /// Round score is the default sort, and Initialize restores it each time it runs.
        /// </summary>
        private int mSortOption = SORT_BY_ROUND_SCORE;
        public cPanel_Review1(Texture2D Background)
            : base(Background)
        {
            mReadyCheckMark = cGameEngine.Content.Load<Texture2D>("List_Green_Checkmark");
            mGamerTagHighlight = cGameEngine.Content.Load<Texture2D>("Forms/HS/HighScore_GamerTagHighlight");
            mWordsFoundHighlight = cGameEngine.Content.Load<Texture2D>("Forms/RoundReview/RoundReview_WordsFound_HL");
            mLongestWordHighlight = cGameEngine.Content.Load<Texture2D>("Forms/RoundReview/RoundReview_LongestWord_HL");
            mRoundScoreHighlight = cGameEngine.Content.Load<Texture2D>("Forms/RoundReview/RoundReview_RoundScore_HL");
            mScoreOverallHighlight = cGameEngine.Content.Load<Texture2D>("Forms/RoundReview/RoundReview_OverallScore_HL");
        }
        public override void Initialize()
        {
            base.Initialize();
            mSortOption = SORT_BY_ROUND_SCORE;            
        }
        public override void Activate()
        {
            base.Activate();
            // Starts sorting for the current option when the panel is shown. The thread is not
            // joined, so Draw does not wait for the sort to finish.
            System.Threading.Thread t = new System.Threading.Thread(SortThread);
            t.Start();            
        }
        void SortThread()
        {
            // The lock serializes sort threads from rapid D-pad presses. mSortOption is read
            // inside the lock, so a thread that waited uses the newest option.
            lock (mSortSection)
            {
                // A value outside 0 to 4 matches no case and leaves the order unchanged.
                switch (mSortOption)
                {
                    case SORT_BY_GAMERTAG:
                        cPlayerScore.OrderPlayerInGameByGamerTag();
                        break;
                    case SORT_BY_WORDS_FOUND:
                        cPlayerScore.OrderPlayerInGameByWordsFound();
                        break;
                    case SORT_BY_LONGEST_WORD:
                        cPlayerScore.OrderPlayerInGameByRoundWordLongest();
                        break;
                    case SORT_BY_ROUND_SCORE:
                        cPlayerScore.OrderPlayerInGameByScoreThisRound();
                        break;
                    case SORT_BY_OVERALLSCORE:
                        cPlayerScore.OrderPlayerInGameByOverallScore();
                        break;
                }
            }
        }
        public override void Update()
        {
            base.Update();

            mGamerTagHighlightPos = mGamerTagHighlightPosOffset + Position;
            mWordsFoundHighlightPos = mWordsFoundHighlightPosOffset + Position;
            mLongestWordHighlightPos = mLongestWordHighlightPosOffset + Position;
            mRoundScoreHighlightPos = mRoundScoreHighlightPosOffset + Position;
            mScoreOverallHighlightPos = mScoreOverallHighlightPosOffset + Position;

            // Right steps forward through the options and wraps 4 back to 0. For example, from
            // round score (3), two presses give overall score (4) and then gamertag (0).
            if (cGameEngine.InputManager.DPadJustPressedRight[(int)Global.PlayerIndexActive])
            {
                cGameEngine.AudioManager.PlayQuick("curser_move");
                mSortOption++;
                if (mSortOption > SORT_BY_OVERALLSCORE)
                {
                    mSortOption = SORT_BY_GAMERTAG;
                }
                // A separate sort thread is started for each press, and the lock in SortThread
                // queues them.
                System.Threading.Thread t = new System.Threading.Thread(SortThread);
                t.Start();
            }
            if (cGameEngine.InputManager.DPadJustPressedLeft[(int)Global.PlayerIndexActive])
            {
                cGameEngine.AudioManager.PlayQuick("curser_move");
                // Left steps backward and wraps 0 back to 4.
                mSortOption--;
                if (mSortOption < SORT_BY_GAMERTAG)
                {
                    mSortOption = SORT_BY_OVERALLSCORE;
                }
                System.Threading.Thread t = new System.Threading.Thread(SortThread);
                t.Start();
            }
        }
        public override void Draw()
        {
            base.Draw();

            cPlayerScore player;
            int pos = 0;
            object queryObject=null;

            // The lock is held across the whole walk, because GetFirstPlayer and GetNextPlayer
            // take no position argument and keep their place inside cPlayerScore.
            cPlayerScore.GetCriticalSectionQueryObject(ref queryObject);
            lock (queryObject)
            {
                player = cPlayerScore.GetFirstPlayer();
                pos = 0;
                while (player != null)
                {
                    // Prepares the *Format strings and *Width values that the column draws below
                    // use.
                    player.FormatScores();

                    // Rows start at Y+85 and are spaced 24 px apart. For example, pos 2 draws rank
                    // 3 at Y+133, centered on X+45.
                    cGameEngine.DrawInt32(mFont, pos + 1, new Vector2(Position.X + 45, Position.Y + 85 + pos * 24), Color.White, cGameEngine.NUMBER_JUSTIFICATION.Center);

                    if (player.PlayerReadyForNextRound)
                    {
                        cGameEngine.SpriteBatch.Draw(mReadyCheckMark, new Vector2(Position.X + 55, Position.Y + 89 + pos * 24), Color.White);
                    }

                    cGameEngine.SpriteBatch.DrawString(mFont, player.GamerTagFormat, new Vector2(Position.X + 125, Position.Y + 85 + pos * 24), Color.White);
                    // The numeric columns are right-aligned: subtracting the text width makes the
                    // text end at X+431. A 30 px wide value therefore starts at X+401.
                    cGameEngine.SpriteBatch.DrawString(mFont, player.RoundValidWordsFormat, new Vector2(Position.X + 431 -player.RoundValidWordsWidth, Position.Y + 85 + pos * 24), Color.White);
                    cGameEngine.SpriteBatch.DrawString(mFont, player.RoundLongestWordFormat, new Vector2(Position.X + 485, Position.Y + 85 + pos * 24), Color.White);
                    cGameEngine.SpriteBatch.DrawString(mFont, player.ScoreThisRoundFormat, new Vector2(Position.X + 725 - player.ScoreThisRoundWidth, Position.Y + 85 + pos * 24), Color.White);
                    cGameEngine.SpriteBatch.DrawString(mFont, player.ScoreOverallFormat, new Vector2(Position.X + 920 - player.ScoreOverallWidth, Position.Y + 85 + pos * 24), Color.White);
                    pos++;
                    // At most 18 rows are drawn. The check comes before GetNextPlayer, so the 19th
                    // player is never fetched.
                    if (pos >= 18)
                        break;

                    player = cPlayerScore.GetNextPlayer();
                }
            }


            // The highlight is drawn after the rows, so it sits on top of them.
            switch (mSortOption)
            {
                case SORT_BY_GAMERTAG:
                    cGameEngine.SpriteBatch.Draw(mGamerTagHighlight, mGamerTagHighlightPos, Color.White);
                    break;
                case SORT_BY_WORDS_FOUND:
                    cGameEngine.SpriteBatch.Draw(mWordsFoundHighlight, mWordsFoundHighlightPos, Color.White);
                    break;
                case SORT_BY_LONGEST_WORD:
                    cGameEngine.SpriteBatch.Draw(mLongestWordHighlight, mLongestWordHighlightPos, Color.White);
                    break;
                case SORT_BY_ROUND_SCORE:
                    cGameEngine.SpriteBatch.Draw(mRoundScoreHighlight, mRoundScoreHighlightPos, Color.White);
                    break;
                case SORT_BY_OVERALLSCORE:
                    cGameEngine.SpriteBatch.Draw(mScoreOverallHighlight, mScoreOverallHighlightPos, Color.White);
                    break;
            }
        }
    }
}
