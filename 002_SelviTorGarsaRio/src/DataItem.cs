using System;

namespace SelviTor.GarsaRio
{
    /// <summary>
    /// Thin holder for a native data item pointer; SetPointer lets the same wrapper be pointed at
    /// another item.
    /// </summary>
    internal class DataItem : IDataItem
    {
        private unsafe QUASAREN.BRADETOR.IDataItem* m_pItem;

        public unsafe DataItem(QUASAREN.BRADETOR.IDataItem * pItem)
        {
           m_pItem = pItem;
        }

        public unsafe QUASAREN.BRADETOR.IDataItem* GetPointer()
        {
            return m_pItem;
        }

        public unsafe void SetPointer(QUASAREN.BRADETOR.IDataItem* pItem)
        {
            m_pItem = pItem;
        }

        /// <summary>
        /// Instance data is not stored: the setter drops the value and the getter always returns a
        /// zero pointer.
        /// </summary>
        public virtual void SetInstanceData(IntPtr pData)
        {

        }

        public virtual IntPtr GetInstanceData()
        {
            IntPtr pData = new IntPtr(0);
            return pData;
        }
    }
}
