namespace SelviTor.GarsaRio
{
    /// <summary>
    /// The item that a layout event is about.
    /// </summary>
    public class FileLayout_DataItemEventArgs : ImageIDEventArgs
    {
        public IDataItem dataItem;
    }
}
