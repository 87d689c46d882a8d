/*
 * Tests the GameLogic state machine and its slot timers, plus the standalone GameTimer, through a
 * small Machine logic whose states log every entry, update and exit. Machine.Make adds the
 * component and runs one frame, which enters Idle and runs its first update. After that, each
 * Engine.Step runs due timers before the current state's update. The log lines record the other
 * state's name and the parameter passed, so the order of the exit, entry and update hooks in a
 * change can be read straight from the list.
 */
using System.Collections.Generic;
using GameCode;
using GameCode.Common;
using GameCode.Status;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class StatusAndTimerTests
    {
        /// <summary>A game logic with two states: Idle made by CreateStatus, Run a GameLogicStatus.</summary>
        public class Machine : GameLogic<Machine>
        {
            public readonly List<string> Log = new List<string>();
            public GameStatus Idle;
            public GameStatus Run;

            protected override void OnEntry()
            {
                // The entry lambda gets the state that was left, and the exit lambda gets the
                // state about to be entered, each with its own parameter.
                Idle = CreateStatus("Idle", (from, p) => Log.Add("in Idle from " + from + " " + p),
                    p => Log.Add("Idle " + p), (next, p) => Log.Add("out Idle to " + next + " " + p));
                Run = new RunStatus(this);
                // InitStatus enters Idle with "go" as the entry parameter, and the previous state
                // prints as INIT.
                InitStatus(Idle, "go");
            }

            protected override void OnUpdate() { }
            protected override void OnLeave() { }

            public static Machine Make()
            {
                Machine m = new GameObject("machine").AddComponent<Machine>();
                // One frame runs OnEntry and Idle's first update, so every test starts with Idle
                // current.
                Engine.Step(0f);
                return m;
            }
        }

        /// <summary>Logs its entry and update, then goes back to Idle through its own ChangeStatus.</summary>
        public class RunStatus : GameLogicStatus<Machine>
        {
            /// <summary>
            /// The base constructor takes the state's name and the owning logic, which the hooks
            /// reach as logic.
            /// </summary>
            public RunStatus(Machine m) : base("Run", m) { }

            public override void Entry(GameStatus from, object p)
            {
                logic.Log.Add("in Run from " + from + " " + p);
            }

            public override void Update(object p)
            {
                logic.Log.Add("Run " + p);
                // The state changes from inside its own update, and Idle's entry runs in the same
                // frame, after this log line.
                ChangeStatus(logic.Idle);
            }
        }

        [Fact]
        public void StateMachine_InitChangeAndUpdate()
        {
            Engine.Reset();
            Machine m = Machine.Make();
            Assert.Equal(new[] { "in Idle from INIT go", "Idle " }, m.Log);

            m.Log.Clear();
            // ChangeStatus takes the entry, update and leave parameters in that order: the old
            // state's exit gets l and runs first, the new state's entry gets e, and u is held for
            // the next update.
            Assert.True(m.ChangeStatus(m.Run, "e", "u", "l"));
            Assert.Equal(new[] { "out Idle to Run l", "in Run from Idle e" }, m.Log);

            m.Log.Clear();
            Engine.Step(0f);
            // Run's own change back to Idle passes no parameter, so Idle's entry logs an empty
            // one; Run logs nothing on exit, and Idle does not update again in this frame.
            Assert.Equal(new[] { "Run u", "in Idle from Run " }, m.Log);
            Assert.Same(m.Idle, m.CurrentStatus);
        }

        [Fact]
        public void StateMachine_SameNameIsRefusedAndTimersTickBeforeTheState()
        {
            Engine.Reset();
            Machine m = Machine.Make();
            m.Log.Clear();
            // States are matched by name: a new status called Idle counts as the current one, so
            // the change is refused with false and no hooks run.
            Assert.False(m.ChangeStatus(new GameStatus("Idle")));
            Assert.Empty(m.Log);
            Assert.Same(m.Idle, m.CurrentStatus);

            // The timer's change happens first in the frame, so Run already updates in it.
            m.OpenTimerOnce(0, 0.25f, () => m.ChangeStatus(m.Run));
            Engine.Step(0.25f);
            // Run's update then sends the machine back to Idle within the same frame.
            Assert.Equal(new[] { "out Idle to Run ", "in Run from Idle ", "Run ", "in Idle from Run " }, m.Log);
        }

        [Fact]
        public void SlotTimers_OnceLoopPauseContinue()
        {
            Engine.Reset();
            Machine m = Machine.Make();
            int once = 0, loops = 0, chained = 0;
            // Four slots are prepared, and this test uses slots 0 to 2.
            m.CreateTimer(4);
            m.OpenTimerOnce(0, 0.5f, () => once++);
            m.OpenTimerLoop(1, 0.25f, () => loops++);
            // A one-shot callback that opens a new timer in its own slot keeps the new one.
            m.OpenTimerOnce(2, 0.25f, () => m.OpenTimerOnce(2, 0.25f, () => chained++));

            // At 0.25 s the loop fires, and the one-shot in slot 2 fires and opens its successor;
            // at 0.5 s slot 0 fires, the loop fires again, the successor fires, and slot 0 is left
            // empty.
            Engine.Step(0.25f);
            Assert.Equal(0, once);
            Assert.Equal(1, loops);
            Engine.Step(0.25f);
            Assert.Equal(1, once);
            Assert.Equal(2, loops);
            Assert.Equal(1, chained);
            Assert.Null(m.GetTimer(0));

            // While paused, two steps pass without a loop call; after Continue a single 0.25 s
            // step fires it again.
            m.PauseTimer(1);
            Engine.Step(0.25f);
            Engine.Step(0.25f);
            Assert.Equal(2, loops);
            m.ContinueTimer(1);
            Engine.Step(0.25f);
            Assert.Equal(3, loops);
        }

        [Fact]
        public void SlotTimers_ReopenReplacesAddTimeClampsAndTimeScaleStops()
        {
            Engine.Reset();
            Machine m = Machine.Make();
            int first = 0, second = 0;
            m.OpenTimerOnce(0, 0.5f, () => first++);
            // Reopening slot 0 drops the first callback, which never fires.
            m.OpenTimerOnce(0, 0.5f, () => second++);
            Engine.Step(0.25f);
            // Halfway through, AddTime cannot push the timer past its period: Time and TimeReveral
            // both read 0.5 afterwards.
            m.AddTime(0, 10f);
            Assert.Equal(0.5f, m.GetTimer(0).Time);
            Assert.Equal(0.5f, m.GetTimer(0).TimeReveral);

            Time.timeScale = 0f;
            Engine.Step(0.25f);
            Engine.Step(0.25f);
            // With time scale 0 the slot timer does not move; two scaled steps of 0.25 s then fire
            // the second callback once.
            Assert.Equal(0.5f, m.GetTimer(0).Time);
            Time.timeScale = 1f;
            Engine.Step(0.25f);
            Engine.Step(0.25f);
            Assert.Equal(0, first);
            Assert.Equal(1, second);
        }

        [Fact]
        public void GameTimer_OnceLoopAndPause()
        {
            Engine.Reset();
            int once = 0, loops = 0;
            // Static timers run from Engine.Step with no owner; the one-shot fires at 0.5 s and
            // its object is then destroyed, so it compares equal to null.
            GameTimer t1 = GameTimer.OpenOnce(0.5f, () => once++);
            GameTimer t2 = GameTimer.OpenLoop(0.25f, () => loops++);

            Engine.Step(0.25f);
            Assert.Equal(0, once);
            Assert.Equal(1, loops);
            Engine.Step(0.25f);
            Assert.Equal(1, once);
            Assert.Equal(2, loops);
            Assert.True(t1 == null);

            t2.Pause();
            Engine.Step(0.25f);
            Engine.Step(0.25f);
            Assert.Equal(2, loops);
            t2.Continue();
            Engine.Step(0.25f);
            Assert.Equal(3, loops);
        }

        [Fact]
        public void GameTimer_LoopCountMarksAutoStartAndTimeScale()
        {
            Engine.Reset();
            string mark = System.Guid.NewGuid().ToString("N");
            int counted = 0, late = 0, unscaled = 0, scaled = 0;

            // A positive loopCount calls back once, after that many periods, then closes.
            GameTimer t = GameTimer.OpenLoop(mark, 0.25f, false, true, 3, () => counted++);
            // While a mark is in use, a second timer with the same mark is refused and OpenOnce
            // returns null.
            Assert.Null(GameTimer.OpenOnce(mark, 0.25f, () => { }));
            // The second flag set to false keeps this timer from starting until Begin is called.
            GameTimer waiting = GameTimer.OpenOnce(mark + "b", 0.25f, false, false, () => late++);

            Engine.Step(0.25f);
            Engine.Step(0.25f);
            Assert.Equal(0, counted);
            Engine.Step(0.25f);
            Assert.Equal(1, counted);
            Assert.True(t == null);
            Assert.Equal(0, late);
            // A mark is free again once its timer completes or is stopped.
            GameTimer again = GameTimer.OpenOnce(mark, 0.25f, () => { });
            Assert.NotNull(again);
            again.Stop();
            Assert.NotNull(GameTimer.OpenOnce(mark, 0.25f, () => { }));

            // Begin starts the waiting timer, but at time scale 0 it gets no time; only the timer
            // opened with the true flag runs on unscaled time and fires.
            waiting.Begin();
            Time.timeScale = 0f;
            GameTimer.OpenOnce(mark + "c", 0.25f, true, () => unscaled++);
            GameTimer.OpenOnce(0.25f, () => scaled++);
            Engine.Step(0.25f);
            Assert.Equal(1, unscaled);
            Assert.Equal(0, scaled);
            Assert.Equal(0, late);
            Time.timeScale = 1f;
            // Back at scale 1, the waiting timer fires after one 0.25 s step.
            Engine.Step(0.25f);
            Assert.Equal(1, late);
        }
    }
}
