/*
 * Wraps a native data image and exposes its settings, file layout, errors and its write, save,
 * import and extract operations. The constructor registers one ManagedEventHandler with the image,
 * then builds layout, volume-info and boot-options wrappers from the image's native getters; the
 * getters below return those objects without asking the native image again. The event properties
 * only read and write the handler's delegate fields, so write, track-file, layout and verify
 * callbacks reach whichever delegates are set at the time. Methods that take IDevice or IDataItem
 * cast them to Device or DataItem to reach native pointers. Dispose(bool) releases the native
 * image once.
 */
using System;
using System.Runtime.InteropServices;

namespace SelviTor.GarsaRio
{
    internal partial class DataImage : IDataImage, IDisposable
    {
        /// <summary>
        /// The constructor sets these fields; Dispose(bool) releases the native image.
        /// </summary>
        private unsafe QUASAREN.BRADETOR.IDataImage* m_pImage;
        /// <summary>
        /// Handed out unchanged by GetFileLayout; its calls go to the layout pointer the image
        /// returned when this wrapper was built.
        /// </summary>
        private IFileLayout m_mpFileLayout;
        /// <summary>
        /// Handed out unchanged by GetVolumeInfo.
        /// </summary>
        private IVolumeInfo m_mpVolumeInfo;
        /// <summary>
        /// Handed out unchanged by GetBootOptions.
        /// </summary>
        private IBootOptions m_mpBootOptions;
        /// <summary>
        /// Serves all event properties of this image and is disposed together with the native
        /// image.
        /// </summary>
        private ManagedEventHandler m_ManagedHandler;

        /// <summary>
        /// Wraps a native image made by the engine; the image sends its events to this wrapper's
        /// handler.
        /// </summary>
        internal unsafe DataImage(QUASAREN.BRADETOR.IDataImage* pImage)
        {
            m_pImage = pImage;
            m_ManagedHandler = new ManagedEventHandler();
            // The handler is registered before the sub-wrappers are built; delegates set later
            // need no new registration, since the native image calls back into this one handler.
            m_pImage->SetEventHandler(m_ManagedHandler.GetNativeEventHandler());
            // Each native getter is called only here, so the three wrappers are made once per
            // image.
            m_mpFileLayout = new FileLayout(m_pImage->GetFileLayout());
            m_mpVolumeInfo = new VolumeInfo(m_pImage->GetVolumeInfo());
            m_mpBootOptions = new BootOptions(m_pImage->GetBootOptions());
        }

        public unsafe QUASAREN.BRADETOR.IDataImage* GetPointer()
        {
            return m_pImage;
        }

        /// <summary>
        /// Assigning replaces any earlier delegate instead of adding to it; null makes the handler
        /// skip the event.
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
        /// All five item events share one args object inside the handler, so a delegate that keeps
        /// the args sees them overwritten by the next item event.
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
        /// This property stores the replace-file delegate; that delegate may change the args'
        /// replace flag, and the handler writes it back to the native caller as 1 or 0.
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

        /// <summary>
        /// The reset delegate receives args holding only the image ID.
        /// </summary>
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

        /// <summary>
        /// The delegate may set the args' cancel flag; the handler writes it back to the native
        /// caller as 1 or 0.
        /// </summary>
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

