namespace SelviTor.GarsaRio
{
    /// <summary>
    /// A run of blocks that holds an item's data in an image or on a disc, as returned by
    /// IDataItem.GetExtent.
    /// </summary>
    public class Extent
    {
        private uint m_nFirstBlock;
        private ulong m_nLength;

        internal Extent(uint firstBlock, ulong length)
        {
            m_nFirstBlock = firstBlock;
            m_nLength = length;
        }

        /// <summary>
        /// The first block of the run.
        /// </summary>
        public uint FirstBlock
        {
            get { return m_nFirstBlock; }
        }

        /// <summary>
        /// The length of the run in bytes.
        /// </summary>
        public ulong Length
        {
            get { return m_nLength; }
        }
    }
}
