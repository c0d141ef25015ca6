/*
 * Runs a one-shot countdown on a thread-pool timer. When it expires, it queues the assigned action
 * on the given dispatcher, so the action runs on that dispatcher's thread. A hosting control can
 * wire its Loaded and Unloaded events to restart and stop it.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Threading;

namespace WpfLnsControlLibrary.Timers
{
    class cAutoDownloadTimer
    {
        public Timer _timer;
        private Dispatcher _d;
        public bool IsRepeating = false;
        public Action TickEventHandler = null;
        private bool IsEnabled = true;

        /// <summary>
        /// The default 11 * 1000 / 10 in integer arithmetic is 1100 ms.
        /// </summary>
        private int countDownTime = Convert.ToInt32(11 * 1000 / 10);
        public cAutoDownloadTimer(Dispatcher d)
        {
            // The timer is created with an infinite due time, so nothing fires until Start.
            _timer = new Timer(this.TimerTickEventHandler, null, Timeout.Infinite, Timeout.Infinite);
            _d = d;
        }

        public void ChangeInterval(int milliSecondDelay)
        {
            countDownTime = milliSecondDelay;

            Restart();
        }

        /// <summary>
        /// Unlike ChangeInterval, this does not restart, so the default applies from the next
        /// Start.
        /// </summary>
        public void ResetIntervalToDefault() { countDownTime = Convert.ToInt32(11 * 1000 / 10); }

        public void UserControl_LoadUnloadHandler(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent.Name == "Loaded") this.Restart();
            else this.Stop();
        }

        public void Restart() { this.Stop(); this.Start(); }

        public void Start() { if (this.IsEnabled) _timer.Change(countDownTime, Timeout.Infinite); }

        public void Stop() { _timer.Change(Timeout.Infinite, Timeout.Infinite); }

        private void TimerTickEventHandler(Object state)
        {
            if (this.IsEnabled == true)
            {
                if (TickEventHandler != null)
                {
                    try
                    {
                        _d.BeginInvoke(TickEventHandler);
                    }
                    catch { }
                }

                if (IsRepeating == false) this.Stop();
            }
        }
    }
}
