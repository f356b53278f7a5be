/*
 * Tracks one player's score. IncrementScore, called repeatedly, moves pending points from
 * ScoreToAdd into Score, at most 3 per call, and plays a sound on every third call that moves
 * points.
 */
using GameEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ClutterWord
{
    class cPlayer
    {
        public enum PLAYER_STATUS
        {
            None,
            Active
        }

        public enum PLAYER_LOCATION
        {
            Local, 
            Remote
        }


        /// <summary>
        /// Scoring calls left until the next "Tink"; starting at 0 makes the first scoring call
        /// play it.
        /// </summary>
        int mPlayDelay = 0;

        public int Score { get; set; }
        public int ScoreToAdd { get; set; }
        public int PlayerIndex { get; set; }
        public int SessionGamerIndex { get; set; }

        cStateMachine mSM = new cStateMachine();

        public PLAYER_STATUS PlayerStatus { get; set; }

        PLAYER_LOCATION PlayerLocation { get; set; }

        public void Update()
        {
        }

        public cPlayer()
        {
            PlayerStatus = PLAYER_STATUS.None;
          
            Reset();
        }

        /// <summary>
        /// Clears Score only; ScoreToAdd and PlayerStatus keep their values.
        /// </summary>
        public void Reset()
        {
            Score = 0;
        }

        /// <summary>
        /// Returns true when points moved. With ScoreToAdd 7, calls add 3, 3 and 1 and then return
        /// false; mPlayDelay goes -1 (sound plays, reset to 3), 2, 1, so the next sound comes on
        /// the fourth scoring call.
        /// </summary>
        public bool IncrementScore()
        {
            bool ScoreChanged = false;

            if (ScoreToAdd >= 3)
            {
                ScoreToAdd -= 3;
                Score += 3;
                ScoreChanged = true;

                mPlayDelay--;
                if (mPlayDelay <= 0)
                {
                    cGameEngine.AudioManager.PlayMultiple("Tink");
                    mPlayDelay = 3;
                }
            }
            else if (ScoreToAdd > 0)
            {
                Score += ScoreToAdd;
                ScoreToAdd = 0;
                ScoreChanged = true;

                mPlayDelay--;
                if (mPlayDelay <= 0)
                {
                    cGameEngine.AudioManager.PlayMultiple("Tink");
                    mPlayDelay = 3;
                }
            }

            return ScoreChanged;
        }

    }
}
