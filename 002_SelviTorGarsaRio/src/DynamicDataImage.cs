/*
 * Wraps a native dynamic data image: volume and boot settings, file-layout events, and session
 * calls that write files to a device. OpenDiscSession takes a Device; CreateDataFile returns an
 * item that WriteDataFile and CloseDataFile take back; CloseDiscSession passes the closeDisc flag.
 * The constructor registers one ManagedEventHandler and builds layout, volume-info and
 * boot-options wrappers once, and the getters return those same objects. Only the layout delegates
 * are exposed here, though the handler holds others. Dispose(bool) releases the native image once.
 */
using System;
using System.Runtime.InteropServices;

namespace SelviTor.GarsaRio
{
    internal partial class DynamicDataImage : IDynamicDataImage, IDisposable
    {
        /// <summary>
        /// The constructor sets these fields; Dispose(bool) releases the native image.
        /// </summary>
        private unsafe QUASAREN.BRADETOR.IDynamicDataImage* m_pImage;
        /// <summary>
        /// Handed out unchanged by GetFileLayout.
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
        /// Serves the layout event properties and is disposed together with the native image.
        /// </summary>
        private ManagedEventHandler m_ManagedHandler;

        /// <summary>
        /// Wraps a native image made by the engine; the image sends its layout events to this
        /// wrapper's handler.
        /// </summary>
        internal unsafe DynamicDataImage(QUASAREN.BRADETOR.IDynamicDataImage* pImage)
        {
            m_pImage = pImage;
            m_ManagedHandler = new ManagedEventHandler();
            // Registered before the sub-wrappers are built; later delegate changes need no new
            // registration.
            m_pImage->SetEventHandler(m_ManagedHandler.GetNativeEventHandler());
            // Each native getter is called only here, so the three wrappers are made once per
            // image.
            m_mpFileLayout = new FileLayout(m_pImage->GetFileLayout());
            m_mpVolumeInfo = new VolumeInfo(m_pImage->GetVolumeInfo());
            m_mpBootOptions = new BootOptions(m_pImage->GetBootOptions());
        }

        public unsafe QUASAREN.BRADETOR.IDynamicDataImage* GetPointer()
        {
            return m_pImage;
        }

        /// <summary>
        /// Assigning replaces any earlier delegate; null makes the handler skip the event. All item
        /// events share one args object, overwritten on each event.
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
        /// Stores the replace-file delegate; its change to the args' replace flag goes back to the
        /// native caller as 1 or 0.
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

        public virtual unsafe bool BufferProtect
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Any nonzero native value reads as true; the setter writes 1 or 0.
                return m_pImage->GetBufferProtect() != 0;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_pImage->SetBufferProtect(value ? 1 : 0);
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

        public virtual unsafe IDynamicDataImage.eDynamicWriteMode DynamicWriteMode
        {
            get
            {
                // Cast by value; the setter sends the enum's number.
                return (IDynamicDataImage.eDynamicWriteMode)m_pImage->GetDynamicWriteMode();
            }
            set
            {
                m_pImage->SetDynamicWriteMode((int)value);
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
                // Uses the eVolumeType declared on IDataImage, the same enum DataImage and
                // ImportDiscSession use.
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

        public virtual IFileLayout GetFileLayout()
        {
            // Returns the same object on every call.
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

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsBootable()
        {
            return m_pImage->IsBootable() != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool SetBootable([MarshalAs(UnmanagedType.U1)] bool enableBoot)
        {
            // The flag goes as 1 or 0; any nonzero native result means true.
            return m_pImage->SetBootable(enableBoot ? 1 : 0) != 0;
        }

        public virtual unsafe IWriteError GetWriteError()
        {
            // Builds a new WriteError wrapper on each call.
            return new WriteError(m_pImage->GetWriteError());
        }

        public virtual unsafe IImportError GetImportError()
        {
            return new ImportError(m_pImage->GetImportError());
        }

        public virtual unsafe uint GetBlockSize()
        {
            return m_pImage->GetBlockSize();
        }

        public virtual unsafe uint GetCurrentSizeBlocks()
        {
            // Read from the native image on each call, blocks as uint and bytes as ulong.
            return m_pImage->GetCurrentSizeBlocks();
        }

        public virtual unsafe ulong GetCurrentSizeBytes()
        {
            return m_pImage->GetCurrentSizeBytes();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool ImportDiscSession(IDevice device, IDataImage.eVolumeType type, Int32 session)
        {
            // The device must be this library's Device class: another IDevice throws
            // InvalidCastException, and null throws NullReferenceException at GetPointer.
            return m_pImage->ImportDiscSession(((Device)device).GetPointer(), (int)type, session) != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool OpenDiscSession(IDevice device)
        {
            // Same device rule; any nonzero native result means true.
            return m_pImage->OpenDiscSession(((Device)device).GetPointer()) != 0;
        }

        /// <summary>
        /// The box holds a DateTime; null comes back when no session is open.
        /// </summary>
        public virtual unsafe IDataItem CreateDataFile(string imagePath, ValueType fileDateTime)
        {
            fixed (char* p = imagePath)
            {
                // The box must hold a DateTime, else InvalidCastException, or
                // NullReferenceException for null; ToFileTime treats it as local time. Wrap turns
                // a null native item into null.
                return DataItem.Wrap(m_pImage->CreateDataFile(p, ((DateTime)fileDateTime).ToFileTime()));
            }
        }

        public virtual unsafe uint WriteDataFile(IDataItem file, byte[] byteArray, uint bufferSize)
        {
            // The array is pinned only for the call; a null or empty array passes a null pointer.
            // bufferSize and the returned uint pass through unchanged.
            fixed (byte* p = byteArray)
            {
                // The file must be a DataItem; a null file throws NullReferenceException at
                // GetPointer.
                return m_pImage->WriteDataFile(((DataItem)file).GetPointer(), p, bufferSize);
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool CloseDataFile(IDataItem file)
        {
            // Same item rule as WriteDataFile.
            return m_pImage->CloseDataFile(((DataItem)file).GetPointer()) != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool CloseDiscSession([MarshalAs(UnmanagedType.U1)] bool closeDisc)
        {
            // The flag goes as 1 or 0.
            return m_pImage->CloseDiscSession(closeDisc ? 1 : 0) != 0;
        }

        /// <summary>
        /// Releases the native image, with its layout, items and data files; the event handler's Dispose
        /// releases nothing, so its native handler stays allocated.
        /// </summary>
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            // The null check turns a second Dispose into a no-op; with bDisposing false nothing is
            // released.
            if (bDisposing && m_pImage != null)
            {
                m_pImage->Release();
                // Cleared right after Release, so a repeat call cannot release the native image
                // twice.
                m_pImage = null;
                m_ManagedHandler.Dispose();
            }
        }

        /// <summary>
        /// Cleanup happens in Dispose(true); finalization is suppressed afterwards.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
