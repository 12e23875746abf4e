using System;

namespace SelviTor.GarsaRio
{
    internal partial class DynamicDataImage : IDynamicDataImage, IDisposable
    {
        /// <summary>
        /// The other part of this partial class sets these fields and defines Dispose(bool).
        /// </summary>
        private unsafe QUASAREN.BRADETOR.IDynamicDataImage* m_pImage;
        private IFileLayout m_mpFileLayout;
        private IVolumeInfo m_mpVolumeInfo;
        private IBootOptions m_mpBootOptions;
        /// <summary>
        /// Only file-layout events are exposed here; this image has no write or verify event
        /// properties.
        /// </summary>
        private ManagedEventHandler m_ManagedHandler;

        public unsafe QUASAREN.BRADETOR.IDynamicDataImage* GetPointer()
        {
            return m_pImage;
        }

        /// <summary>
        /// Each property replaces the single stored delegate; assigning null turns that event off.
        /// </summary>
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
        /// Named with "EnumEvent", but it sets the replace-file handler; the name is kept so it
        /// matches the interface.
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
        /// Returns the stored wrapper as is, without creating a new one on each call.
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
        /// Cleanup happens in Dispose(true) in the other part; finalization is suppressed
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
