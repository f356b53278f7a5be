/*
 * Holds one player's score, indices, status and location, and IncrementScore moves pending
 * ScoreToAdd points into Score in steps of at most three per call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace GameEngine
{
    public class cPlayer
    {
        public enum PLAYER_STATUS
        {
            None,
            Active
        };
        public enum PLAYER_LOCATION
        {
            Local,
            Remote
        };

        int mPlayDelay = 0;
        cStateMachine mSM = new cStateMachine();
        public int Score { get; set; }
        public int ScoreToAdd { get; set; } //player adds score in increments - dynamic display sets value, player update logic increments as string sound
        public int PlayerIndex { get; set; } //1,2,3,4,5,6 (xbox guide id)
        public int SessionGamerIndex { get; set; }
        public PLAYER_STATUS PlayerStatus { get; set; }
        public PLAYER_LOCATION PlayerLocation { get; set; }
        public Microsoft.Xna.Framework.PlayerIndex PlayerControllerIndex { get; set; }
        public string ScoreIncrementSoundName { get; set; }

        /// <summary>
        /// New players start with status None and a zero score; Reset clears only Score, not
        /// ScoreToAdd.
        /// </summary>
        public cPlayer()
        {
            PlayerStatus = cPlayer.PLAYER_STATUS.None;
            Reset();
        }

        public void Reset()
        {
            Score = 0;
        }

        /// <summary>
        /// Returns true whenever points moved. Example: ScoreToAdd 7 gives steps of 3, 3 and 1 over
        /// three calls, Score grows by 7, and a fourth call returns false.
        /// </summary>
        public bool IncrementScore()
        {
            bool PlaySound = false;
            int SoundDelayToStart = 3;
            if (ScoreToAdd >= 3)
            {
                ScoreToAdd -= 3;
                Score += 3;
                mPlayDelay--;
                if (mPlayDelay <= 0)
                {
                    mPlayDelay = SoundDelayToStart;
                }
                PlaySound = true;
            }
            else if (ScoreToAdd > 0)
            {
                Score += ScoreToAdd;
                ScoreToAdd = 0;
                mPlayDelay--;
                if (mPlayDelay <= 0)
                {
                    mPlayDelay = SoundDelayToStart;
                }
                PlaySound = true;
            }

            return PlaySound;
        }

        public void Update()
        {
        }

        /// <summary>
        /// Controller index as a number; PlayerIndex.One gives 0.
        /// </summary>
        public int PlayerControllerIndexAsInt
        {
            get
            {
                return (int)PlayerControllerIndex;
            }
        }
    }

}
