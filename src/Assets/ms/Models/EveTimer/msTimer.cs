/*
 * Wraps a repeating System.Timers.Timer, whose Elapsed event fires on a pool thread, and forwards
 * each tick to onTimerElapsed. Start records the caller's SynchronizationContext, and the handler
 * re-posts itself there, so callbacks run on the thread that called Start when that thread has a
 * context.
 */
using System;
using System.Timers;
using UnityEngine;

namespace Assets.ms.Models.EveTimer
{
    class msTimer
    {
        private Timer _timer = null;
        private System.Threading.SynchronizationContext _context = null;
        private msTimerEvent _onTimerElapsed = null;
        private TimeSpan _tick = new TimeSpan();

        public msTimer(TimeSpan interval)
        {
            _tick = interval;
            _timer = new Timer(interval.TotalMilliseconds);
            _timer.Elapsed += _timer_Elapsed;
        }

        public msTimerEvent onTimerElapsed { get { return _onTimerElapsed; } set { _onTimerElapsed = value; } }

        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // the callback runs on the thread that started the timer (a network or timer thread never touches nodes or widgets)
            if (_context != null && System.Threading.SynchronizationContext.Current != _context)
            {
                // The posted call re-enters this handler on the captured context, where the check
                // passes and the callback runs.
                _context.Post(delegate { _timer_Elapsed(sender, e); }, null);
                return;
            }
            if (_onTimerElapsed != null)
            {
                _onTimerElapsed();
            }
        }

        public void Start()
        {
            if (_timer != null)
            {
                _context = System.Threading.SynchronizationContext.Current;
                // Stopping first restarts the interval, so calling Start again delays the next
                // tick by a full interval.
                _timer.Stop();
                _timer.Start();
            }
        }

        public void Stop()
        {
            if (_timer != null)
            {
                _timer.Stop();
            }
        }

        public void Term()
        {
            if (_timer != null)
            {
                Stop();
                _timer.Dispose();
                // Nulling the timer makes later calls to Start, Stop and Term do nothing.
                _timer = null;
            }
        }
    }
}
