using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace GameEngine
{
    /// <summary>
    /// Holds the game's forms and switches between them. A switch asked for with
    /// TransitionToNewForm happens in a later Update, either at once or in the middle of a
    /// transition; each switch deactivates the old form and activates the new one once.
    /// </summary>
    public class cFormManager
    {
        public enum FORM_TRANSITIONS
        {
            NONE,
            TRANSITION_NONE,
            Instant,
            SlideLeft,
            FadeInAndOut,
            FORM_TRANSITION_PUSHED
        }

        List<cForm> mForms = new List<cForm>();
        cForm mCurrentForm = new cForm("", "");
        bool mActivateFirstForm = false;
        cTransition mTransition = null;

        public cForm CurrentForm { get { return mCurrentForm; } }
        public cForm TransitioningToForm { get; private set; }
        public bool TransitionInProgress { get { return TransitioningToForm != null; } }

        /// <summary>
        /// The first form added becomes the current form and is activated by the first Update.
        /// </summary>
        public void FormAdd(cForm Form)
        {
            mForms.Add(Form);
            if (mForms.Count == 1)
            {
                mCurrentForm = Form;
                mActivateFirstForm = true;
            }
        }

        public cForm FindFormByName(string Name)
        {
            return mForms.Find(F => F.Name == Name);
        }

        public void TransitionToNewForm(string FormName)
        {
            TransitionToNewForm(FormName, FORM_TRANSITIONS.FadeInAndOut);
        }

        /// <summary>
        /// Ignored while another switch is pending, for the current form, or for an unknown name.
        /// </summary>
        public void TransitionToNewForm(string FormName, FORM_TRANSITIONS Transition)
        {
            cForm Form = FindFormByName(FormName);
            if (TransitionInProgress || Form == null || Form == mCurrentForm)
                return;

            TransitioningToForm = Form;
            if (Transition == FORM_TRANSITIONS.FadeInAndOut)
            {
                mTransition = new cTransition_FadeOutReallyFast();
                mTransition.TransitionFromForm = mCurrentForm;
                mTransition.TransitionToForm = Form;
                mTransition.Initilize();
            }
        }

        /// <summary>
        /// The old form is deactivated while it is still current, then the new one is activated.
        /// </summary>
        public void SetCurrentForm(cForm Form)
        {
            if (mCurrentForm != null)
                mCurrentForm.Deactivate();
            mCurrentForm = Form;
            mCurrentForm.Activate();
        }

        public void Update(GameTime gameTime)
        {
            if (mActivateFirstForm)
            {
                mActivateFirstForm = false;
                mCurrentForm.Activate();
            }

            if (mTransition != null)
            {
                mTransition.Update(gameTime);
                if (mTransition.Done)
                {
                    mTransition = null;
                    TransitioningToForm = null;
                }
            }
            else if (TransitioningToForm != null)
            {
                SetCurrentForm(TransitioningToForm);
                TransitioningToForm = null;
            }

            mCurrentForm.Update(gameTime);
        }

        public void Draw(GameTime gameTime)
        {
            mCurrentForm.Draw(gameTime);
        }

        public void Draw3D()
        {
            mCurrentForm.Draw3D();
        }

        public void Draw2DAfter3D()
        {
            mCurrentForm.Draw2DAfter3D();
        }

        public void DrawTransitions(GameTime gameTime)
        {
            if (mTransition != null)
                mTransition.Draw(gameTime);
        }
    }
}
