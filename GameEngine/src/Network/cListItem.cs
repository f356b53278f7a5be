using System;

namespace GameEngine.Network
{
    /// <summary>
    /// Base item in the network game type list, used for joining and creating network games
    /// </summary>
    internal class cListItem
    {
        public cNetwork mNetwork;
        private bool mSelected;
        public Boolean Selected
        {
            get
            { return mSelected; }
            set
            { mSelected = value; }
        }

        /// <summary>
        /// A base item ignores every button. Items that act on a press override this.
        /// </summary>
        public virtual void Execute(cNetwork.BUTTON_PRESSED BP)
        {
            return;
        }
    }
}
