using System;

namespace SelviTor.GarsaRio
{
    /// <summary>
    /// Progress of an erase, in percent.
    /// </summary>
    public class OnEraseStatusEventArgs : EventArgs
    {
        /// <summary>
        /// The same values as the native erase status codes.
        /// </summary>
        public enum eEraseStatusCode
        {
            esEraseStarted = 0x00,
            esErasing = 0x01,
            esEraseComplete = 0x02
        };

        public eEraseStatusCode status;
        public int progress;
    }
}
