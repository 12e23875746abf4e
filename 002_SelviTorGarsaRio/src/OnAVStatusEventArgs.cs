namespace SelviTor.GarsaRio
{
    /// <summary>
    /// Progress of decoding an audio file; cancel set by the handler stops the write.
    /// </summary>
    public class OnAVStatusEventArgs : ImageIDEventArgs
    {
        public string filename;
        public int progress;
        public int track;
        public bool cancel;
    }
}
