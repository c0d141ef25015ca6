/*
 * Calls an assigned action every five seconds on the dispatcher thread, at ApplicationIdle
 * priority, while started and enabled. With IsRepeating false it stops after one call. Loaded
 * restarts it and any other routed event stops it.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace WpfLnsControlLibrary.Timers
{
    class cAutoUploadTimer
    {
        public DispatcherTimer _timer = new DispatcherTimer(DispatcherPriority.ApplicationIdle);
        private Action _TickEventHandler = null;

        private bool _isEnabled = true;
        private bool _isRepeating = true;

        public cAutoUploadTimer()
        {
            _timer.Interval = TimeSpan.FromSeconds(5);
            _timer.Tick += (s, a) => { TimerTickEventHandler();  };
        }

        public void UserControl_LoadUnloadHandler(object sender, RoutedEventArgs e)
        { 
            if (e.RoutedEvent.Name == "Loaded") this.Restart();
            else this.Stop();
        }

        public bool IsEnabled { 
            get { return _isEnabled; }
            // Disabling stops the timer at once, and Start does nothing while disabled. Enabling
            // again does not restart it.
            set { _isEnabled = value; if (_isEnabled == false) this.Stop(); }
        }

        public bool IsRepeating {
            get { return _isRepeating; }
            set { _isRepeating = value; }
        }

        public void Restart() { this.Stop(); this.Start(); }

        public void Start() { if (this.IsEnabled) _timer.Start(); }

        public void Stop() { _timer.Stop(); }

        public Action TickEventHandler
        {
            get { return _TickEventHandler; }
            set { _TickEventHandler = value; }
        }

        private void TimerTickEventHandler()
        {
            // The action runs before the repeat check, so a one-shot timer still makes its single
            // call.
            if (_TickEventHandler != null) _TickEventHandler();
            if (_isRepeating == false) this.Stop();
        }
    }
}
