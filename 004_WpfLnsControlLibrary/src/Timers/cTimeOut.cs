/*
 * Runs an action once on a dispatcher after a fixed or random delay. It uses a one-shot
 * thread-pool timer that starts in the constructor and is disposed after firing or on Stop, so an
 * instance cannot be rearmed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Threading;

namespace WpfLnsControlLibrary.Timers
{
    class cTimeOut
    {
        private Timer _timer;
        private Dispatcher _d;

        private Action _TickEventHandler = null;

        public cTimeOut(int delayInMilliseconds, Action CompletionFunction, Dispatcher d)
        {
            _timer = new Timer(TimerTickEventHandler, null, delayInMilliseconds, Timeout.Infinite);
            _TickEventHandler = CompletionFunction;
            _d = d;
        }

        public cTimeOut(Action CompletionFunction, Dispatcher d, int minSeconds, int maxSeconds)
        {
            // The random delay is NextDouble times maxSeconds in ms, floored at minSeconds. With 2
            // and 10, a draw of 0.1 gives max(2000, 1000) = 2000 ms, and a draw of 0.5 gives 5000
            // ms.
            int random = Math.Max(minSeconds * 1000, Convert.ToInt32(new Random().NextDouble() * (1000 * maxSeconds)));
            _timer = new Timer(TimerTickEventHandler, null, random, Timeout.Infinite);
            _TickEventHandler = CompletionFunction;
            _d = d;
        }

        public void Stop() { _timer.Dispose(); }

        private void TimerTickEventHandler(Object state)
        {
            //  Dispatcher.BeginInvoke will get you back on the main UI thread without locking up.  

            if (_TickEventHandler != null)
            {
                try
                {
                    _d.BeginInvoke(_TickEventHandler);
                }
                catch { }
            }

            _timer.Dispose();
        }
    }
}
