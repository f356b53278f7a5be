/*
 * Keeps an ordered list of panels with one shown at rest. PanelNext and PanelPrevious start a
 * slide by placing the neighbouring panel off-screen and activating it. Each Update then moves
 * both panels 30 pixels until the incoming one reaches the resting X, where it snaps into place,
 * the old panel is deactivated and the index switches. A next index of -1 means no slide is
 * running, which blocks new slides and controls when the arrows appear. Panels must be added and
 * PanelInitialize called before Update or Draw.
 */
namespace ClutterWord
{
    #region Using Directives
    using System.Collections.Generic;
    using System.Linq;

    using GameEngine;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    #endregion
    internal class cPanelManager
    {
        public enum PANEL_STATES
        {
            StaticPanel,
            NextPanel,
            PreviousPanel
        } ;

        /// <summary>
        /// Pixels moved per Update during a slide. See Update for how many frames a slide takes.
        /// </summary>
        private const int PANEL_MOVE_SPEED = 30;

        private List<cPanel> mPanels = new List<cPanel>();

        private int mPanelIndex;

        /// <summary>
        /// Index of the panel sliding in, or -1 when no slide is running. PanelNext, PanelPrevious
        /// and the arrow drawing all check it.
        /// </summary>
        private int mNextPanelIndex = -1;

        private PANEL_STATES mPanelState;

        /// <summary>
        /// Resting position that every panel is given on add, and that a sliding panel snaps to
        /// when it arrives.
        /// </summary>
        private Vector2 mStaticPostion = new Vector2(155, 88);

        private cShrinkAndGrowTexture2D mArrowRight;

        private cShrinkAndGrowTexture2D mArrowLeft;

        private Texture2D mChangeSortingIcon;

        /// <summary>
        /// Manager-wide switch. The icon appears only when both this flag and the current panel's
        /// own flag are true.
        /// </summary>
        public bool ShowSortingIcon = false;



        public cPanelManager()
        {
            mArrowRight = new cShrinkAndGrowTexture2D(cGameEngine.Content.Load<Texture2D>(@"Menus/ArrowRight"), 3, 0);
            mArrowRight.X = 1108;
            mArrowRight.Y = 282;
            mArrowRight.Initialize();

            mArrowLeft = new cShrinkAndGrowTexture2D(cGameEngine.Content.Load<Texture2D>(@"Menus/ArrowLeft"), 3, 0);
            mArrowLeft.X = 18;
            mArrowLeft.Y = 282;
            mArrowLeft.Initialize();

            mChangeSortingIcon = cGameEngine.Content.Load<Texture2D>(@"Menus/ChangeSorting_Icon");
        }

        public PANEL_STATES PanelState
        {
            get { return mPanelState; }
        }

        public void PanelInitialize()
        {
            // Update and Draw index mPanels directly, so at least one panel must be added and this
            // method called before them.
            if (mPanels.Count() > 0)
            {
                mPanelIndex = 0;
                mPanelState = PANEL_STATES.StaticPanel;
                mNextPanelIndex = -1;

                foreach (cPanel Panel in mPanels)
                {
                    Panel.Initialize();
                }

                // Only the first panel is put at rest and activated. The others stay where they
                // are until a slide places them.
                mPanels[mPanelIndex].Position.X = mStaticPostion.X;
                mPanels[mPanelIndex].Activate();
            }
        }

        public void PanelAdd(cPanel Panel)
        {
            // Vector2 is a struct, so each panel gets its own copy of the resting position.
            Panel.Position = mStaticPostion;
            Panel.PanelManager = this;
            this.mPanels.Add(Panel);
        }

        public void PanelAdd(cPanel Panel, bool ShowSortingIcon)
        {
            Panel.Position = mStaticPostion;
            Panel.ShowSortingIcon = ShowSortingIcon;
            Panel.PanelManager = this;
            this.mPanels.Add(Panel);
        }


