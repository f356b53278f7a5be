/*
 * Checks the order in which the form manager activates, deactivates and switches forms. It uses
 * two logging forms, A and B, on a new cFormManager put into cGameEngine for the test and put back
 * in a finally block even if an assertion fails. Each form writes to a shared log when activated
 * and when deactivated. On deactivation it also notes the form being switched to and the form that
 * is current. That lets the tests see that the old form is told before the switch is made.
 */
using System.Collections.Generic;
using GameEngine;
using Microsoft.Xna.Framework;
using Xunit;

namespace ClutterWord.Tests
{
    public class FormManagerTests
    {
        class LoggingForm : cForm
        {
            readonly List<string> mLog;
            public LoggingForm(string Name, List<string> Log) : base("", Name) { mLog = Log; }
            public override void Activate() { base.Activate(); mLog.Add(Name + ".Activate"); }
            public override void Deactivate()
            {
                base.Deactivate();
                // TransitioningToForm can be null at this point, and is logged as ?.
                cForm To = cGameEngine.FormManager.TransitioningToForm;
                mLog.Add(Name + ".Deactivate->" + (To == null ? "?" : To.Name) + " current " + cGameEngine.FormManager.CurrentForm.Name);
            }
        }

        static void WithManager(System.Action<cFormManager, List<string>> Test)
        {
            TestGame.Run(() =>
            {
                cFormManager Saved = cGameEngine.FormManager;
                cFormManager FM = new cFormManager();
                // The forms' logging reads cGameEngine.FormManager, so the new manager has to be
                // installed there, not just created.
                cGameEngine.FormManager = FM;
                try
                {
                    List<string> Log = new List<string>();
                    FM.FormAdd(new LoggingForm("A", Log));
                    FM.FormAdd(new LoggingForm("B", Log));
                    Test(FM, Log);
                }
                finally { cGameEngine.FormManager = Saved; }
            });
        }

        [Fact]
        public void FirstFormIsCurrentAndActivatedOnceByUpdate()
        {
            WithManager((FM, Log) =>
            {
                // Adding forms makes the first one current without activating it. The first Update
                // activates it, and the second Update does not do so again.
                Assert.Equal("A", FM.CurrentForm.Name);
                Assert.Empty(Log);
                FM.Update(new GameTime());
                FM.Update(new GameTime());
                Assert.Equal(new[] { "A.Activate" }, Log);
                Assert.Same(FM.CurrentForm, FM.FindFormByName("A"));
            });
        }

        [Fact]
        public void InstantSwitchHappensOnNextUpdateDeactivatingOldFirst()
        {
            WithManager((FM, Log) =>
            {
                FM.Update(new GameTime());
                FM.TransitionToNewForm("B", cFormManager.FORM_TRANSITIONS.Instant);
                // The request alone changes nothing: A stays current until an Update makes the
                // switch. That Update deactivates A while A is still current and then activates B.
                Assert.Equal("A", FM.CurrentForm.Name);
                Assert.True(FM.TransitionInProgress);
                // Repeated requests, for the pending form or another, are ignored while pending.
                FM.TransitionToNewForm("B", cFormManager.FORM_TRANSITIONS.Instant);
                FM.TransitionToNewForm("A", cFormManager.FORM_TRANSITIONS.Instant);
                FM.Update(new GameTime());
                FM.Update(new GameTime());
                Assert.Equal("B", FM.CurrentForm.Name);
                Assert.False(FM.TransitionInProgress);
                Assert.Equal(new[] { "A.Activate", "A.Deactivate->B current A", "B.Activate" }, Log);
                // A request for the current form does nothing.
                FM.TransitionToNewForm("B", cFormManager.FORM_TRANSITIONS.NONE);
                Assert.False(FM.TransitionInProgress);
            });
        }

        [Fact]
        public void FadeSwitchesWhileCoveredAndEnds()
        {
            WithManager((FM, Log) =>
            {
                FM.Update(new GameTime());
                FM.TransitionToNewForm("B");
                int Updates = 0;
                // Both loops stop at 100 updates, so a transition that stalls fails the count
                // instead of hanging the test.
                while (FM.CurrentForm.Name == "A" && Updates < 100) { FM.Update(new GameTime()); Updates++; }
                // A fade takes 17 updates before B becomes current and 17 more before it ends, 34
                // in all, so the switch falls at the midpoint.
                Assert.Equal(17, Updates);
                Assert.True(FM.TransitionInProgress);
                while (FM.TransitionInProgress && Updates < 100) { FM.Update(new GameTime()); Updates++; }
                Assert.Equal(34, Updates);
                Assert.Equal(new[] { "A.Activate", "A.Deactivate->B current A", "B.Activate" }, Log);
            });
        }
    }
}
