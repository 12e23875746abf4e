using System;
using System.Runtime.InteropServices;

namespace SelviTor.GarsaRio
{
    /// <summary>
    /// Represents the table of contents of the recording medium
    /// </summary>
    public class Toc : IDisposable
    {
        unsafe QUASAREN.BRADETOR.IToc* m_pToc;

        /// <summary>
        /// Default constructor
        /// </summary>
        public unsafe Toc()
        {
            m_pToc = null;
            m_pToc = Module1.NMSDVDTocCreateInstance();
        }

        internal unsafe QUASAREN.BRADETOR.IToc* GetPointer()
        {
            return m_pToc;
        }

        /// <summary>
        /// The first track on the disc, as read by IDevice.ReadToc
        /// </summary>
        public unsafe int FirstTrack
        {
            get { return m_pToc->GetFirstTrack(); }
        }

        /// <summary>
        /// The last track on the disc, as read by IDevice.ReadToc
        /// </summary>
        public unsafe int LastTrack
        {
            get { return m_pToc->GetLastTrack(); }
        }

        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            if (m_pToc != null)
            {
                m_pToc->Release();
                m_pToc = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
