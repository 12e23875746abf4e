/*
 * Bridges native engine callbacks to managed delegates. The constructor allocates an unmanaged
 * NativeEventHandler and stores one GCHandle to this object in five sink slots; image and device
 * wrappers register that block with their native objects and expose the public delegate fields as
 * properties. Each On* callback checks its delegate, fills a reusable args object and calls the
 * delegate with this object as sender. Where a native int flag is passed in (cancel, replace,
 * ignore warning), the args' value is copied back through that pointer as 1 or 0. Each wrapper
 * creates its own instance.
 */
using System;
using System.Runtime.InteropServices;

namespace SelviTor.GarsaRio
{
    //
    // Attaches the native event handlers to their managed counterparts.
    // 
    // The native event handlers are created and "wired up" so any call to an event will invoke 
    // the managed function directly.
    //
    internal class ManagedEventHandler : IDisposable
    {
        /// <summary>
        /// Raw pointer to the native handler struct, made by the constructor.
        /// </summary>
        readonly unsafe NativeEventHandler * m_NativeEventHandler;

        /// <summary>
        /// One args object per kind, made once and reused on every event of that kind; a delegate
        /// that keeps it sees its fields overwritten by the next event.
        /// </summary>
        ImageIDEventArgs m_ImageIDEventArgs;
        /// <summary>
        /// Shared by the five item callbacks, added through enumerated.
        /// </summary>
        FileLayout_DataItemEventArgs m_FileLayout_DataItemEventArgs;
        FileLayout_ItemReplaceFileEventArgs m_FileLayout_ItemReplaceFileEventArgs;
        DataImage_OnFileVerifyStartEventArgs m_DataImage_OnFileVerifyStartEventArgs;
        DataImage_OnFileVerifyEventArgs m_DataImage_OnFileVerifyEventArgs;
        DataImage_OnFileVerifyCompleteEventArgs m_DataImage_OnFileVerifyCompleteEventArgs;
        OnWriteStatusEventArgs m_OnWriteStatusEventArgs;
        OnTrackFileWarningEventArgs m_OnTrackFileWarningEventArgs;
        OnTrackFileStatusEventArgs m_OnTrackFileStatusEventArgs;
        OnWriteErrorEventArgs m_OnWriteErrorEventArgs;
        OnEraseStatusEventArgs m_OnEraseStatusEventArgs;
        OnEraseErrorEventArgs m_OnEraseErrorEventArgs;
        OnAVStatusEventArgs m_OnAVStatusEventArgs;

        /// <summary>
        /// Public so wrapper properties can set them directly; null means the matching callback
        /// returns without doing anything.
        /// </summary>
        public FileLayout_OnItemAddedEventHandler m_FileLayout_OnItemAddedEventHandler;
        public FileLayout_OnItemRemovedEventHandler m_FileLayout_OnItemRemovedEventHandler;
        public FileLayout_OnItemRenamedEventHandler m_FileLayout_OnItemRenamedEventHandler;
        public FileLayout_OnItemImagePathChangedEventHandler m_FileLayout_OnItemImagePathChangedEventHandler;
        public FileLayout_OnItemEnumEventHandler m_FileLayout_OnItemEnumEventHandler;
        public FileLayout_OnItemReplaceFileEventHandler m_FileLayout_OnItemReplaceFileEventHandler;
        public FileLayout_OnLayoutResetEventHandler m_FileLayout_OnLayoutResetEventHandler;
        public OnFileVerifyStartEventHandler m_OnFileVerifyStartEventHandler;
        public OnFileVerifyEventHandler m_OnFileVerifyEventHandler;
        public OnFileVerifyCompleteEventHandler m_OnFileVerifyCompleteEventHandler;
        public OnWriteStatusEventHandler m_OnWriteStatusEventHandler;
        public OnTrackFileWarningEventHandler m_OnTrackFileWarningEventHandler;
        public OnTrackFileStatusEventHandler m_OnTrackFileStatusEventHandler;
        public OnWriteErrorEventHandler m_OnWriteErrorEventHandler;
        public OnEraseStatusEventHandler m_OnEraseStatusEventHandler;
        public OnEraseErrorEventHandler m_OnEraseErrorEventHandler;
        public OnAVStatusEventHandler m_OnAVStatusEventHandler;

