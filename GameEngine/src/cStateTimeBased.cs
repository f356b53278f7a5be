using System;
using Microsoft.Xna.Framework;

namespace GameEngine
{
    /// <summary>
    /// Base state for a state based game state machines
    /// </summary>
    public class cStateTimeBased: cState
    {

        /// <summary>
        /// The deadline is taken from unpaused game time when the state is entered. Paused time
        /// does not count, and each re-entry restarts the clock.
        /// </summary>
        private TimeSpan mTimeToChangeState;
        private TimeSpan mTimeToStayInStateInit;
        private int mStateToChangeTo;
        private TimeSpan mStateEnterTime;
        /// <summary>
        /// Sets the amount of time this state should be active
        /// </summary>
        public TimeSpan TimeToStayInState
        {
            // Takes effect only at the next OnEnter.
            set
            {
                mTimeToStayInStateInit = value;
            }
        }
        /// <summary>
        /// Sets the ID of the state to change to when this state times out
        /// </summary>
        public int StateToChangeTo
        {
            set
            {
                mStateToChangeTo = value;
            }
        }
        /// <summary>
        /// Constructor with no values set
        /// </summary>
        public cStateTimeBased() 
        {
        }
        /// <summary>
        /// Constructor with all required variable set
        /// </summary>
        /// <param name="TimeToStayInState">Amount of time to stay in this state</param>
        /// <param name="StateToChangeTo">StateId to change to upon time out</param>
        public cStateTimeBased(TimeSpan TimeToStayInState, int StateToChangeTo)
            
        {
            mTimeToStayInStateInit = TimeToStayInState;
            mStateToChangeTo = StateToChangeTo;
        }

        /// <summary>
        /// Called on entry to state
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            mStateEnterTime = cGameEngine.CurrentGameTimeUnPaused;
            mTimeToChangeState = cGameEngine.CurrentGameTimeUnPaused + mTimeToStayInStateInit;
        }

        /// <summary>
        /// Called once per game cycle
        /// </summary>
        public override void Update()
        {
            base.Update();
            // Example: entering at 10 s with a 3 s stay switches at 13 s. A zero stay switches on
            // the first Update.
            if (cGameEngine.CurrentGameTimeUnPaused >= mTimeToChangeState)
            {
                mParentStateMachine.SetStateById(mStateToChangeTo);
            }
        }
    }
}
