using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace GameEngine
{
    /// <summary>
    /// Base class to manage transition objects
    /// </summary>
    public class cTransition
    {
        /// <summary>
        /// Used to start a transition on a specific direction
        /// </summary>
        public enum TRANSITION_DIRECTION
        {
            /// <summary>
            /// Transition out of the current form
            /// </summary>
            tdTransitionOut = 1,

            /// <summary>
            /// Transition into the new form
            /// </summary>
            tdTransitionIn = 2

        }
        
        /// <summary>
        /// Stays false until a subclass sets it. Initilize resets it, so one instance can be run
        /// again.
        /// </summary>
        private bool mDone ;
        /// <summary>
        /// Has the transition completed
        /// </summary>
        public Boolean Done
        {
            get
            { return mDone; }
            set
            { mDone = value; }
        }

        private TRANSITION_DIRECTION mDirection;
        /// <summary>
        /// Which direction is the transition using
        /// </summary>
        protected TRANSITION_DIRECTION Direction
        {
            get
            { return mDirection; }
            set
            { mDirection = value; }
        }

        private cForm mTransitionToForm;
        /// <summary>
        /// Form this transition will move to
        /// </summary>
        public cForm TransitionToForm
        {
            get
            { return mTransitionToForm; }
            set
            { mTransitionToForm = value; }
        }

        private cForm mTransitionFromForm;
        /// <summary>
        /// Form this transition moved from
        /// </summary>
        public cForm TransitionFromForm
        {
            get
            { return mTransitionFromForm; }
            set
            { mTransitionFromForm = value; }
        }

        /// <summary>
        /// Initilize transition for actions
        /// </summary>
        public virtual void Initilize()
        {
            // Every run starts by moving out. Subclasses that override this must call the base, or
            // Direction and Done keep stale values.
            Direction = TRANSITION_DIRECTION.tdTransitionOut;

            Done = false;
        }

        /// <summary>
        /// Used in developing custom transitions, not called by form manager
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
           


        }

        /// <summary>
        /// Used in developing custom transitions, not called by form manager
        /// </summary>
        public virtual void Draw(GameTime gameTime)
        {
            
        }

    }
}