        public virtual unsafe bool DVDVideoMode
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Any nonzero native value reads as true.
                return m_pImage->GetDVDVideoMode() != 0;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                // True is written as 1 and false as 0.
                m_pImage->SetDVDVideoMode(value ? 1 : 0);
            }
        }

        public virtual unsafe bool Mode2XA
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_pImage->GetMode2XA() != 0;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_pImage->SetMode2XA(value ? 1 : 0);
            }
        }

        public virtual unsafe bool UseLongJolietNames
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_pImage->GetUseLongJolietNames() != 0;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_pImage->SetUseLongJolietNames(value ? 1 : 0);
            }
        }

        public virtual unsafe IDataImage.eVolumeType VolumeType
        {
            get
            {
                // Cast by value; DynamicDataImage and ImportDiscSession use the same eVolumeType.
                return (IDataImage.eVolumeType)m_pImage->GetVolumeType();
            }
            set
            {
                m_pImage->SetVolumeType((int)value);
            }
        }

        public virtual unsafe IDataImage.eISOLevel ISOLevel
        {
            get
            {
                // A native number the enum does not name comes back as an unnamed eISOLevel value.
                return (IDataImage.eISOLevel)m_pImage->GetISOLevel();
            }
            set
            {
                m_pImage->SetISOLevel((int)value);
            }
        }

        public virtual unsafe bool UseVersionDelimiter
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_pImage->GetUseVersionDelimiter() != 0;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_pImage->SetUseVersionDelimiter(value ? 1 : 0);
            }
        }

        public virtual unsafe bool UseFileDates
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_pImage->GetUseFileDates() != 0;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_pImage->SetUseFileDates(value ? 1 : 0);
            }
        }

        public virtual unsafe bool IsImported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Read-only; the value comes from the native image.
                return m_pImage->GetIsImported() != 0;
            }
        }

        public virtual unsafe IDataImage.eDataWriteMode DataWriteMode
        {
            get
            {
                // Cast by value from the native int; the setter sends the enum's number.
                return (IDataImage.eDataWriteMode)m_pImage->GetDataWriteMode();
            }
            set
            {
                m_pImage->SetDataWriteMode((int)value);
            }
        }

        public virtual unsafe uint WriteSpeed
        {
            get
            {
                return m_pImage->GetWriteSpeed();
            }
            set
            {
                m_pImage->SetWriteSpeed(value);
            }
        }

        public virtual unsafe bool CloseDisc
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_pImage->GetCloseDisc() != 0;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_pImage->SetCloseDisc(value ? 1 : 0);
            }
        }

        public virtual unsafe bool TestMode
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_pImage->GetTestMode() != 0;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_pImage->SetTestMode(value ? 1 : 0);
            }
        }

        public virtual unsafe bool BufferProtect
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_pImage->GetBufferProtect() != 0;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_pImage->SetBufferProtect(value ? 1 : 0);
            }
        }

        public virtual unsafe bool VerifyData
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_pImage->GetVerifyData() != 0;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_pImage->SetVerifyData(value ? 1 : 0);
            }
        }

        public virtual unsafe bool CacheMode
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_pImage->GetCacheMode() != 0;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_pImage->SetCacheMode(value ? 1 : 0);
            }
        }

        public virtual unsafe string CacheFolder
        {
            get
            {
                // A null native pointer gives a null string.
                return Marshal.PtrToStringUni(new IntPtr(m_pImage->GetCacheFolder()));
            }
            set
            {
                // The folder path is pinned only for the setter call; a null string passes a null
                // pointer.
                fixed (char* p = value)
                {
                    m_pImage->SetCacheFolder(p);
                }
            }
        }

        public virtual unsafe uint ImageID
        {
            get
            {
                return m_pImage->GetImageID();
            }
            set
            {
                m_pImage->SetImageID(value);
            }
        }

        /// <summary>
        /// Returns the wrapper that the constructor stored.
        /// </summary>
        public virtual IFileLayout GetFileLayout()
        {
            return m_mpFileLayout;
        }

        public virtual IVolumeInfo GetVolumeInfo()
        {
            // The same object on every call, so setting its properties writes to this image's
            // native volume info.
            return m_mpVolumeInfo;
        }

        public virtual IBootOptions GetBootOptions()
        {
            // The same object on every call, whether or not SetBootable has enabled boot.
            return m_mpBootOptions;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsBootable()
        {
            return m_pImage->IsBootable() != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool SetBootable([MarshalAs(UnmanagedType.U1)] bool enableBoot)
        {
            // The flag goes as 1 or 0, and any nonzero native result means true.
            return m_pImage->SetBootable(enableBoot ? 1 : 0) != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool AddDVDVideoLayout(string videoTSFolder)
        {
            // The folder path is pinned for the call; a null path passes a null pointer.
            fixed (char* p = videoTSFolder)
            {
                return m_pImage->AddDVDVideoLayout(p) != 0;
            }
        }

        public virtual unsafe IWriteError GetWriteError()
        {
            // Builds a new WriteError wrapper on each call.
            return new WriteError(m_pImage->GetWriteError());
        }

        public virtual unsafe IImportError GetImportError()
        {
            // Builds a new ImportError wrapper on each call.
            return new ImportError(m_pImage->GetImportError());
        }

        public virtual unsafe IDVDLayoutError GetDVDLayoutError()
        {
            // Builds a new DVDLayoutError wrapper on each call.
            return new DVDLayoutError(m_pImage->GetDVDLayoutError());
        }

        public virtual unsafe uint GetBlockSize()
        {
            return m_pImage->GetBlockSize();
        }

        public virtual unsafe uint GetImageSizeBlocks()
        {
            // Blocks come back as uint and bytes as ulong, both read from the native image on each
            // call.
            return m_pImage->GetImageSizeBlocks();
        }

        public virtual unsafe ulong GetImageSizeBytes()
        {
            return m_pImage->GetImageSizeBytes();
        }

        public virtual unsafe void CancelWrite()
        {
            m_pImage->CancelWrite();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool WriteDisc(IDevice device)
        {
            // The device must be this library's Device class: another IDevice implementation
            // throws InvalidCastException, and null throws NullReferenceException at GetPointer.
            return m_pImage->WriteDisc(((Device)device).GetPointer()) != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool WriteDiscFromImageFile(string imageFilePath, IDevice device)
        {
            fixed (char* p = imageFilePath)
            {
                // The file path is pinned and the device pointer is taken in the same call; the
                // device cast rules above hold here too.
                return m_pImage->WriteDiscFromImageFile(p, ((Device)device).GetPointer()) != 0;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool SaveImageFile(string outputPath)
        {
            fixed (char* p = outputPath)
            {
                // The output path is pinned for the call; a nonzero native result means true.
                return m_pImage->SaveImageFile(p) != 0;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool ImportDiscSession(IDevice device, IDataImage.eVolumeType type, int session)
        {
            // The volume type is sent as its number and the session index is passed unchanged.
            return m_pImage->ImportDiscSession(((Device)device).GetPointer(), (int)type, session) != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool ImportImageFile(string imageFilePath)
        {
            fixed (char* p = imageFilePath)
            {
                return m_pImage->ImportImageFile(p) != 0;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool ExtractFileItem(string outputPath, IDataItem file)
        {
            fixed (char* p = outputPath)
            {
                // The item must be a DataItem; a null item throws NullReferenceException at
                // GetPointer before any native call.
                return m_pImage->ExtractFileItem(p, ((DataItem)file).GetPointer()) != 0;
            }
        }

        /// <summary>
        /// Releases the native image, with its layout and items; the event handler's Dispose releases
        /// nothing, so its native handler stays allocated.
        /// </summary>
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            // The null check turns a second Dispose into a no-op; with bDisposing false, as a
            // finalizer would pass, nothing is released.
            if (bDisposing && m_pImage != null)
            {
                m_pImage->Release();
                // Cleared right after Release, so a repeat call cannot release the native image
                // twice.
                m_pImage = null;
                m_ManagedHandler.Dispose();
            }
        }

        public void Dispose()
        {
            // Cleanup runs with true, and finalization is then suppressed for this object.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
