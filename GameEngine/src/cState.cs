using Microsoft.Xna.Framework;

namespace GameEngine
{
    /// <summary>
    /// State ids that any state machine may use.
    /// </summary>
    public enum GENERIC_STATES
    {
        INITIAL
    }

    /// <summary>
    /// Basic state that is used for a state machine
    /// </summary>
    public class cState
    {
        /// <summary>
        /// One static counter serves every state in every machine. It starts at 0 and returns a new
        /// value on each call.
        /// </summary>
        public static int GetNextStateID()
        {
            return NextStateID++;
        }
        protected static int NextStateID = 0;

        protected cStateMachine mParentStateMachine;
        public int DrawOrder
        {
            get
            {
                return mDrawOrder;
            }
            set
            {
                mDrawOrder = value;
            }
        }
        protected int mDrawOrder = 0;
        protected int mStateId;
        /// <summary>
        /// Sends the id used to request the state in the machine.
        /// </summary>
        public int StateId
        {
            get
            {
                return mStateId;
            }
            set
            {
                mStateId = value;
            }
        }
        /// <summary>
        /// Called once per game cycle
        /// </summary>
        public virtual void Update()
        {
        }
        /// <summary>
        /// Called when entering a state
        /// </summary>
        public virtual void OnEnter()
        {
        }
        /// <summary>
        /// Called when exiting a state
        /// </summary>
        public virtual void OnExit()
        {
        }
        /// <summary>
        /// Called once per game cycle, use for 2D drawing
        /// </summary>
        public virtual void Draw2D()
        {
        }
            /// <summary>
        /// Called once per game cycle, use for 3D drawing
        /// </summary>
        public virtual void Draw3D()
        {
        }
        /// <summary>
        /// Called once per game cycle, use for Draw2D() drawing after Drawing in 3d
        /// </summary>
        public virtual void Draw2DAfter3D()
        {
        }

        /// <summary>
        /// Call to set the parent state machine of a state
        /// </summary>
        public void SetParentStateMachine(cStateMachine ParentStateMachine)
        {
            // This must be set before Update runs on states that change state themselves, such as
            // cStateTimeBased.
            mParentStateMachine = ParentStateMachine;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="StateID">ID to send to get a specific state</param>
        public cState(int StateID)
        {
            // The counter does not advance here, so a hand-picked ID can match one handed out
            // later by GetNextStateID.
            mStateId = StateID;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public cState()
        {
        }
    }
}
