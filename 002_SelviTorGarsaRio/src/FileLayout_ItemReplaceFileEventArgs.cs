namespace SelviTor.GarsaRio
{
    /// <summary>
    /// An item whose image path is taken by a new source file; replace is the handler's answer.
    /// </summary>
    public class FileLayout_ItemReplaceFileEventArgs : FileLayout_DataItemEventArgs
    {
        public string newSourcePath;
        public bool replace;
    }
}
