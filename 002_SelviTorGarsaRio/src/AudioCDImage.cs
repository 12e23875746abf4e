namespace SelviTor.GarsaRio
{
    /// <summary>
    /// Wraps a native audio CD image; each instance has its own ManagedEventHandler, so handlers
    /// set here do not reach other images.
    /// </summary>
    internal class AudioCDImage : IAudioCDImage
    {
        private unsafe QUASAREN.BRADETOR.IAudioCDImage* m_pImage;
        private ManagedEventHandler m_ManagedHandler;

        public unsafe AudioCDImage(QUASAREN.BRADETOR.IAudioCDImage* pImage)
        {
            m_pImage = pImage;
            m_ManagedHandler = new ManagedEventHandler();
        }

        public unsafe QUASAREN.BRADETOR.IAudioCDImage* GetPointer()
        {
            return m_pImage;
        }

        /// <summary>
        /// Each event property reads and writes one delegate field on the private handler;
        /// assigning replaces the previous subscriber.
        /// </summary>
        public virtual OnWriteStatusEventHandler OnWriteStatusEvent
        {
            get
            {
                return m_ManagedHandler.m_OnWriteStatusEventHandler;
            }
            set
            {
                m_ManagedHandler.m_OnWriteStatusEventHandler = value;
            }
        }

        public virtual OnTrackFileWarningEventHandler OnTrackFileWarningEvent
        {
            get
            {
                return m_ManagedHandler.m_OnTrackFileWarningEventHandler;
            }
            set
            {
                m_ManagedHandler.m_OnTrackFileWarningEventHandler = value;
            }
        }

        public virtual OnTrackFileStatusEventHandler OnTrackFileStatusEvent
        {
            get
            {
                return m_ManagedHandler.m_OnTrackFileStatusEventHandler;
            }
            set
            {
                m_ManagedHandler.m_OnTrackFileStatusEventHandler = value;
            }
        }

        public virtual OnWriteErrorEventHandler OnWriteErrorEvent
        {
            get
            {
                return m_ManagedHandler.m_OnWriteErrorEventHandler;
            }
            set
            {
                m_ManagedHandler.m_OnWriteErrorEventHandler = value;
            }
        }

        /// <summary>
        /// The handler receives the filename, progress and track, and may set cancel to stop the
        /// operation.
        /// </summary>
        public virtual OnAVStatusEventHandler OnAVStatusEvent
        {
            get
            {
                return m_ManagedHandler.m_OnAVStatusEventHandler;
            }
            set
            {
                m_ManagedHandler.m_OnAVStatusEventHandler = value;
            }
        }
    }
}
