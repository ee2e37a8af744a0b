using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.PursuitZombieCommon
{
    /// <summary>
    ///     计时器: runs each callback count times, time seconds apart
    /// </summary>
    public class PursuitZombieTimers : MonoBehaviour
    {
        public static PursuitZombieTimers Inst;

        private class Timer
        {
            public float Interval;
            public float Due;
            public int Count;
            public Action<object> Callback;
        }

        private readonly List<Timer> _timers = new List<Timer>();

        private void Awake()
        {
            Inst = this;
        }

        /// <summary>
        ///     The first call comes time seconds after Add.
        /// </summary>
        public void Add(float time, int count, Action<object> callback)
        {
            _timers.Add(new Timer {Interval = time, Due = Time.time + time, Count = count, Callback = callback});
        }

        public void Remove(Action<object> callback)
        {
            _timers.RemoveAll(t => t.Callback == callback);
        }

        private void Update()
        {
            // A callback may Add or Remove timers, so the list is walked on a copy.
            foreach (var timer in _timers.ToArray())
            {
                if (timer.Due > Time.time || !_timers.Contains(timer))
                    continue;
                timer.Count--;
                timer.Due += timer.Interval;
                if (timer.Count <= 0)
                    _timers.Remove(timer);
                timer.Callback(null);
            }
        }
    }
}
