// Stand-in for the native engine (see Native.cs): the status and error objects that a write or
// an erase hands to its events.
using SelviTor.GarsaRio;

namespace QUASAREN.BRADETOR
{
    /// <summary>
    /// Progress of a write; the codes are those of SelviTor.GarsaRio.IWriteStatus.
    /// </summary>
    internal unsafe struct IWriteStatus
    {
        public uint m_nImageBlocksWritten;
        public uint m_nImageTotalBlocks;
        public int m_nCurrentTrack;
        public int m_nTrackCount;
        public uint m_nTrackBlocksWritten;
        public uint m_nTrackTotalBlocks;
        public int m_eStatus;

        public int GetImageProgress()
        {
            return m_nImageTotalBlocks == 0 ? 0 : (int)(100L * m_nImageBlocksWritten / m_nImageTotalBlocks);
        }

        public uint GetImageBlocksWritten() { return m_nImageBlocksWritten; }
        public uint GetImageTotalBlocks() { return m_nImageTotalBlocks; }
        public int GetCurrentTrack() { return m_nCurrentTrack; }
        public int GetTrackCount() { return m_nTrackCount; }

        public int GetTrackProgress()
        {
            return m_nTrackTotalBlocks == 0 ? 0 : (int)(100L * m_nTrackBlocksWritten / m_nTrackTotalBlocks);
        }

        public uint GetTrackBlocksWritten() { return m_nTrackBlocksWritten; }
        public uint GetTrackTotalBlocks() { return m_nTrackTotalBlocks; }
        public int GetWriteStatusCode() { return m_eStatus; }

        /// <summary>
        /// Sets the status code and raises the write status event; true when the handler asked
        /// to cancel.
        /// </summary>
        public bool Raise(NativeEventHandler* pHandler, uint ulImageID, SelviTor.GarsaRio.IWriteStatus.eWriteStatusCode status)
        {
            int bCancel = 0;
            m_eStatus = (int)status;
            if (pHandler != null)
            {
                fixed (IWriteStatus* p = &this)
                {
                    Module1.ForwardWriteStatus(pHandler, ulImageID, p, &bCancel);
                }
            }
            return bCancel == 1;
        }
    }

    /// <summary>
    /// The file being written within a track.
    /// </summary>
    internal unsafe struct ITrackFileStatus
    {
        public int m_nTrackNumber;
        public uint m_nFileCount;
        public uint m_nFileIndex;
        public char* m_sFileName;

        public int GetTrackNumber() { return m_nTrackNumber; }
        public uint GetFileCount() { return m_nFileCount; }
        public uint GetFileIndex() { return m_nFileIndex; }
        public char* GetFileName() { return m_sFileName; }
    }

    /// <summary>
    /// A file that a write could not use; the codes are those of SelviTor.GarsaRio.IFileError.
    /// </summary>
    internal unsafe struct IFileError
    {
        public char* m_sErrorMsg;
        public int m_eCode;
        public char* m_sFileName;
        public uint m_nSystemErrorCode;

        public char* GetErrorMsg() { return m_sErrorMsg; }
        public int GetFileErrorCode() { return m_eCode; }
        public char* GetFileName() { return m_sFileName; }
        public uint GetSystemErrorCode() { return m_nSystemErrorCode; }

        public void Set(SelviTor.GarsaRio.IFileError.eFileErrorCode code, string fileName, string message)
        {
            m_eCode = (int)code;
            Native.SetString(ref m_sFileName, fileName);
            Native.SetString(ref m_sErrorMsg, message);
        }
    }

    /// <summary>
    /// A drive's last error; the codes are those of SelviTor.GarsaRio.IDeviceError.
    /// </summary>
    internal unsafe struct IDeviceError
    {
        public int m_eCode;
        public char* m_sContextMsg;
        public char* m_sSenseMsg;
        public char* m_sSenseString;

        public int GetDeviceErrorCode() { return m_eCode; }
        public char* GetErrorContextMsg() { return m_sContextMsg; }
        public char* GetSenseErrorMsg() { return m_sSenseMsg; }

        /// <summary>
        /// The sense key, ASC and ASCQ that the code packs, as hex bytes.
        /// </summary>
        public char* GetSenseString()
        {
            Native.SetString(ref m_sSenseString, string.Format("{0:X2} {1:X2} {2:X2}", (m_eCode >> 16) & 0xFF, (m_eCode >> 8) & 0xFF, m_eCode & 0xFF));
            return m_sSenseString;
        }

        public void Set(SelviTor.GarsaRio.IDeviceError.eDeviceErrorCode code, string context, string sense)
        {
            m_eCode = (int)code;
            Native.SetString(ref m_sContextMsg, context);
            Native.SetString(ref m_sSenseMsg, sense);
        }
    }

    /// <summary>
    /// A failed write; its device and file errors are part of it.
    /// </summary>
    internal unsafe struct IWriteError
    {
        public char* m_sErrorMsg;
        public int m_eCode;
        public uint m_nSystemErrorCode;
        public IDeviceError m_DeviceError;
        public IFileError m_FileError;

        public char* GetErrorMsg() { return m_sErrorMsg; }
        public int GetWriteErrorCode() { return m_eCode; }
        public uint GetSystemErrorCode() { return m_nSystemErrorCode; }

        public IDeviceError* GetDeviceError()
        {
            fixed (IDeviceError* p = &m_DeviceError)
            {
                return p;
            }
        }

        public IFileError* GetFileError()
        {
            fixed (IFileError* p = &m_FileError)
            {
                return p;
            }
        }

        /// <summary>
        /// Sets the code and message and raises the write error event.
        /// </summary>
        public void Raise(NativeEventHandler* pHandler, uint ulImageID, SelviTor.GarsaRio.IWriteError.eWriteErrorCode code, string message)
        {
            m_eCode = (int)code;
            Native.SetString(ref m_sErrorMsg, message);
            if (pHandler != null)
            {
                fixed (IWriteError* p = &this)
                {
                    Module1.ForwardWriteError(pHandler, ulImageID, p);
                }
            }
        }
    }
}
