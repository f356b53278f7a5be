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
    /// Session hooks for joining through an invite; they differ from cNetworkHooks in game start
    /// and session end.
    /// </summary>
    class cNetworkHooksInvited : iNetworkHooks
    {
        public void GameEndedHandler(object sender, GameEndedEventArgs e, int SessionProperties)
        {
            cPlayerScore.PlayersRemoveAllFromGame();
        }

        /// <summary>
        /// Unlike cNetworkHooks, the session type is not checked and the host starts nothing here.
        /// </summary>
        public void GameStartedHandler(object sender, GameStartedEventArgs e, int SessionProperties)
        {
            Global.GameSessionProperties = SessionProperties;

            //Everyone but the host asks for the board
            if (Global.Network.IsHost == false)
            {
                cPacketSender.SendRequestGameBoard();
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
            // Unlike cNetworkHooks, ending the session also resets StartGameExecuted so a later
            // round can start.
            Global.StartGameExecuted = false;
        }

        public void SessionHostChangedHandler(object sender, HostChangedEventArgs e, int SessionProperties)
        {
        }

        public void SessionClosed()
        {
            cPlayerScore.PlayersInGameClearWords();
            Global.NetworkCloseTime = cGameEngine.CurrentGameTimeUnPaused;
            cPlayerScore.PlayersRemoveAllFromGame();
            Global.StartGameExecuted = false;
        }

        public void NetworkError(Exception E, NETWORK_ERROR_LOCATION ErrorLocation)
        {
            cForm_MenuScreen FormMenu = cGameEngine.FormManager.CurrentForm as cForm_MenuScreen;

            if (FormMenu != null)
            {
                FormMenu.PopUpRemove();
                FormMenu.Buttons.ForEach(B => B.Enabled = true);
            }

            if (cGameEngine.FormManager.CurrentForm.Name != "Splash")
            {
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
