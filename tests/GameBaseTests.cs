/*
 * Exercises shared utilities using only the engine host from EngineTest: Timer, the time and money
 * formats, MessageSystem, GameObjectsPool and PlayerPrefsManager. Frames are stepped by hand, so
 * each timer reading follows a known amount of time.
 */
using System.Collections.Generic;
using SyvaNix.Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// An empty component that gives the pool a type to pop and push.
    /// </summary>
    public class PooledThing : MonoBehaviour { }

    public class GameBaseTests : EngineTest
    {
        [Fact]
        public void TimerCountsDownOnlyWhileRunningAndEndsOnce()
        {
            int ends = 0;
            // A 2.5 s timer that runs at once. After one second, 1.5 s are left: GetLeftSecond
            // reports 1, and GetNormalizeTime reports 1/2.5 = 0.4 gone.
            var timer = new Timer(2.5f, Timer.ETimerState.Runned, e => ends++);
            StandInHost.Step(1f);
            timer.UpdateTime();
            Assert.Equal(1, timer.GetLeftSecond());
            Assert.Equal(0.4f, timer.GetNormalizeTime(), 3);

            // While paused, a further second changes nothing, and 1 second is still left.
            timer.Pause();
            StandInHost.Step(1f);
            timer.UpdateTime();
            Assert.True(timer.IsPaused);
            Assert.Equal(1, timer.GetLeftSecond());

            // Reset to 1 s and stepped 3 s. The end callback fires once even though UpdateTime
            // runs twice after the end, and the seconds left stop at 0.
            timer.Reset(1f, Timer.ETimerState.Runned);
            StandInHost.Step(3f);
            timer.UpdateTime();
            timer.UpdateTime();
            Assert.True(timer.IsTimeEnd());
            Assert.Equal(0, timer.GetLeftSecond());
            Assert.Equal(1, ends);
            Assert.True(new Timer(Timer.ETimerState.Paused).IsTimeEnd());
        }

        /// <summary>
        /// Each row sits at a unit boundary. Under an hour the text shows minutes and seconds, from
        /// an hour hours and minutes, and from a day days and hours. The clock keeps counting hours
        /// past 24 (90061 s = 25:01:01), and negative input shows zero.
        /// </summary>
        [Theory]
        [InlineData(59f, "0m 59s", "00:59")]
        [InlineData(3599f, "59m 59s", "59:59")]
        [InlineData(3600f, "1h 0m", "01:00:00")]
        [InlineData(86399f, "23h 59m", "23:59:59")]
        [InlineData(90061f, "1d 1h", "25:01:01")]
        [InlineData(-5f, "0m 0s", "00:00")]
        public void TimeFormatsSwitchUnitsAtTheirBoundaries(float seconds, string text, string clock)
        {
            Assert.Equal(text, StringTools.FloatTimeTo24hTextFormat(seconds, "d", "h", "m", "s"));
            Assert.Equal(clock, StringTools.FloatTimeTo24hClockFormat(seconds));
        }

        [Fact]
        public void OtherFormats()
        {
            // With no seconds suffix given, 330 s prints as whole minutes only.
            Assert.Equal("5m", StringTools.FloatTimeTo24hTextFormat(330f, "d", "h", "m"));
            // 3601 s gives 2h, so any part of an hour rounds up.
            Assert.Equal("2h", StringTools.FloatTimeToHoursFormat(3601f, "h"));
            Assert.Equal("999", StringTools.IntMoneyToString(999));
            Assert.Equal("1 000", StringTools.IntMoneyToString(1000));
            Assert.Equal("-1 250 000", StringTools.IntMoneyToString(-1250000));
        }

        /// <summary>
        /// A private struct, so only listeners of exactly this type see its messages.
        /// </summary>
        private struct Ping { public int value; }

        [Fact]
        public void MessageSystemDeliversToAttachedListenersOfTheType()
        {
            var got = new List<int>();
            System.Action<Ping> first = p => got.Add(p.value);
            System.Action<Ping> second = p => got.Add(p.value * 10);
            MessageSystem.AttachListener(first);
            MessageSystem.AttachListener(second);
            MessageSystem.SendValueMessage(new Ping { value = 1 });
            MessageSystem.DetachListener(first);
            MessageSystem.SendValueMessage(new Ping { value = 2 });
            // An int message reaches neither Ping listener.
            MessageSystem.SendValueMessage(3);
            MessageSystem.DetachListener(second);
            // 1 and 10 come from the first send; only 20 comes from the second, because the first
            // listener was detached.
            Assert.Equal(new[] { 1, 10, 20 }, got);
        }

        [Fact]
        public void PoolReusesPushedInstances()
        {
            var prefab = new GameObject("Prefab");
            prefab.AddComponent<PooledThing>();
            prefab.SetActive(false);
            var pool = new GameObjectsPool<PooledThing>();

            PooledThing first = pool.Pop(prefab);
            first.gameObject.SetActive(true);
            // Push deactivates the instance. The next Pop returns that same object, and a further
            // Pop makes a new one.
            pool.Push(first);
            Assert.False(first.gameObject.activeSelf);

            Assert.Same(first, pool.Pop(prefab));
            Assert.NotSame(first, pool.Pop(prefab));

            // After a destroyed instance is pushed back, Pop is still expected to return an
            // object.
            Object.DestroyImmediate(first.gameObject);
            pool.Push(first);
            Assert.NotNull(pool.Pop(prefab));
        }

        [Fact]
        public void PlayerPrefsManagerRoundTripsAndRefusesATamperedSecureValue()
        {
            PlayerPrefsManager.SetInt("srv", 3, true, true);
            PlayerPrefsManager.SetString("plain", "x", false, true);
            Assert.Equal(3, PlayerPrefsManager.GetInt("srv", 0, true));
            Assert.Equal("x", PlayerPrefsManager.GetString("plain", "", false));
            Assert.Equal(7, PlayerPrefsManager.GetInt("missing", 7, true));

            // The secure value is stored under a key with the secure_ prefix. Changing the first
            // character of that stored string makes GetInt fall back to the default 0.
            string stored = PlayerPrefs.GetString("secure_srv");
            PlayerPrefs.SetString("secure_srv", "4" + stored.Substring(1));
            Assert.Equal(0, PlayerPrefsManager.GetInt("srv", 0, true));
        }
    }
}
