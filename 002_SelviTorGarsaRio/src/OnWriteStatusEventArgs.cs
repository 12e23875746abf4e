namespace SelviTor.GarsaRio
{
    /// <summary>
    /// The write's progress; cancel set by the handler stops the write.
    /// </summary>
    public class OnWriteStatusEventArgs : ImageIDEventArgs
    {
        public IWriteStatus status;
        public bool cancel;
    }
}
