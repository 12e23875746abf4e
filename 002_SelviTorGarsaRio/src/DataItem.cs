/*
 * Wraps one native data item, a file or folder of an image layout, and reads its names, paths,
 * dates, size, extents and sub-items. Wrap turns a null native pointer into null, so parent and
 * sub-item lookups can return null, while the constructor accepts any pointer. Other wrappers pass
 * the native item on through GetPointer, and SetPointer retargets this wrapper in place.
 */
using System;
using System.Runtime.InteropServices;

namespace SelviTor.GarsaRio
{
    internal class DataItem : IDataItem
    {
        /// <summary>
        /// The only state; every member dereferences it without a null check.
        /// </summary>
        private unsafe QUASAREN.BRADETOR.IDataItem* m_pItem;

        public unsafe DataItem(QUASAREN.BRADETOR.IDataItem * pItem)
        {
           m_pItem = pItem;
        }

        /// <summary>
        /// A wrapper for the item, or null where the native side returned no item.
        /// </summary>
        internal static unsafe IDataItem Wrap(QUASAREN.BRADETOR.IDataItem* pItem)
        {
            // Callers use this instead of the constructor where the native side may return no
            // item.
            return pItem == null ? null : new DataItem(pItem);
        }

        public unsafe QUASAREN.BRADETOR.IDataItem* GetPointer()
        {
            return m_pItem;
        }

        public unsafe void SetPointer(QUASAREN.BRADETOR.IDataItem* pItem)
        {
            // Replaces the pointer without releasing or checking the old one; later calls go to
            // the new item.
            m_pItem = pItem;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsFolder()
        {
            return m_pItem->IsFolder() != 0;
        }

        public virtual unsafe IDataItem GetParentFolder()
        {
            return Wrap(m_pItem->GetParentFolder());
        }

        /// <summary>
        /// The box holds a DateTime; the native item keeps it as a file time.
        /// </summary>
        public virtual unsafe ValueType GetFileTime()
        {
            // FromFileTime converts the file time (100 ns units) to local time and throws
            // ArgumentOutOfRangeException for a negative value.
            return DateTime.FromFileTime(m_pItem->GetFileTime());
        }

        public virtual unsafe void SetFileTime(ValueType fileDateTime)
        {
            // The box must hold a DateTime: another type throws InvalidCastException and null
            // throws NullReferenceException. ToFileTime treats the value as local time, so one
            // second later stores 10,000,000 more units.
            m_pItem->SetFileTime(((DateTime)fileDateTime).ToFileTime());
        }

        public virtual unsafe void SetIsHidden([MarshalAs(UnmanagedType.U1)] bool hidden)
        {
            m_pItem->SetIsHidden(hidden ? 1 : 0);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool GetIsHidden()
        {
            return m_pItem->GetIsHidden() != 0;
        }

        public virtual unsafe string GetSourceFilePath()
        {
            // Each path and name getter gives null when the native pointer is null.
            return Marshal.PtrToStringUni(new IntPtr(m_pItem->GetSourceFilePath()));
        }

        public virtual unsafe string GetImagePath()
        {
            return Marshal.PtrToStringUni(new IntPtr(m_pItem->GetImagePath()));
        }

        public virtual unsafe string GetImageName()
        {
            return Marshal.PtrToStringUni(new IntPtr(m_pItem->GetImageName()));
        }

        public virtual unsafe string GetISOName()
        {
            return Marshal.PtrToStringUni(new IntPtr(m_pItem->GetISOName()));
        }

        public virtual unsafe string GetJolietName()
        {
            return Marshal.PtrToStringUni(new IntPtr(m_pItem->GetJolietName()));
        }

        public virtual unsafe string GetUDFName()
        {
            return Marshal.PtrToStringUni(new IntPtr(m_pItem->GetUDFName()));
        }

        public virtual unsafe string GetPreviousImagePath()
        {
            return Marshal.PtrToStringUni(new IntPtr(m_pItem->GetPreviousImagePath()));
        }

        /// <summary>
        /// The pointer is kept by the native item and handed back by GetInstanceData.
        /// </summary>
        public virtual unsafe void SetInstanceData(IntPtr pData)
        {
            m_pItem->SetInstanceData(pData.ToPointer());
        }

        public virtual unsafe IntPtr GetInstanceData()
        {
            return new IntPtr(m_pItem->GetInstanceData());
        }

        public virtual unsafe ulong GetFileSize()
        {
            return m_pItem->GetFileSize();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsImported()
        {
            return m_pItem->IsImported() != 0;
        }

        public virtual unsafe int GetExtentCount()
        {
            return m_pItem->GetExtentCount();
        }

        public virtual unsafe Extent GetExtent(int index)
        {
            uint nFirstBlock;
            ulong nLength;
            // The native call writes the first block and length into these two locals through
            // their addresses; the index is not range-checked here.
            m_pItem->GetExtent(index, &nFirstBlock, &nLength);
            return new Extent(nFirstBlock, nLength);
        }

        public virtual unsafe uint GetSubItemCount()
        {
            return m_pItem->GetSubItemCount();
        }

        public virtual unsafe IDataItem GetSubItem(UInt32 index)
        {
            // Null comes back when the native item has no sub-item at this index.
            return Wrap(m_pItem->GetSubItem(index));
        }
    }
}
