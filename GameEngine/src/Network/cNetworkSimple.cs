/*
 * Finds, joins or creates an XNA PlayerMatch network session, then sends and receives packets
 * through it. JoinOrCreateSession runs NetworkSession.Find on a worker thread. When the search
 * ends, the per-frame Update joins the first session with room or starts creating one, and the
 * async callbacks store the session and mark it active. mNetworkState is the signal shared by the
 * worker thread, Update and the callbacks, and it returns to None through CloseSession or when
 * Update sees a disposed session. Session events are forwarded to the iNetworkHooks object with
 * the session property value, and packets are built with SendPrepare, then SendAddData calls, then
 * Send or SendToSinglePlayer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using System.Threading;

namespace GameEngine.Network
{
    public class cNetworkSimple
    {

        /// <summary>
        /// States of the join-or-create flow: None, then CheckingForGamesInProgress while the
        /// worker searches, NetworkSessionsLoaded when the search ends, JoiningSession or
        /// CreatingSession while an async call runs, and SessionActive once its callback succeeds.
        /// </summary>
        enum NETWORD_STATE
        {
            None = 0,

            CheckingForGamesInProgress,
            NetworkSessionsLoaded,
            NoSessionsToJoin_NeedToCreateSession,

            JoiningSession,
            CreatingSession,

            SessionActive
        };

        const int MAX_PLAYERS = 18; //16 actual players, Background bot, viral bot


        //Internal
        NETWORD_STATE mNetworkState = NETWORD_STATE.None;
        /// <summary>
        /// Set by the create and join callbacks or by JoinInvitedGame; Update uses null to choose
        /// between pumping a session and acting on a finished search.
        /// </summary>
        NetworkSession mSession = null;
        /// <summary>
        /// Search result written by the worker thread; it is disposed and replaced on each search
        /// and disposed in CloseSession.
        /// </summary>
        AvailableNetworkSessionCollection mAvailableSessions = null;
        bool mLoadingNetworkSessions = false;
        /// <summary>
        /// Value written into the session properties for searching and creating, and passed to
        /// every hook call.
        /// </summary>
        int mNetworkSessionProperties = 0;
        /// <summary>
        /// Gamers seen through GamerJoined and not yet through GamerLeft.
        /// </summary>
        List<NetworkGamer> mNetworkPlayers = new List<NetworkGamer>();
        iNetworkHooks mNetworkHooks = null;
        /// <summary>
        /// Outgoing packet buffer shared by SendPrepare, the SendAddData overloads and the Send
        /// methods; it holds one packet at a time.
        /// </summary>
        PacketWriter mPW = new PacketWriter();
        /// <summary>
        /// The single instance returned by every successful ReadPackets call, so its contents only
        /// hold until the next call.
        /// </summary>
        public cPacket mPacket = new cPacket();
        /// <summary>
        /// Receives the data of every ReadPackets read; mPacket.PacketData points at this same
        /// reader.
        /// </summary>
        public PacketReader mPacketReader = new PacketReader();


        /// <summary>
        /// Starts a search only from None, so repeat calls during a search or a session are
        /// ignored; LoadNetworkSessions runs on its own thread and Update finishes the work.
        /// </summary>
        public void JoinOrCreateSession(iNetworkHooks NetworkHooks, int SessionProperties)
        {
            if (mNetworkState == NETWORD_STATE.None)
            {
                mNetworkSessionProperties = SessionProperties;
                mNetworkHooks = NetworkHooks;
                System.Threading.Thread FindSessions = new System.Threading.Thread(LoadNetworkSessions);
                // Set before Start(), so the worker thread's NetworkSessionsLoaded is not
                // overwritten.
                mNetworkState = NETWORD_STATE.CheckingForGamesInProgress;
                FindSessions.Start();
            }
        }

        public static void SubscribeToInviteAcceptedEvent(EventHandler<InviteAcceptedEventArgs> Event)
        {
            NetworkSession.InviteAccepted += Event;
        }

        public void JoinInvitedGame(iNetworkHooks NetworkHooks)
        {
            // Any current session is closed first; CloseSession clears mNetworkHooks, which is why
            // the hooks are stored only after it.
            if (mSession != null)
            {
                CloseSession();
            }
            try
            {
                // JoinInvited completes the join before returning; unlike the callback paths, this
                // path does not change mNetworkState.
                mSession = NetworkSession.JoinInvited(1);
                mNetworkHooks = NetworkHooks;
                HookSessionEvents();

            }
            catch (System.Exception e)
            {
                // A failed invite join is shown to the user in a message box instead of going to
                // NetworkError.
                cGameEngine.MessageBoxOk("Could not join!",
                    "Unable to join invited game.\n\n" +
                    e.Message,
                    MessageBoxIcon.Error);

            }
        }


        /// <summary>
        /// Creates a session directly, without a search, and only from None; BeginCreateCallBack
        /// completes it as it does for CreateSession.
        /// </summary>
        public void CreatePrivateSession(iNetworkHooks NetworkHooks, int SessionProperties)
        {
            if (mNetworkState == NETWORD_STATE.None)
            {
                //Create session
                mNetworkSessionProperties = SessionProperties;
                mNetworkHooks = NetworkHooks;

                mNetworkState = NETWORD_STATE.CreatingSession;
                try
                {
                    NetworkSessionProperties mySessionProperties = new NetworkSessionProperties();
                    // The value goes in property slot 1, whereas CreateSession and the search in
                    // LoadNetworkSessions use slot 0.
                    mySessionProperties[1] = mNetworkSessionProperties;
                    // One local gamer, MAX_PLAYERS gamers in total, and 17 of those 18 slots
                    // private, which leaves one public slot.
                    NetworkSession.BeginCreate(NetworkSessionType.PlayerMatch, 1,
                                                                  MAX_PLAYERS,
                                                                  17, mySessionProperties,
                                                                  BeginCreateCallBack, null);
                    mNetworkState = NETWORD_STATE.CreatingSession;
                }
                catch (System.Exception e)
                {
                    mNetworkHooks.NetworkError(e, NETWORK_ERROR_LOCATION.ErrorOnBeginCreateSession);
                }
            }
        }


        /// <summary>
        /// False when no session exists.
        /// </summary>
        public bool IsHost
        {
            get
            {
                bool IsHost = false;
                if (mSession != null)
                {
                    if (mSession.IsHost)
                    {
                        IsHost = true;
                    }

                }
                return IsHost;
            }
        }



        /// <summary>
        /// Call once per frame. With a session it pumps the session; without one it acts on a
        /// finished search: it joins the first session below MAX_PLAYERS, or creates one when none
        /// can be joined.
        /// </summary>
        public void Update()
        {
            if (mSession != null)
            {
                // A session disposed elsewhere is dropped here, and the state goes back to None so
                // JoinOrCreateSession can start again.
                if (mSession.IsDisposed == true)
                {
                    mSession = null;
                    mNetworkState = NETWORD_STATE.None;
                }
                else
                {
                    try
                    {
                        // Session.Update is where the session raises the events the handlers below
                        // forward; any exception from it is swallowed so the frame goes on.
                        mSession.Update();
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                // Reached only after the worker thread has ended the search; JoinSession and
                // CreateSession move the state on, so the choice runs once per search unless the
                // Begin call throws.
                if (mNetworkState == NETWORD_STATE.NetworkSessionsLoaded)
                {
                    // Find sets this to null before searching, so a failed search leaves it null
                    // and nothing happens here.
                    if (mAvailableSessions != null)
                    {
                        // A session is created when none was found or every found session is full.
                        if (mAvailableSessions.Any(S => S.CurrentGamerCount < MAX_PLAYERS))
                        {
                            // Example: sessions holding 18 and 5 gamers skip the first and join
                            // the second; the break makes sure only one join starts.
                            for (int i = 0; i < mAvailableSessions.Count; i++)
                            {
                                AvailableNetworkSession Item = mAvailableSessions[i];
                                if (Item.CurrentGamerCount < MAX_PLAYERS)
                                {
                                    // If BeginJoin throws, the state stays NetworkSessionsLoaded
                                    // and the next frame tries again.
                                    JoinSession(Item);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            //Create session
                            CreateSession();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes a public match: slot 0 carries the value the search filtered on, and no slots are
        /// private.
        /// </summary>
        void CreateSession()
        {
            try
            {
                NetworkSessionProperties mySessionProperties = new NetworkSessionProperties();
                mySessionProperties[0] = mNetworkSessionProperties;
                NetworkSession.BeginCreate(NetworkSessionType.PlayerMatch, 1,
                                                              MAX_PLAYERS,
                                                              0, mySessionProperties,
                                                              BeginCreateCallBack, null);
                mNetworkState = NETWORD_STATE.CreatingSession;
            }
            catch (System.Exception e)
            {
                // Back to None, so Update does not try again every frame and a new search can start.
                mNetworkState = NETWORD_STATE.None;
                mNetworkHooks.NetworkError(e, NETWORK_ERROR_LOCATION.ErrorOnBeginCreateSession);

                if (Guide.IsTrialMode)
                {

                }
                else
                {
                }
            }
        }
        /// <summary>
        /// Async completion of BeginCreate. Events are hooked, and join-in-progress and host
        /// migration are allowed, before the state becomes SessionActive and the game is started.
        /// </summary>
        public void BeginCreateCallBack(IAsyncResult result)
        {
            try
            {
                mSession = NetworkSession.EndCreate(result);
                HookSessionEvents();

                mSession.AllowJoinInProgress = true;
                mSession.AllowHostMigration = true;
                mNetworkState = NETWORD_STATE.SessionActive;
                mSession.StartGame();
            }
            catch (System.Exception e)
            {
                mNetworkHooks.NetworkError(e, NETWORK_ERROR_LOCATION.ErrorOnEndCreateSession);
            }
        }


        /// <summary>
        /// Async completion of JoinSession's BeginJoin: stores the joined session, hooks its events
        /// and marks it active.
        /// </summary>
        public void BeginJoinCallBack(IAsyncResult result)
        {
            try
            {
                mSession = NetworkSession.EndJoin(result);
                HookSessionEvents();
                mNetworkState = NETWORD_STATE.SessionActive;
            }
            catch (System.Exception e)
            {
                mNetworkHooks.NetworkError(e, NETWORK_ERROR_LOCATION.ErrorOnEndJoinSession);
            }
        }


        /// <summary>
        /// Runs on the thread started by JoinOrCreateSession. Find blocks until the search is done,
        /// and the finally sets NetworkSessionsLoaded even when it fails, which is what hands
        /// control back to Update.
        /// </summary>
        void LoadNetworkSessions()
        {
            if (mSession == null)
            {
                try
                {
                    mLoadingNetworkSessions = true;
                    if (mAvailableSessions != null)
                    {
                        // The previous search result is disposed before a new one replaces it.
                        mAvailableSessions.Dispose();
                        mAvailableSessions = null;
                    }
                    NetworkSessionProperties mySessionProperties = new NetworkSessionProperties();
                    // Only sessions created with the same value in slot 0 are returned.
                    mySessionProperties[0] = mNetworkSessionProperties;
                    mAvailableSessions = NetworkSession.Find(NetworkSessionType.PlayerMatch, 1, mySessionProperties);
                }
                catch (System.Exception e)
                {
                    mNetworkHooks.NetworkError(e, NETWORK_ERROR_LOCATION.AVAILABLE_GAMES_FIND);
                }
                finally
                {
                    mLoadingNetworkSessions = false;
                    mNetworkState = NETWORD_STATE.NetworkSessionsLoaded;
                }
            }
        }

        /// <summary>
        /// Starts a join only while no session exists; BeginJoinCallBack completes it.
        /// </summary>
        void JoinSession(AvailableNetworkSession Item)
        {
            if (Item != null && mSession == null)
            {
                try
                {
                    NetworkSession.BeginJoin(Item, BeginJoinCallBack, null);
                    mNetworkState = NETWORD_STATE.JoiningSession;
                }
                catch (System.Exception e)
                {
                    mNetworkHooks.NetworkError(e, NETWORK_ERROR_LOCATION.ErrorOnBeginJoinSession);
                }
            }

        }
        /// <summary>
        /// Called by each of the three paths that set mSession (JoinInvitedGame and both
        /// callbacks), right after the session is stored.
        /// </summary>
        private void HookSessionEvents()
        {
            mSession.GamerJoined += GamerJoinedEventHandler;
            mSession.SessionEnded += SessionEndedEventHandler;
            mSession.HostChanged += SessionHostChangedHandler;
            mSession.GameStarted += GameStartedHandler;
            mSession.GamerLeft += GamerLeftHandler;
            mSession.GameEnded += GameEndedHandler;
        }
        void GameEndedHandler(object sender, GameEndedEventArgs e)
        {
            if (mNetworkHooks != null)
            {
                mNetworkHooks.GameEndedHandler(sender, e, mNetworkSessionProperties);
            }
        }
        void GamerLeftHandler(object sender, GamerLeftEventArgs e)
        {
            // Keeps mNetworkPlayers in step with the session before the hook sees the change.
            mNetworkPlayers.Remove(e.Gamer);
            if (mNetworkHooks != null)
            {
                mNetworkHooks.GamerLeftHandler(sender, e, mNetworkSessionProperties);
            }
        }
        void SessionHostChangedHandler(object sender, HostChangedEventArgs e)
        {
            if (mNetworkHooks != null)
            {
                mNetworkHooks.SessionHostChangedHandler(sender, e, mNetworkSessionProperties);
            }
        }
        void GameStartedHandler(object sender, GameStartedEventArgs e)
        {
            if (mNetworkHooks != null)
            {
                mNetworkHooks.GameStartedHandler(sender, e, mNetworkSessionProperties);
            }
        }
        void GamerJoinedEventHandler(object sender, GamerJoinedEventArgs e)
        {
            mNetworkPlayers.Add(e.Gamer);
            if (mNetworkHooks != null)
            {
                mNetworkHooks.GamerJoinedEventHandler(sender, e, mNetworkSessionProperties);
            }
        }
        /// <summary>
        /// CloseSession clears the hooks, so they are kept first and the end is still forwarded.
        /// </summary>
        void SessionEndedEventHandler(object sender, NetworkSessionEndedEventArgs e)
        {
            iNetworkHooks Hooks = mNetworkHooks;
            CloseSession();
            if (Hooks != null)
            {
                // CloseSession does not reset mNetworkSessionProperties, so the hook gets the
                // value the session used.
                Hooks.SessionEndedEventHandler(sender, e, mNetworkSessionProperties);
            }

        }

        /// <summary>
        /// Disposes the search result and the session, calls SessionClosed on the hooks and resets
        /// the state to None so a new search can start. mNetworkHooks must be set whenever a
        /// session exists, since SessionClosed is called on it.
        /// </summary>
        public void CloseSession()
        {
            if (mAvailableSessions != null)
            {
                mAvailableSessions.Dispose();
                mAvailableSessions = null;
            }
            if (mSession != null)
            {
                mSession.Dispose();
                mNetworkHooks.SessionClosed();
                mSession = null;
                mNetworkHooks = null;
            }
            mNetworkState = NETWORD_STATE.None;
        }

        public void SendPrepare(int PacketType)
        {
            // Each packet starts empty, so the bytes of one that could not be sent are not sent
            // with it.
            mPW.BaseStream.SetLength(0);
            // The packet type is written first, so a receiver reads it before any data added after
            // it.
            mPW.Write(PacketType);
        }
        public void SendAddData(String Data)
        {
            mPW.Write(Data);
        }
        /// <summary>
        /// Writes only the raw bytes with no length in front, so the receiver must already know the
        /// size.
        /// </summary>
        public void SendAddData(byte[] Data)
        {
            mPW.Write(Data, 0, Data.Length);
        }
        public void SendAddData(bool Data)
        {
            mPW.Write(Data);
        }
        public void SendAddData(short Data)
        {
            mPW.Write(Data);
        }

        public void SendAddData(byte Data)
        {
            mPW.Write(Data);
        }

        public void SendAddData(int Data)
        {
            mPW.Write(Data);
        }
        public void SendAddData(char Data)
        {
            mPW.Write(Data);
        }
        public void SendAddData(TimeSpan Time)
        {
            // Sent as whole milliseconds in an int; 1.5 seconds becomes 1500, and any fraction of
            // a millisecond is cut off.
            mPW.Write((int)Time.TotalMilliseconds);
        }
        /// <summary>
        /// Sends the prepared packet from the first local gamer to one gamer. Returns false when
        /// nothing was prepared, no session or local gamer exists, or SendData throws; every
        /// exception is caught.
        /// </summary>
        public bool SendToSinglePlayer(NetworkGamer SendTo, SendDataOptions SendOptions)
        {
            bool PacketSent = false;
            if (mPW.Length == 0) return PacketSent;

            if (mSession != null)
            {
                if (mSession.LocalGamers.Count > 0)
                {
                    try
                    {
                        mSession.LocalGamers[0].SendData(mPW, SendOptions, SendTo);
                        PacketSent = true;
                    }
                    catch (System.ObjectDisposedException)
                    {
                        PacketSent = false;

                    }
                    catch (System.ArgumentException)
                    {
                        PacketSent = false;
                    }
                    catch
                    {
                        PacketSent = false;
                    }
                }
            }
            return PacketSent;
        }

        /// <summary>
        /// Broadcasts the prepared packet from the first local gamer; failures are written to the
        /// trace and reported as false.
        /// </summary>
        public bool Send(SendDataOptions SendOptions)
        {
            bool PacketSent = false;

            if (mPW.Length == 0) return PacketSent;

            if (mSession != null)
            {
                if (mSession.LocalGamers.Count > 0)
                {
                    try
                    {
                        mSession.LocalGamers[0].SendData(mPW, SendOptions);

                        PacketSent = true;

                    }
                    catch (System.Exception e)
                    {
                        System.Diagnostics.Trace.WriteLine("Exception in bool Send(SendDataOptions) - " + e.Message);
                    }
                }
            }
            return PacketSent;
        }

        /// <summary>
        /// Reliable, in-order delivery is the default.
        /// </summary>
        public bool Send()
        {
            return Send(SendDataOptions.ReliableInOrder);
        }

        /// <summary>
        /// Returns at most one packet per call, read from the first local gamer. Null means no
        /// session, no local gamer, no waiting data, or a packet from a local gamer that was read
        /// and dropped, so null does not prove the queue is empty.
        /// </summary>
        public cPacket ReadPackets()
        {
            mPacket.Clear();

            if (mSession == null) return null;

            if (mSession.LocalGamers.Count <= 0) return null;


            NetworkGamer RemoteSender;

            try
            {
                // Local gamers after the first are drained and their data discarded, since each
                // read overwrites mPacketReader; errors here are ignored.
                for (int i = 1; i < mSession.LocalGamers.Count; i++)
                {
                    if (mSession.LocalGamers[i].IsDataAvailable)
                    {
                        mSession.LocalGamers[i].ReceiveData(mPacketReader, out RemoteSender);
                        //Get's all packets - no affecting system (back ground bot)
                    }
                }
            }
            catch
            {
            }

            //Read effecting packets
            LocalNetworkGamer lg = mSession.LocalGamers[0];

            if (lg.IsDataAvailable)
            {
                lg.ReceiveData(mPacketReader, out RemoteSender);
                if (RemoteSender.IsLocal == false)
                {
                    // The returned packet shares mPacketReader, so it must be read before the next
                    // ReadPackets call.
                    mPacket.PacketData = mPacketReader;
                    mPacket.PacketFromGamer = RemoteSender;
                    return mPacket;
                }
            }

            return null;
        }

    }
}
