/*
 * Slides in a new form. The target form is activated at X -1280, and each Update moves both forms
 * right by 20 pixels with the same X. After 64 updates X reaches 0 and the target becomes the
 * current form.
 */
namespace ClutterWord
{
    #region Using Directives
    using GameEngine;

    using Microsoft.Xna.Framework;
    #endregion

    internal class cTransition_SlideRight : cTransition
    {
        int mPositionX;

        public override void Initilize()
        {
            base.Initilize();

            mPositionX = -1280;
            this.TransitionToForm.Activate();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            mPositionX += 20;
            this.TransitionToForm.PositionX = mPositionX;
            this.TransitionFromForm.PositionX = mPositionX;

            if (this.TransitionToForm.PositionX == 0)
                cGameEngine.FormManager.SetCurrentForm(TransitionToForm);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            // Only the target form is drawn while X is at or below 0. The old form is drawn only
            // once X has passed 0.
            if (mPositionX <= 0)
            {
                this.TransitionToForm.Draw(gameTime);
            }
            else
            {
                this.TransitionFromForm.Draw(gameTime);
            }
        }
    }
}
