/*
 * Runs a subclass's Work on a new background STA thread, with GoAndWait blocking the caller until
 * that thread signals completion. If Work throws and DontRetryWorkOnFailed is false, it waits one
 * second and retries once; if the retry fails too, the first exception is shown in a message box.
 */
using System;
using System.Threading;

namespace ZaltaVex.Licensing.v3
{
    abstract class StaHelper
    {
        private ManualResetEvent _complete = new ManualResetEvent(false);
        private bool _dontRetryWorkOnFailed;

        protected abstract void Work();

        public void Go()
        {
            Thread t = new Thread(new ThreadStart(this.DoWork));
            t.SetApartmentState(ApartmentState.STA);
            // A background thread does not keep the process alive on exit.
            t.IsBackground = true;
            // The thread is named by ToString, which subclasses may override.
            t.Name = ToString();
            t.Start();
        }

        public void GoAndWait()
        {
            Go();
            _complete.WaitOne();
        }

        private void DoWork()
        {
            try
            {
                this.Work();
            }
            catch (Exception ex)
            {
                if (this._dontRetryWorkOnFailed)
                {
                    Elrora.Shared.MessageBoxEx.ShowException(ex);
                    return;
                }

                try
                {
                    Thread.Sleep(1000);
                    this.Work();
                }
                catch
                {
                    // The exception from the first attempt is shown, not the retry's.
                    Elrora.Shared.MessageBoxEx.ShowException(ex);
                }
            }
            finally
            {
                // Runs on every path, so GoAndWait callers are released.
                this._complete.Set();
            }
        }

        public bool DontRetryWorkOnFailed
        {
            get { return _dontRetryWorkOnFailed; }
            set { _dontRetryWorkOnFailed = value; }
        }
    }
}
