// Stand-in for the native engine (see Native.cs): what the drive knows of its disc at one moment.
using MediaType = SelviTor.GarsaRio.IDiscInfo.eMediaType;

namespace QUASAREN.BRADETOR
{
    internal unsafe struct IDiscInfo
    {
        public int m_eMediaType;
        public int m_bOpen;
        public int m_bErasable;
        public int m_eLastSessionStatus;
        public int m_eDiscStatus;
        public int m_eCDDiscType;
        public int m_nSessionCount;
        public int m_nFirstTrack;
        public int m_nLastTrack;

        /// <summary>
        /// The disc info of a rewritable DVD, or of an empty drive when disc is null. Every
        /// written session is complete; the disc is complete once closed.
        /// </summary>
        public static IDiscInfo* Create(Disc disc)
        {
            IDiscInfo* p = Native.Alloc<IDiscInfo>();
            p->m_eCDDiscType = (int)SelviTor.GarsaRio.IDiscInfo.eCDDiscType.dtUnknown;
            if (disc == null)
            {
                p->m_eDiscStatus = (int)SelviTor.GarsaRio.IDiscInfo.eDiscStatus.dsUnknown;
                return p;
            }
            p->m_eMediaType = (int)MediaType.mtDVDRW;
            p->m_bOpen = Native.Bool(!disc.Closed);
            p->m_bErasable = 1;
            p->m_nSessionCount = disc.SessionCount;
            p->m_eLastSessionStatus = (int)(disc.SessionCount == 0 ? SelviTor.GarsaRio.IDiscInfo.eSessionStatus.ssEmpty : SelviTor.GarsaRio.IDiscInfo.eSessionStatus.ssComplete);
            p->m_eDiscStatus = (int)(disc.Tracks.Count == 0 ? SelviTor.GarsaRio.IDiscInfo.eDiscStatus.dsEmpty
                : disc.Closed ? SelviTor.GarsaRio.IDiscInfo.eDiscStatus.dsComplete : SelviTor.GarsaRio.IDiscInfo.eDiscStatus.dsIncomplete);
            p->m_nFirstTrack = disc.Tracks.Count == 0 ? 0 : 1;
            p->m_nLastTrack = disc.Tracks.Count;
            return p;
        }

        public int IsOpen() { return m_bOpen; }
        public int GetMediaType() { return m_eMediaType; }
        public int IsErasable() { return m_bErasable; }
        public int GetLastSessionStatus() { return m_eLastSessionStatus; }
        public int GetDiscStatus() { return m_eDiscStatus; }
        public int GetCDDiscType() { return m_eCDDiscType; }
        public int GetFormatStatus() { return (int)SelviTor.GarsaRio.IDiscInfo.eBkFormatStatus.bfsNotFormatted; }
        public int GetSessionCount() { return m_nSessionCount; }
        public int GetFirstTrackNumber() { return m_nFirstTrack; }
        public int GetLastTrackNumber() { return m_nLastTrack; }

        public int IsCDMediaType()
        {
            MediaType t = (MediaType)m_eMediaType;
            return Native.Bool(t == MediaType.mtCDROM || t == MediaType.mtCDR || t == MediaType.mtCDRW);
        }

        public int IsDVDMediaType()
        {
            return Native.Bool(m_eMediaType >= (int)MediaType.mtDVDROM && m_eMediaType <= (int)MediaType.mtDVDPR_DUAL);
        }

        public int IsBDMediaType()
        {
            return Native.Bool(m_eMediaType >= (int)MediaType.mtBDR && m_eMediaType <= (int)MediaType.mtBDROM);
        }
    }
}
