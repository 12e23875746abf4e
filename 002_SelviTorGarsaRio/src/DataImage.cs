using System;

namespace SelviTor.GarsaRio
{
    internal partial class DataImage : IDataImage, IDisposable
    {
        /// <summary>
        /// The other part of this partial class sets these fields and defines Dispose(bool).
        /// </summary>
        private unsafe QUASAREN.BRADETOR.IDataImage* m_pImage;
        /// <summary>
        /// Returned as stored by GetFileLayout, so callers share one wrapper rather than getting a
        /// new one each time.
        /// </summary>
        private IFileLayout m_mpFileLayout;
        private IVolumeInfo m_mpVolumeInfo;
        private IBootOptions m_mpBootOptions;
        /// <summary>
        /// Shared by every event property below; all write and verify callbacks for this image are
        /// sent through it.
        /// </summary>
        private ManagedEventHandler m_ManagedHandler;

        public unsafe QUASAREN.BRADETOR.IDataImage* GetPointer()
        {
            return m_pImage;
        }

        /// <summary>
        /// Assigning replaces the single stored delegate; combine delegates before assigning if
        /// more than one listener is needed.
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

        public virtual FileLayout_OnItemAddedEventHandler FileLayout_OnItemAddedEvent
        {
            get
            {
                return m_ManagedHandler.m_FileLayout_OnItemAddedEventHandler;
            }
            set
            {
                m_ManagedHandler.m_FileLayout_OnItemAddedEventHandler = value;
            }
        }

        public virtual FileLayout_OnItemRemovedEventHandler FileLayout_OnItemRemovedEvent
        {
            get
            {
                return m_ManagedHandler.m_FileLayout_OnItemRemovedEventHandler;
            }
            set
            {
                m_ManagedHandler.m_FileLayout_OnItemRemovedEventHandler = value;
            }
        }

        public virtual FileLayout_OnItemRenamedEventHandler FileLayout_OnItemRenamedEvent
        {
            get
            {
                return m_ManagedHandler.m_FileLayout_OnItemRenamedEventHandler;
            }
            set
            {
                m_ManagedHandler.m_FileLayout_OnItemRenamedEventHandler = value;
            }
        }

        public virtual FileLayout_OnItemImagePathChangedEventHandler FileLayout_OnItemImagePathChangedEvent
        {
            get
            {
                return m_ManagedHandler.m_FileLayout_OnItemImagePathChangedEventHandler;
            }
            set
            {
                m_ManagedHandler.m_FileLayout_OnItemImagePathChangedEventHandler = value;
            }
        }

        public virtual FileLayout_OnItemEnumEventHandler FileLayout_OnItemEnumEvent
        {
            get
            {
                return m_ManagedHandler.m_FileLayout_OnItemEnumEventHandler;
            }
            set
            {
                m_ManagedHandler.m_FileLayout_OnItemEnumEventHandler = value;
            }
        }

        /// <summary>
        /// The property name ends in "EnumEvent", but it sets the replace-file handler, not the
        /// enum handler.
        /// </summary>
        public virtual FileLayout_OnItemReplaceFileEventHandler FileLayout_OnItemReplaceFileEnumEvent
        {
            get
            {
                return m_ManagedHandler.m_FileLayout_OnItemReplaceFileEventHandler;
            }
            set
            {
                m_ManagedHandler.m_FileLayout_OnItemReplaceFileEventHandler = value;
            }
        }

        public virtual FileLayout_OnLayoutResetEventHandler FileLayout_OnLayoutResetEvent
        {
            get
            {
                return m_ManagedHandler.m_FileLayout_OnLayoutResetEventHandler;
            }
            set
            {
                m_ManagedHandler.m_FileLayout_OnLayoutResetEventHandler = value;
            }
        }

        /// <summary>
        /// The verify events run in this order: start, then one call per file with progress and a
        /// cancel flag, then complete with the match count.
        /// </summary>
        public virtual OnFileVerifyStartEventHandler OnFileVerifyStartEvent
        {
            get
            {
                return m_ManagedHandler.m_OnFileVerifyStartEventHandler;
            }
            set
            {
                m_ManagedHandler.m_OnFileVerifyStartEventHandler = value;
            }
        }

        public virtual OnFileVerifyEventHandler OnFileVerifyEvent
        {
            get
            {
                return m_ManagedHandler.m_OnFileVerifyEventHandler;
            }
            set
            {
                m_ManagedHandler.m_OnFileVerifyEventHandler = value;
            }
        }

        public virtual OnFileVerifyCompleteEventHandler OnFileVerifyCompleteEvent
        {
            get
            {
                return m_ManagedHandler.m_OnFileVerifyCompleteEventHandler;
            }
            set
            {
                m_ManagedHandler.m_OnFileVerifyCompleteEventHandler = value;
            }
        }

        /// <summary>
        /// Returns the stored wrapper, which may be null if the other part never set it.
        /// </summary>
        public virtual IFileLayout GetFileLayout()
        {
            return m_mpFileLayout;
        }

        public virtual IVolumeInfo GetVolumeInfo()
        {
            return m_mpVolumeInfo;
        }

        public virtual IBootOptions GetBootOptions()
        {
            return m_mpBootOptions;
        }

        /// <summary>
        /// Standard dispose pattern: the real cleanup happens in Dispose(true), and finalization is
        /// then suppressed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
