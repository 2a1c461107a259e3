/*
 * Wraps a System.Threading.Timer that calls the given handler, with itself as sender, first after
 * dueTime milliseconds and then every periodicRepeat milliseconds on a thread-pool thread, until
 * Stop or Dispose releases the timer.
 */
using System;
using System.Threading;

namespace ConfigStore
{
    class RepeatingTimer : IDisposable
    {
        TimerCallback timerCallback;
        EventHandler elapsedHandler;
        internal DateTime StartedAt;
        Timer timer;

        internal RepeatingTimer(uint dueTime, uint periodicRepeat, EventHandler elapsedHandler)
        {
            this.elapsedHandler = elapsedHandler;
            this.timerCallback = new TimerCallback(OnTimerFired);
            this.timer = new Timer(this.timerCallback, null, dueTime, periodicRepeat);
            this.StartedAt = DateTime.Now;
        }

        private void OnTimerFired(object state)
        {
            if (elapsedHandler != null)
                elapsedHandler(this, EventArgs.Empty);
        }

        #region IDisposable Members
        void IDisposable.Dispose()
        {
            Stop();
        }

        internal void Stop()
        {
            // Stop can be called more than once, because the first call nulls the timer and later
            // calls find null and do nothing.
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }

        #endregion
    }
}
