/*
 * Drives the menu and its pop-ups through TestGame: the options pop-up, the pause pop-up during a
 * round, the ad pop-up, the trial-mode purchase paths, exiting, and signing out mid-round. Each
 * button press sets both the active player's per-pad flag and the matching menu-wide flag, plus
 * MenuAnyButtonPressed. MarketplaceCalls wraps a test in TestGame.Traced and counts trace lines
 * beginning with Marketplace, so the trial tests can require exactly one request.
 */
using System;
using System.Linq;
using GameEngine;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace ClutterWord.Tests
{
    public class MenuTests
    {
        static cForm Current { get { return cGameEngine.FormManager.CurrentForm; } }

        /// <summary>
        /// A pad button as the input manager reports it: for any pad and for the active one.
        /// </summary>
        static void Button(Func<cInputManager, bool[]> PerPad, Action<cInputManager> Menu)
        {
            TestGame.Press(I => { PerPad(I)[(int)Global.PlayerIndexActive] = true; Menu(I); I.MenuAnyButtonPressed = true; });
        }
        static void A() { Button(I => I.ButtonJustPressedA, I => I.MenuJustPressedA = true); }
        static void B() { Button(I => I.ButtonJustPressedB, I => I.MenuJustPressedB = true); }
        static void X() { Button(I => I.ButtonJustPressedX, I => I.MenuJustPressedX = true); }
        static void Start() { Button(I => I.ButtonJustPressedStart, I => I.MenuJustPressedStart = true); }

        /// <summary>
        /// Runs the test on the game and counts what the marketplace stand-in was asked.
        /// </summary>
        static int MarketplaceCalls(Action Test)
        {
            return TestGame.Traced(() => TestGame.Run(Test)).Count(L => L.StartsWith("Marketplace"));
        }

        [Fact]
        public void OptionsPopUpCyclesTheMusicOptionAndResumes()
        {
            TestGame.Run(() =>
            {
                TestGame.ToMenu();
                Start();
                Assert.IsType<cForm_OptionsPopUp_NotOnGameBoard>(Current.mPopup);
                int Option = Global.MusicOption;
                X();
                // X steps the music option through five values and wraps, for example 3, 4, 0, 1,
                // 2, and back to 3 after the four further presses.
                Assert.Equal((Option + 1) % 5, Global.MusicOption);
                for (int i = 0; i < 4; i++) X();
                Assert.Equal(Option, Global.MusicOption);
                A();
                Assert.False(Current.PopUpIsShowing);
            });
        }

        [Fact]
        public void PausePopUpOnTheBoardQuitsToTheMenu()
        {
            TestGame.Run(() =>
            {
                RoundTests.StartSinglePlayerRound();
                Start();
                Assert.IsType<cForm_OptionsPopUp>(Current.mPopup);
                Assert.False(Current.mPopup.Buttons[1].Visible);     // invite: multiplayer only
                B();
                // B on the pause pop-up quits, and the wait covers the transition until the menu
                // is settled.
                TestGame.FramesUntil(() => Current.Name == "Menu" && !cGameEngine.FormManager.TransitionInProgress, 100);
                Assert.False(Current.PopUpIsShowing);
            });
        }

        [Fact]
        public void WhatTheAdOpensAndAnyButtonClosesIt()
        {
            TestGame.Run(() =>
            {
                TestGame.ChooseMenuButton(3);
                Assert.IsType<cPopUp_WhatTheAd>(Current.mPopup);
                B();
                Assert.False(Current.PopUpIsShowing);
            });
        }

        [Fact]
        public void InTrialThePurchaseButtonAsksTheMarketplaceAndStaysUnpaid()
        {
            Assert.Equal(1, MarketplaceCalls(() =>
            {
                TestGame.ToMenu();
                TestGame.Frames(400);       // the button shows once the intro is over
                // On the menu, X is the purchase button, and in trial it asks the marketplace
                // once.
                X();
            }));
        }

        [Fact]
        public void InTrialMultiplayerOffersThePurchase()
        {
            Assert.Equal(1, MarketplaceCalls(() =>
            {
                TestGame.ChooseMenuButton(0);
                Assert.IsType<cPopUp_Multiplayer>(Current.mPopup);
                A();                                                // a game: public or private
                Assert.IsType<cForm_Purchase>(Current.mPopup);
                // X on the purchase pop-up makes the one marketplace request, and the mode stays
                // trial.
                X();
                Assert.IsType<cForm_Purchase>(Current.mPopup);      // still in trial
                B();
                Assert.False(Current.PopUpIsShowing);
            }));
        }

        [Fact]
        public void InTrialExitOffersThePurchaseThenLeaves()
        {
            Assert.Equal(1, MarketplaceCalls(() =>
            {
                TestGame.ChooseMenuButton(4);
                Assert.IsType<cPopUp_PurchaseWhileExiting>(Current.mPopup);
                B();
                Assert.False(Current.PopUpIsShowing);
                TestGame.Press(I => I.MenuJustPressedA = true);
                X();
                A();
                // Confirming the exit reaches the Exit screen within 60 frames.
                TestGame.FramesUntil(() => Current.Name == "Exit", 60);
                BackToMenu();
            }));
        }

        [Fact]
        public void PaidExitGoesStraightToTheExitScreen()
        {
            TestGame.Run(() =>
            {
                // Trial mode is put back in finally so a failure here does not leave later tests
                // in paid mode.
                Guide.IsTrialMode = false;
                try
                {
                    TestGame.ChooseMenuButton(4);
                    TestGame.FramesUntil(() => Current.Name == "Exit", 2);
                }
                finally { Guide.IsTrialMode = true; }
                BackToMenu();
            });
        }

        /// <summary>
        /// The exit screen asks the game to exit, which stepping frames by hand never does.
        /// </summary>
        static void BackToMenu()
        {
            // Waits for the transition to end before asking for the menu, since requests made
            // while a transition is pending are ignored, as FormManagerTests shows.
            TestGame.FramesUntil(() => !cGameEngine.FormManager.TransitionInProgress, 60);
            cGameEngine.FormManager.TransitionToNewForm("Menu", cFormManager.FORM_TRANSITIONS.Instant);
            TestGame.ToMenu();
        }

        [Fact]
        public void SigningOutDuringARoundReturnsToTheMenu()
        {
            TestGame.Run(() =>
            {
                RoundTests.StartSinglePlayerRound();
                // The gamer is signed back in within finally for the tests that follow. The round
                // has to return to the menu within three frames and clear Global.SIG.
                SignedInGamer.SignOut();
                try
                {
                    TestGame.FramesUntil(() => Current.Name == "Menu", 3);
                    Assert.Null(Global.SIG);
                }
                finally { SignedInGamer.SignIn(); }
            });
        }
    }
}