        /// <summary>
        /// Creates the args objects and the native handler, whose slots all hold this object's
        /// handle.
        /// </summary>
        public unsafe ManagedEventHandler()
        {
            m_ImageIDEventArgs = new ImageIDEventArgs();
            m_FileLayout_DataItemEventArgs = new FileLayout_DataItemEventArgs();
            m_FileLayout_ItemReplaceFileEventArgs = new FileLayout_ItemReplaceFileEventArgs();
            m_DataImage_OnFileVerifyStartEventArgs = new DataImage_OnFileVerifyStartEventArgs();
            m_DataImage_OnFileVerifyEventArgs = new DataImage_OnFileVerifyEventArgs();
            m_DataImage_OnFileVerifyCompleteEventArgs = new DataImage_OnFileVerifyCompleteEventArgs();
            m_OnWriteStatusEventArgs = new OnWriteStatusEventArgs();
            m_OnTrackFileWarningEventArgs = new OnTrackFileWarningEventArgs();
            m_OnTrackFileStatusEventArgs = new OnTrackFileStatusEventArgs();
            m_OnWriteErrorEventArgs = new OnWriteErrorEventArgs();
            m_OnEraseStatusEventArgs = new OnEraseStatusEventArgs();
            m_OnEraseErrorEventArgs = new OnEraseErrorEventArgs();
            m_OnAVStatusEventArgs = new OnAVStatusEventArgs();

            // GCHandle.Alloc makes a normal handle, which keeps this object reachable while the
            // handle exists; the handle's value is taken as a 32-bit int for the native slots.
            int hThis = GCHandle.ToIntPtr(GCHandle.Alloc(this)).ToInt32();
            // AllocHGlobal memory is unmanaged, not moved by the GC and not zeroed, so the fields
            // used are set explicitly below.
            m_NativeEventHandler = (NativeEventHandler*)Marshal.AllocHGlobal(sizeof(NativeEventHandler));
            m_NativeEventHandler->m_nReserved = 0;
            // The same handle in every sink slot means callbacks of any kind reach this one
            // object.
            m_NativeEventHandler->m_hAudioVideoSink = hThis;
            m_NativeEventHandler->m_hEraseStatusSink = hThis;
            m_NativeEventHandler->m_hWriteStatusSink = hThis;
            m_NativeEventHandler->m_hDataVerifySink = hThis;
            m_NativeEventHandler->m_hFileLayoutSink = hThis;
        }

        public unsafe NativeEventHandler * GetNativeEventHandler()
        {
            return m_NativeEventHandler;
        }

        public unsafe void OnItemAdded(
   uint ulImageID,
   QUASAREN.BRADETOR.IDataItem * pItem)
        {
            // With no delegate set nothing is built and the event is dropped. The item is wrapped
            // with new DataItem, not Wrap, so even a null pointer gets a wrapper.
            if (m_FileLayout_OnItemAddedEventHandler != null)
            {
                m_FileLayout_DataItemEventArgs.imageID = ulImageID;
                m_FileLayout_DataItemEventArgs.dataItem = new DataItem(pItem);
                m_FileLayout_OnItemAddedEventHandler(this, m_FileLayout_DataItemEventArgs);
            }
        }

        public unsafe void OnItemRemoved(
   uint ulImageID,
   QUASAREN.BRADETOR.IDataItem * pItem)
        {
            if (m_FileLayout_OnItemRemovedEventHandler != null)
            {
                m_FileLayout_DataItemEventArgs.imageID = ulImageID;
                m_FileLayout_DataItemEventArgs.dataItem = new DataItem(pItem);
                m_FileLayout_OnItemRemovedEventHandler(this, m_FileLayout_DataItemEventArgs);
            }
        }

