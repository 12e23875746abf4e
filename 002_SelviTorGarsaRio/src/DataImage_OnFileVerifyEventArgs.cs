namespace SelviTor.GarsaRio
{
    /// <summary>
    /// Progress of one file's verify; cancel set by the handler stops the verify.
    /// </summary>
    public class DataImage_OnFileVerifyEventArgs : ImageIDEventArgs
    {
        /// <summary>
        /// The same values as the native verify status codes.
        /// </summary>
        public enum eFileVerifyStatusCode
        {
            fvsVerifying = 0x00,
            fvsFileMatched = 0x01,
            fvsFileMismatched = 0x02,
            fvsReadError = 0x03
        };

        public IDataItem dataItem;
        public ulong fileBytesCompared;
        public ulong fileBytesTotal;
        public eFileVerifyStatusCode fvStatus;
        public uint fileIndex;
        public uint fileCount;
        public bool cancel;
    }
}
