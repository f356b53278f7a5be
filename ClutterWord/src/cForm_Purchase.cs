/*
 * Purchase popup with Cancel and Purchase buttons, bound to the gamepad B and X buttons of the
 * active player. Purchase opens the Marketplace only for a signed-in gamer who is allowed to buy
 * content, and otherwise shows a message box. Each Update checks trial mode and closes the popup
 * through its parent once the game is no longer a trial.
 */
namespace ClutterWord
{
    #region Using Directives

    using GameEngine;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    #endregion

    internal class cForm_Purchase : cPopUp
    {
        public cForm_Purchase(string BackgroundName) : base(BackgroundName)
        {
        }

        public cForm_Purchase(string BackgroundName, string FormName) : base(BackgroundName, FormName)
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            // The controller passed here is the value of Global.PlayerIndexActive when the popup
            // is initialized.
            cButton_FlashWhenPressed b = new cButton_FlashWhenPressed(600, 620,  cGameEngine.Content.Load<Texture2D>(@"Menus/Cancel_Idle"), cGameEngine.Content.Load<Texture2D>(@"Menus/Cancel_Active"), cButton_FlashWhenPressed.GAMEPAD_BUTTON.B, Global.PlayerIndexActive);
            b.ButtonProc = Button_Cancel;
            ButtonAdd(b);

            b = new cButton_FlashWhenPressed(200, 620,  cGameEngine.Content.Load<Texture2D>(@"Menus/PurchaseGame_Idle"), cGameEngine.Content.Load<Texture2D>(@"Menus/PurchaseGame_Active"), cButton_FlashWhenPressed.GAMEPAD_BUTTON.X, Global.PlayerIndexActive);
            b.ButtonProc = Button_Purchase_Game;
            ButtonAdd(b);
        }

        void Button_Cancel()
        {
            mParentForm.PopUpRemove();
        }

        void Button_Purchase_Game()
        {
            // Both a signed-in gamer and the AllowPurchaseContent privilege are required. Any
            // exception from showing the Marketplace is ignored.
            if (Global.SIG != null && Global.SIG.Privileges.AllowPurchaseContent)
            {
                try
                {
                    Guide.ShowMarketplace(cGameEngine.InputManager.MenuPlayerIndexThatPressedButton);
                }
                catch
                {
                }
            }
            else
            {
                cGameEngine.MessageBoxOk("Not Allowed to purchase", "You are not signed in or do not have privledges to purchase content.  Please sign in with an account that can purchase content.", MessageBoxIcon.Alert);
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Closing as soon as trial mode ends covers a purchase completed in the Marketplace
            // while this popup is open.
            if (!Guide.IsTrialMode)
            {
                mParentForm.PopUpRemove();
            }
        }
    }
}