        public unsafe void OnItemRenamed(
   uint ulImageID,
    QUASAREN.BRADETOR.IDataItem * pItem)
        {
            if (m_FileLayout_OnItemRenamedEventHandler != null)
            {
                m_FileLayout_DataItemEventArgs.imageID = ulImageID;
                m_FileLayout_DataItemEventArgs.dataItem = new DataItem(pItem);
                m_FileLayout_OnItemRenamedEventHandler(this, m_FileLayout_DataItemEventArgs);
            }
        }

        public unsafe void OnItemImagePathChanged(
   uint ulImageID,
   QUASAREN.BRADETOR.IDataItem * pItem)
        {
            if (m_FileLayout_OnItemImagePathChangedEventHandler != null)
            {
                m_FileLayout_DataItemEventArgs.imageID = ulImageID;
                m_FileLayout_DataItemEventArgs.dataItem = new DataItem(pItem);
                m_FileLayout_OnItemImagePathChangedEventHandler(this, m_FileLayout_DataItemEventArgs);
            }
        }

        public unsafe void OnItemEnum(
   uint ulImageID,
   QUASAREN.BRADETOR.IDataItem * pItem)
        {
            if (m_FileLayout_OnItemEnumEventHandler != null)
            {
                m_FileLayout_DataItemEventArgs.imageID = ulImageID;
                m_FileLayout_DataItemEventArgs.dataItem = new DataItem(pItem);
                m_FileLayout_OnItemEnumEventHandler(this, m_FileLayout_DataItemEventArgs);
            }
        }

        public unsafe void OnItemReplaceFile(
   uint ulImageID,
   QUASAREN.BRADETOR.IDataItem * pItem,
    char * sNewSourcePath,
    Int32 * bReplace)
        {
            bool bTemp;
            // If no delegate is set, *bReplace is left as the native side passed it.
            if (m_FileLayout_OnItemReplaceFileEventHandler != null)
            {
                m_FileLayout_ItemReplaceFileEventArgs.imageID = ulImageID;
                m_FileLayout_ItemReplaceFileEventArgs.dataItem = new DataItem(pItem);
                // The native path is a UTF-16 string.
                IntPtr ptr = new IntPtr(sNewSourcePath);
                m_FileLayout_ItemReplaceFileEventArgs.newSourcePath = Marshal.PtrToStringUni(ptr);
                // Only exactly 1 reads as true, so a native 2 starts as false. Example: native
                // passes 1, the delegate sets replace to false, and *bReplace becomes 0.
                bTemp = (*bReplace == 1);
                m_FileLayout_ItemReplaceFileEventArgs.replace = bTemp;
                m_FileLayout_OnItemReplaceFileEventHandler(this, m_FileLayout_ItemReplaceFileEventArgs);
                // The delegate's final choice is read from the shared args after it returns.
                bTemp = (m_FileLayout_ItemReplaceFileEventArgs.replace == true);
                *bReplace = (bTemp == true) ? 1 : 0;
            }
        }

        public void OnLayoutReset(
   uint ulImageID)
        {
            // The args carry only the image ID.
            if (m_FileLayout_OnLayoutResetEventHandler != null)
            {
                m_ImageIDEventArgs.imageID = ulImageID;
                m_FileLayout_OnLayoutResetEventHandler(this, m_ImageIDEventArgs);
            }
        }

        public void OnFileVerifyStart(
   uint ulImageID,
   uint ulFileCount)
        {
            if (m_OnFileVerifyStartEventHandler != null)
            {
                // The start args carry the image ID and how many files will be verified.
                m_DataImage_OnFileVerifyStartEventArgs.imageID = ulImageID;
                m_DataImage_OnFileVerifyStartEventArgs.fileCount = ulFileCount;
                m_OnFileVerifyStartEventHandler(this, m_DataImage_OnFileVerifyStartEventArgs);
            }
        }

