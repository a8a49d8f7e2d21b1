// Stand-in helper for the Microsoft.Xna.Framework.Storage stand-ins: an IAsyncResult that is
// already complete when it is handed out, because there is no device selector UI and no slow device.
using System;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    internal sealed class CompletedAsyncResult : IAsyncResult
    {
        private object value;
        private ManualResetEvent waitHandle;

        public CompletedAsyncResult(object value)
        {
            this.value = value;
        }

        // what the matching End... call hands back
        public object Value
        {
            get { return value; }
        }

        // the game passes no state
        public object AsyncState
        {
            get { return null; }
        }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                // made on first request only; it is already signalled
                if (waitHandle == null)
                {
                    waitHandle = new ManualResetEvent(true);
                }
                return waitHandle;
            }
        }

        public bool CompletedSynchronously
        {
            get { return true; }
        }

        public bool IsCompleted
        {
            get { return true; }
        }
    }
}
