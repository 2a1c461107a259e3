using System;
using System.Threading;

namespace ConfigStore
{
    class RepeatingTimer : IDisposable
    {
        TimerCallback publicTimerCallback;
        EventHandler publicEventHandler;
        internal DateTime StartedAt;
        Timer privateTimer;

        internal RepeatingTimer(uint dueTime, uint periodicRepeat, EventHandler publicEventHandler)
        {
            this.publicEventHandler = publicEventHandler;
            this.publicTimerCallback = new TimerCallback(OnHighResTimerFired);
            this.privateTimer = new Timer(this.publicTimerCallback, null, dueTime, periodicRepeat);
            this.StartedAt = DateTime.Now;
        }

        private void OnHighResTimerFired(object state)
        {
            if (publicEventHandler != null)
                publicEventHandler(this, EventArgs.Empty);
        }

        #region IDisposable Members
        void IDisposable.Dispose()
        {
            Stop();
        }

        internal void Stop()
        {
            if (privateTimer != null)
            {
                privateTimer.Dispose();
                privateTimer = null;
            }
        }

        #endregion
    }
}
