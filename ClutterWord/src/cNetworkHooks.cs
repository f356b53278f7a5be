using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using GameEngine;
using GameEngine.Network;

namespace ClutterWord
{
    /// <summary>
    /// Session event hooks for sessions this console hosts or joins from the menu.
    /// </summary>
    class cNetworkHooks : iNetworkHooks
    {
        public void GameEndedHandler(object sender, GameEndedEventArgs e, int SessionProperties)
        {
            cPlayerScore.PlayersRemoveAllFromGame();
        }

        public void GameStartedHandler(object sender, GameStartedEventArgs e, int SessionProperties)
        {
            Global.GameSessionProperties = SessionProperties;

            // Only the normal game type starts a round here; any other session type just records
            // its properties.
            if (SessionProperties == Global.GAME_TYPE_NORMAL_GAME)
            {
                //Host starts the game, everyone else asks for the board
                if (Global.Network.IsHost == true)
                {
                    Global.StartGame("", TimeSpan.Zero);
                }
                else
                {
                    cPacketSender.SendRequestGameBoard();
                }
            }
        }

        public void GamerJoinedEventHandler(object sender, GamerJoinedEventArgs e, int SessionProperties)
        {
            //We need to send a package with our game version to everyone as they join so we can determine if we are using the same
            //version
            cPacketSender.SendGameVersion();

            //We need to create a new entry in the highscore list for this new player that just joined
            cPlayerScore.PlayerAddToCurrentGame(e.Gamer.Gamertag, e.Gamer);

            //Update the newly joined player with a copy of our highscore file so we can verify things are in sync and don't get lost
            cPlayerScore PScore = cPlayerScore.GetSignedInPlayerScore();
            // A null score means no signed-in player, so nothing is sent to the new gamer.
            if (PScore != null)
                cPacketSender.SendPlayerScore(PScore, true, e.Gamer);
        }

        public void GamerLeftHandler(object sender, GamerLeftEventArgs e, int SessionProperties)
        {
            cPlayerScore.PlayerRemoveFromCurrentGame(e.Gamer.Gamertag, e.Gamer);
        }

        public void SessionEndedEventHandler(object sender, NetworkSessionEndedEventArgs e, int SessionProperties)
        {
            cPlayerScore.PlayersInGameClearWords();
            cPlayerScore.PlayersRemoveAllFromGame();
        }

        public void SessionHostChangedHandler(object sender, HostChangedEventArgs e, int SessionProperties)
        {
        }

        public void SessionClosed()
        {
            cPlayerScore.PlayersInGameClearWords();
            // The close time is what the exit screen measures its wait from.
            Global.NetworkCloseTime = cGameEngine.CurrentGameTimeUnPaused;
            cPlayerScore.PlayersRemoveAllFromGame();
        	Global.StartGameExecuted = false;
        }

        public void NetworkError(Exception E, NETWORK_ERROR_LOCATION ErrorLocation)
        {
            // On the menu, a waiting popup is closed and the buttons are enabled again so the
            // player is not stuck.
            cForm_MenuScreen FormMenu = cGameEngine.FormManager.CurrentForm as cForm_MenuScreen;

            if (FormMenu != null)
            {
                FormMenu.PopUpRemove();
                FormMenu.Buttons.ForEach(B => B.Enabled = true);
            }

            if (cGameEngine.FormManager.CurrentForm.Name != "Splash")
            {
                // No error box is shown on the splash screen or in trial mode.
                if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode == false)
                {
                    if (ErrorLocation == NETWORK_ERROR_LOCATION.AVAILABLE_GAMES_FIND)
                    {
                        cGameEngine.MessageBoxOk("Network Error!", "Unable to search for network sessions.\n\n" + E.Message, MessageBoxIcon.Error);
                    }
                    else
                    {
                        cGameEngine.MessageBoxOk("Network Error!", "A network error occured.\n\n" + E.Message, MessageBoxIcon.Error);
                    }
                }
            }
        }
    }
}