        public unsafe void OnFileVerify(
   uint ulImageID,
    QUASAREN.BRADETOR.IDataItem * pItem,
   ulong ui64FileBytesCompared,
   ulong ui64FileBytesTotal,
   QUASAREN.BRADETOR.IDataVerifySink.eFileVerifyStatusCode fvStatus,
   uint ulFileIndex,
   uint ulFileCount,
    Int32 * bCancel)
        {
            bool bTemp;
            if (m_OnFileVerifyEventHandler != null)
            {
                m_DataImage_OnFileVerifyEventArgs.imageID = ulImageID;
                m_DataImage_OnFileVerifyEventArgs.fileCount = ulFileCount;
                m_DataImage_OnFileVerifyEventArgs.dataItem = new DataItem(pItem);
                m_DataImage_OnFileVerifyEventArgs.fileBytesCompared = ui64FileBytesCompared;
                m_DataImage_OnFileVerifyEventArgs.fileBytesTotal = ui64FileBytesTotal;
                // Cast between the native and managed enums by number, so both must keep the same
                // numbering.
                m_DataImage_OnFileVerifyEventArgs.fvStatus = (DataImage_OnFileVerifyEventArgs.eFileVerifyStatusCode)fvStatus;
                m_DataImage_OnFileVerifyEventArgs.fileIndex = ulFileIndex;
                m_DataImage_OnFileVerifyEventArgs.fileCount = ulFileCount;
                // Only exactly 1 reads as true; whatever the delegate leaves in cancel goes back
                // as 1 or 0.
                bTemp = (*bCancel == 1);
                m_DataImage_OnFileVerifyEventArgs.cancel = bTemp;
                m_OnFileVerifyEventHandler(this, m_DataImage_OnFileVerifyEventArgs);
                bTemp = (m_DataImage_OnFileVerifyEventArgs.cancel == true);
                *bCancel = (bTemp == true) ? 1 : 0;
            }
        }

        public void OnFileVerifyComplete(
   uint ulImageID,
   uint ulFileCount,
   uint ulMatchedFiles)
        {
            if (m_OnFileVerifyCompleteEventHandler != null)
            {
                m_DataImage_OnFileVerifyCompleteEventArgs.imageID = ulImageID;
                m_DataImage_OnFileVerifyCompleteEventArgs.fileCount = ulFileCount;
                m_DataImage_OnFileVerifyCompleteEventArgs.matchedFiles = ulMatchedFiles;
                // Carries the file count and matched files as the native side reported them.
                m_OnFileVerifyCompleteEventHandler(this, m_DataImage_OnFileVerifyCompleteEventArgs);
            }
        }

        public unsafe void OnWriteStatus(
   uint ulImageID,
   QUASAREN.BRADETOR.IWriteStatus * pStatus,
    Int32 * bCancel)
        {
            bool bTemp;
            if (m_OnWriteStatusEventHandler != null)
            {
                m_OnWriteStatusEventArgs.imageID = ulImageID;
                // A new WriteStatus wrapper on each event; only the args object is reused.
                m_OnWriteStatusEventArgs.status = new WriteStatus(pStatus);
                // Same in/out rule as the other cancel flags: only 1 reads as true, the result
                // goes back as 1 or 0.
                bTemp = (*bCancel == 1);
                m_OnWriteStatusEventArgs.cancel = bTemp;
                m_OnWriteStatusEventHandler(this, m_OnWriteStatusEventArgs);
                bTemp = (m_OnWriteStatusEventArgs.cancel == true);
                *bCancel = (bTemp == true) ? 1 : 0;
            }
        }

        public unsafe void OnTrackFileWarning(
   uint ulImageID,
   QUASAREN.BRADETOR.IFileError * pError,
   int nTrack,
    Int32 * bIgnoreWarning)
        {
            bool bTemp;
            if (m_OnTrackFileWarningEventHandler != null)
            {
                m_OnTrackFileWarningEventArgs.imageID = ulImageID;
                // A new FileError wrapper per event; ignoreWarning starts from the native value
                // and goes back as 1 or 0.
                m_OnTrackFileWarningEventArgs.error = new FileError(pError);
                m_OnTrackFileWarningEventArgs.track = nTrack;
                bTemp = (*bIgnoreWarning == 1);
                m_OnTrackFileWarningEventArgs.ignoreWarning = bTemp;
                m_OnTrackFileWarningEventHandler(this, m_OnTrackFileWarningEventArgs);
                bTemp = (m_OnTrackFileWarningEventArgs.ignoreWarning == true);
                *bIgnoreWarning = (bTemp == true) ? 1 : 0;
            }
        }