        public void PanelNext()
        {
            // Does nothing on the last panel or while a slide is already running.
            if ((mPanelIndex < mPanels.Count() - 1) && (mNextPanelIndex == -1))
            {
                mPanelState = PANEL_STATES.NextPanel;
                mNextPanelIndex = mPanelIndex + 1;
                // The incoming panel starts to the right at 1280 and is activated before it starts
                // moving.
                mPanels[mNextPanelIndex].Position.X = 1280;

                mPanels[mNextPanelIndex].Activate();
                cGameEngine.AudioManager.PlayQuick("Swhoosh");
            }
        }

        public void PanelPrevious()
        {
            if ((mPanelIndex > 0) && (mNextPanelIndex == -1))
            {
                mPanelState = PANEL_STATES.PreviousPanel;
                mNextPanelIndex = mPanelIndex - 1;
                // For a slide in the other direction, the incoming panel starts to the left at
                // -970.
                mPanels[mNextPanelIndex].Position.X = -970;

                mPanels[mNextPanelIndex].Activate();
                cGameEngine.AudioManager.PlayQuick("Swhoosh");
            }
        }

        public void Update()
        {
            if (mPanelState == PANEL_STATES.NextPanel)
            {
                mPanels[mPanelIndex].Position.X -= PANEL_MOVE_SPEED;
                mPanels[mNextPanelIndex].Position.X -= PANEL_MOVE_SPEED;
                // Starting from 1280 at 30 per call, the incoming panel reaches 140 on the 38th
                // Update and snaps back to 155. Only then is the old panel deactivated and the
                // index swapped.
                if (mPanels[mNextPanelIndex].Position.X < mStaticPostion.X)
                {
                    mPanels[mNextPanelIndex].Position.X = mStaticPostion.X;
                    mPanels[mPanelIndex].Deactivate();
                    mPanelIndex = mNextPanelIndex;
                    mNextPanelIndex = -1;
                    mPanelState = PANEL_STATES.StaticPanel;
                }
            }

            if (mPanelState == PANEL_STATES.PreviousPanel)
            {
                mPanels[mPanelIndex].Position.X += PANEL_MOVE_SPEED;
                mPanels[mNextPanelIndex].Position.X += PANEL_MOVE_SPEED;
                // Starting from -970, the incoming panel reaches 170 on the 38th Update and snaps
                // back to 155.
                if (mPanels[mNextPanelIndex].Position.X > mStaticPostion.X)
                {
                    mPanels[mNextPanelIndex].Position.X = mStaticPostion.X;
                    mPanels[mPanelIndex].Deactivate();
                    mPanelIndex = mNextPanelIndex;
                    mNextPanelIndex = -1;
                    mPanelState = PANEL_STATES.StaticPanel;
                }
            }

            mArrowRight.Update();
            mArrowLeft.Update();
            // During a slide both panels are updated, so the incoming one keeps animating while it
            // moves.
            mPanels[mPanelIndex].Update();

            if (mNextPanelIndex > -1)
            {
                mPanels[mNextPanelIndex].Update();
            }
        }

        public void Draw()
        {
            cPanel Panel = mPanels[mPanelIndex];

            Panel.Draw();

            if (mNextPanelIndex > -1)
            {
                // We Are in a Swap so draw the selected panel.
                Panel = mPanels[mNextPanelIndex];

                Panel.Draw();
            }


            // Arrows show only where a neighbouring panel exists and no slide is running.
            if ((mPanelIndex < mPanels.Count() - 1) && (mNextPanelIndex == -1))
            {
                mArrowRight.Draw();
            }

            if ((mPanelIndex > 0) && (mNextPanelIndex == -1))
            {
                mArrowLeft.Draw();
            }

            // During a swap, Panel refers to the incoming panel. The icon is drawn only in the
            // static state, when Panel is the current one.
            if (mPanelState == PANEL_STATES.StaticPanel && ShowSortingIcon == true)
            {
                if (Panel.ShowSortingIcon == true)
                    cGameEngine.SpriteBatch.Draw(mChangeSortingIcon, new Vector2(100, 60), Color.White);
            }
        }
    }
}
