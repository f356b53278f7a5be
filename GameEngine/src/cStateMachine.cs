/*
 * Keeps a registry of states and a list of active ones, and runs Update and the three draw passes
 * over the active states. States enter through ActiveStatesAdd or SetStateById, which call
 * OnEnter, and leave through ActiveStatesClear, which calls OnExit. Update runs in activation
 * order, while drawing follows StateDrawOrder, a copy sorted by DrawOrder that is rebuilt whenever
 * the active list changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameEngine
{
    public class cStateMachine
    {

        List<cState> mCurrentStates = new List<cState>();
        List<cState> mStates = new List<cState>();
        List<cState> StateDrawOrder = null;

        /// <summary>
        /// The first state added while none is active becomes active at once; later ones are only
        /// registered. Duplicate ids are not checked here, and FindState returns the earlier one.
        /// </summary>
        public void Add(cState State)
        {
            if (mCurrentStates.Count == 0)
            {
                ActiveStatesAdd(State);
            }
            State.SetParentStateMachine(this);
            mStates.Add(State);
        }
        /// <summary>
        /// A state whose StateId is already active is ignored, so OnEnter runs once per activation.
        /// OrderBy keeps activation order among states with equal DrawOrder.
        /// </summary>
        public void ActiveStatesAdd(cState State)
        {
            if (!StateAlreadyActive(State))
            {
                State.OnEnter();
                mCurrentStates.Add(State);
                StateDrawOrder = mCurrentStates.OrderBy(S => S.DrawOrder).ToList();
            }
        }
        /// <summary>
        /// Unknown ids are ignored.
        /// </summary>
        public void ActiveStatesAdd(int StateId)
        {
            cState s = FindState(StateId);
            if (s != null)
            {
                ActiveStatesAdd(s);
            }
        }

        /// <summary>
        /// StateDrawOrder becomes an empty list, not null.
        /// </summary>
        public void ActiveStatesClear()
        {
            foreach (cState State in mCurrentStates)
            {
                State.OnExit();
            }
            mCurrentStates.Clear();
            StateDrawOrder = mCurrentStates.OrderBy(S => S.DrawOrder).ToList();
        }

        private bool StateAlreadyActive(cState State)
        {
            bool IsActive = false;
            foreach (cState s in mCurrentStates)
            {
                if (s.StateId == State.StateId)
                {
                    IsActive = true;
                    break;
                }
            }
            return IsActive;
        }


        /// <summary>
        /// Runs the active states in activation order; the count is read on each pass, so a state
        /// appended during the loop is updated in the same call.
        /// </summary>
        public virtual void Update()
        {
            for (int i = 0; i < mCurrentStates.Count; i++)
            {
                cState temp = mCurrentStates[i];
                temp.Update();
            }
        }


        public virtual void Draw2D()
        {
            if (StateDrawOrder != null)
            {
                for (int i = 0; i < StateDrawOrder.Count; i++)
                {
                    cState s = StateDrawOrder[i];
                    s.Draw2D();
                }
            }
        }
        public virtual void Draw3D()
        {
            if (StateDrawOrder != null)
            {
                foreach (cState s in StateDrawOrder)
                {
                    s.Draw3D();
                }
            }
        }

        public void Draw2DAfter3D()
        {
            if (StateDrawOrder != null)
            {
                foreach (cState s in StateDrawOrder)
                {
                    s.Draw2DAfter3D();
                }
            }
        }

        public void SetStateById(int StateId)
        {
            //First find the state to set active
            cState s = FindState(StateId);

            // An unknown id leaves the active states untouched.
            if (s != null)
            {
                //Second clear all active states
                ActiveStatesClear();

                //Third set the current active state
                ActiveStatesAdd(s);
            }
        }

        public cState FindState(int StateID)
        {
            cState ret = null;
            cState temp = null;

            for (int i = 0; i < mStates.Count(); i++)
            {
                temp = mStates[i];
                if (temp.StateId == StateID)
                {
                    ret = temp;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// The earliest activated state that is still active, or null when none is.
        /// </summary>
        public cState CurrentState()
        {
            cState ret = null;

            if (mCurrentStates.Count > 0)
            {
                ret = mCurrentStates[0];
            }

            return ret;
        }
    }
}