        public unsafe void OnTrackFileStatus(
   uint ulImageID,
   QUASAREN.BRADETOR.ITrackFileStatus * pStatus)
        {
            if (m_OnTrackFileStatusEventHandler != null)
            {
                m_OnTrackFileStatusEventArgs.imageID = ulImageID;
                // A new TrackFileStatus wrapper per event.
                m_OnTrackFileStatusEventArgs.status = new TrackFileStatus(pStatus);
                m_OnTrackFileStatusEventHandler(this, m_OnTrackFileStatusEventArgs);
            }
        }

        public unsafe void OnWriteError(
   uint ulImageID,
   QUASAREN.BRADETOR.IWriteError * pError)
        {
            if (m_OnWriteErrorEventHandler != null)
            {
                m_OnWriteErrorEventArgs.imageID = ulImageID;
                // A new WriteError wrapper per event.
                m_OnWriteErrorEventArgs.error = new WriteError(pError);
                m_OnWriteErrorEventHandler(this, m_OnWriteErrorEventArgs);
            }
        }

        public unsafe void OnAVStatus(
   uint ulImageID,
   QUASAREN.BRADETOR.IAudioVideoSink.eAVStatusCode status,
   char* sFilename,
   int nProgress,
   int nTrack,
    Int32 * bCancel)
        {
            bool bTemp;
            if (m_OnAVStatusEventHandler != null)
            {
                m_OnAVStatusEventArgs.imageID = ulImageID;
                // Cast between the two eAVStatusCode enums by number.
                m_OnAVStatusEventArgs.status = (OnAVStatusEventArgs.eAVStatusCode)status;
                IntPtr ptr = new IntPtr(sFilename);
                // A null native file name gives a null string.
                m_OnAVStatusEventArgs.filename = Marshal.PtrToStringUni(ptr);
                m_OnAVStatusEventArgs.progress = nProgress;
                m_OnAVStatusEventArgs.track = nTrack;
                // Only exactly 1 reads as true; the delegate's cancel goes back as 1 or 0.
                bTemp = (*bCancel == 1);
                m_OnAVStatusEventArgs.cancel = bTemp;
                m_OnAVStatusEventHandler(this, m_OnAVStatusEventArgs);
                bTemp = (m_OnAVStatusEventArgs.cancel == true);
                *bCancel = (bTemp == true) ? 1 : 0;
            }
        }

        public unsafe void OnEraseStatus(
   QUASAREN.BRADETOR.IDevice * pDevice,
   QUASAREN.BRADETOR.IEraseStatusSink.eEraseStatusCode status,
   int nProgress)
        {
            // The device pointer is not passed on: the args hold only status and progress.
            if (m_OnEraseStatusEventHandler != null)
            {
                m_OnEraseStatusEventArgs.status = (OnEraseStatusEventArgs.eEraseStatusCode)status;
                m_OnEraseStatusEventArgs.progress = nProgress;
                m_OnEraseStatusEventHandler(this, m_OnEraseStatusEventArgs);
            }
        }

        public unsafe void OnEraseError(
   QUASAREN.BRADETOR.IDevice * pDevice,
   QUASAREN.BRADETOR.IDeviceError * pError)
        {
            if (m_OnEraseErrorEventHandler != null)
            {
                // A new DeviceError wrapper per event; the device pointer is not passed on.
                m_OnEraseErrorEventArgs.error = new DeviceError(pError);
                m_OnEraseErrorEventHandler(this, m_OnEraseErrorEventArgs);
            }
        }

        public void NoOp()
        {
        }

        /// <summary>
        /// Runs only if finalization was not suppressed, and calls Dispose(false), which does
        /// nothing.
        /// </summary>
        ~ManagedEventHandler()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool bIsManual)
        {
            // Only the manual path does anything, and all it does is suppress finalization.
            if (bIsManual == true)
            {
                try
                {
                    // NativeEventHandler is struct. 
                }
                finally
                {
                    GC.SuppressFinalize(this);
                }
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Suppression happens inside Dispose(true), so this method does not repeat it.
            Dispose(true);
        }

        #endregion
    }
}
