/*
 * Wraps a native disc info pointer, such as the one Device.GetDiscInfo returns, and offers only
 * reads. Booleans turn any nonzero native value into true, enum results are cast from native ints
 * by value so an unnamed number comes back unnamed, and counts and track numbers pass through
 * unchanged.
 */
using System.Runtime.InteropServices;

namespace SelviTor.GarsaRio
{
    internal class DiscInfo : IDiscInfo
    {
        /// <summary>
        /// Set once by the constructor; every method dereferences it.
        /// </summary>
        private unsafe QUASAREN.BRADETOR.IDiscInfo* m_pDiscInfo;

        public unsafe DiscInfo(QUASAREN.BRADETOR.IDiscInfo * pDiscInfo)
        {
            m_pDiscInfo = pDiscInfo;
        }

        public unsafe QUASAREN.BRADETOR.IDiscInfo* GetPointer()
        {
            return m_pDiscInfo;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsOpen()
        {
            // A native 2 reads as true just like 1.
            return m_pDiscInfo->IsOpen() != 0;
        }

        public virtual unsafe IDiscInfo.eMediaType GetMediaType()
        {
            // Cast by value; the same holds for the session, disc, CD type and format status
            // results below.
            return (IDiscInfo.eMediaType)m_pDiscInfo->GetMediaType();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsCDMediaType()
        {
            return m_pDiscInfo->IsCDMediaType() != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsDVDMediaType()
        {
            return m_pDiscInfo->IsDVDMediaType() != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsBDMediaType()
        {
            return m_pDiscInfo->IsBDMediaType() != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsErasable()
        {
            return m_pDiscInfo->IsErasable() != 0;
        }

        public virtual unsafe IDiscInfo.eSessionStatus GetLastSessionStatus()
        {
            return (IDiscInfo.eSessionStatus)m_pDiscInfo->GetLastSessionStatus();
        }

        public virtual unsafe IDiscInfo.eDiscStatus GetDiscStatus()
        {
            return (IDiscInfo.eDiscStatus)m_pDiscInfo->GetDiscStatus();
        }

        public virtual unsafe IDiscInfo.eCDDiscType GetCDDiscType()
        {
            return (IDiscInfo.eCDDiscType)m_pDiscInfo->GetCDDiscType();
        }

        public virtual unsafe IDiscInfo.eBkFormatStatus GetFormatStatus()
        {
            return (IDiscInfo.eBkFormatStatus)m_pDiscInfo->GetFormatStatus();
        }

        public virtual unsafe int GetSessionCount()
        {
            // The session count and the track numbers below are returned exactly as the native
            // side reports them.
            return m_pDiscInfo->GetSessionCount();
        }

        public virtual unsafe int GetFirstTrackNumber()
        {
            return m_pDiscInfo->GetFirstTrackNumber();
        }

        public virtual unsafe int GetLastTrackNumber()
        {
            return m_pDiscInfo->GetLastTrackNumber();
        }
    }
}
