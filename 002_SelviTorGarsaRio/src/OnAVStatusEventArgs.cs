namespace SelviTor.GarsaRio
{
    /// <summary>
    /// Progress of decoding an audio file; cancel set by the handler stops the write.
    /// </summary>
    public class OnAVStatusEventArgs : ImageIDEventArgs
    {
        /// <summary>
        /// The same values as the native audio/video status codes.
        /// </summary>
        public enum eAVStatusCode
        {
            avsDecodeStarted = 0x00,
            avsDecoding = 0x01,
            avsDecodeComplete = 0x02
        };

        public eAVStatusCode status;
        public string filename;
        public int progress;
        public int track;
        public bool cancel;
    }
}
