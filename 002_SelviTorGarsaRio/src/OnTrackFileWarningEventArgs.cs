namespace SelviTor.GarsaRio
{
    /// <summary>
    /// A track file that can't be used; ignoreWarning set by the handler lets the write go on.
    /// </summary>
    public class OnTrackFileWarningEventArgs : ImageIDEventArgs
    {
        public IFileError error;
        public int track;
        public bool ignoreWarning;
    }
}
