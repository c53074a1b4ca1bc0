using System;
using System.Timers;
using UnityEngine;

namespace Assets.ms.Models.EveTimer
{
    class msTimer
    {
        private Timer _timer = null;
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
            if (_onTimerElapsed != null)
            {
                _onTimerElapsed();
            }
        }

        public void Start()
        {
            if (_timer != null)
            {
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
                _timer = null;
            }
        }
    }
}
