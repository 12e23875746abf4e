/*
 * Wraps objects of a native disc-writing engine in managed classes. SessionInfo and TrackInfo each
 * create one native object through a Module1 factory call, own it, and release it once on Dispose.
 * DVDEngine does the same for the engine, keeps a license code that sets a trial flag, and hands
 * out managed wrappers for devices and for the three image kinds it creates. The status and error
 * classes only hold pointers passed to them and forward each getter to the native object. Their
 * string getters copy wide-character text with Marshal.PtrToStringUni, and their code getters cast
 * native integers to managed enums. NativeEventHandlerPtr holds a pointer to unmanaged memory and
 * frees it on Dispose.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using QUASAREN.BRADETOR;

namespace SelviTor.GarsaRio
{
    /// <summary>
    /// Represents the information about a recording session
    /// </summary>
    public partial class SessionInfo : IDisposable
    {
        /// <summary>
        /// Owned native pointer. Both properties dereference it directly, so they must not be read
        /// after Dispose has set it to null.
        /// </summary>
        unsafe QUASAREN.BRADETOR.ISessionInfo* m_pSessionInfo;

        /// <summary>
        /// Default constructor
        /// </summary>
        public unsafe SessionInfo()
        {
            m_pSessionInfo = null;
            m_pSessionInfo = Module1.NMSDVDSessionInfoCreateInstance();
        }

        /// <summary>
        /// Gives code elsewhere in the assembly the owned pointer. Ownership stays here, so a copy
        /// kept by the caller becomes invalid once Dispose releases the native object.
        /// </summary>
        internal unsafe QUASAREN.BRADETOR.ISessionInfo* GetPointer()
        {
            return m_pSessionInfo;
        }

        /// <summary>
        /// The first session on the disc, as read by IDevice.ReadSessionInfo
        /// </summary>
        public unsafe int FirstSession
        {
            get { return m_pSessionInfo->GetFirstSession(); }
        }

        /// <summary>
        /// The last session on the disc, as read by IDevice.ReadSessionInfo
        /// </summary>
        public unsafe int LastSession
        {
            get { return m_pSessionInfo->GetLastSession(); }
        }

        /// <summary>
        /// Releases the native object and nulls the field, so a second Dispose finds null and does
        /// nothing. The flag is not consulted, so the release runs on any path that reaches here.
        /// </summary>
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            if (m_pSessionInfo != null)
            {
                m_pSessionInfo->Release();
                m_pSessionInfo = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization tells the runtime that no finalizer work is left after an
            // explicit Dispose.
            GC.SuppressFinalize(this);
        }
    }


    /// <summary>
    /// Represents the information about a track on the recording medium
    /// </summary>
    public partial class TrackInfo : IDisposable
    {
        /// <summary>
        /// Owned native pointer, handled like the one in SessionInfo: every property dereferences
        /// it, so none may be read after Dispose.
        /// </summary>
        unsafe QUASAREN.BRADETOR.ITrackInfo* m_pTrackInfo;

        /// <summary>
        /// Default constructor
        /// </summary>
        public unsafe TrackInfo()
        {
            m_pTrackInfo = null;
            m_pTrackInfo = Module1.NMSDVDTrackInfoCreateInstance();
        }

        /// <summary>
        /// Same contract as SessionInfo.GetPointer: the caller borrows the pointer and must not use
        /// it after Dispose.
        /// </summary>
        internal unsafe QUASAREN.BRADETOR.ITrackInfo* GetPointer()
        {
            return m_pTrackInfo;
        }

        /// <summary>
        /// The track number, as read by IDevice.ReadTrackInfo
        /// </summary>
        public unsafe int TrackNumber
        {
            get { return m_pTrackInfo->GetTrackNumber(); }
        }

        /// <summary>
        /// The session that holds the track
        /// </summary>
        public unsafe int SessionNumber
        {
            get { return m_pTrackInfo->GetSessionNumber(); }
        }

        /// <summary>
        /// The first block of the track
        /// </summary>
        public unsafe uint Address
        {
            // Address and Size are both counted in blocks, so the last block of the track is
            // Address + Size - 1. For example, Address 100 with Size 50 covers blocks 100 to 149.
            get { return m_pTrackInfo->GetAddress(); }
        }

        /// <summary>
        /// The size of the track in blocks
        /// </summary>
        public unsafe uint Size
        {
            get { return m_pTrackInfo->GetSize(); }
        }

        /// <summary>
        /// Same one-time release as SessionInfo: the field is nulled, so repeated calls are no-ops.
        /// </summary>
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            if (m_pTrackInfo != null)
            {
                m_pTrackInfo->Release();
                m_pTrackInfo = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Represents the DVD writing and mastering engine
    /// </summary>
    public partial class DVDEngine : IDisposable
    {
        /// <summary>
        /// Engine pointer owned by this object. It is set in the constructor and nulled by
        /// ReleaseEngine, and every device and image call dereferences it, so none of them may run
        /// after Dispose.
        /// </summary>
        unsafe QUASAREN.BRADETOR.IDVDEngine* m_pDVDEngine;
        /// <summary>
        /// Starts as a fixed trial text and is replaced by a caller's code only when
        /// IsLicenseCodeValid accepts that code.
        /// </summary>
        string m_sLicenseCode;
        /// <summary>
        /// Integer flag: 1 means trial, 0 means licensed. The constructor starts it at 0 and only
        /// the LicenseCode setter changes it.
        /// </summary>
        int m_bTrialMode;
        int m_nTrialDaysRemaining;
        int m_bSplashShown;
        int m_bInitialized;

        /// <summary>
        /// Default constructor
        /// </summary>
        public unsafe DVDEngine()
        {
            m_bTrialMode = 0;
            m_bSplashShown = 0;
            m_bInitialized = 0;
            m_nTrialDaysRemaining = 0;
            m_sLicenseCode = "TRIAL LICENSE";

            // The field is assigned before the null check. If creation fails, the exception aborts
            // construction and no object reaches the caller.
            QUASAREN.BRADETOR.IDVDEngine* pDVDEngine = Module1.NMSDVDEngineCreateInstance();
            m_pDVDEngine = pDVDEngine;

            if (pDVDEngine == null)
            {
                throw new System.Exception("Cannot Create DVDEngine instance.");
            }
        }

        /// <summary>
        /// Sets and gets the license code
        /// </summary>
        public string LicenseCode
        {
            // Returns either an accepted code or the fixed trial text; a rejected value is never
            // stored.
            get { return m_sLicenseCode; }
            set 
            {
                // A null value throws NullReferenceException when IsLicenseCodeValid reads its
                // Length, before any field changes.
                if (IsLicenseCodeValid(value) != 0)
                {
                    m_sLicenseCode = value;
                    m_bTrialMode = 0;
                }
                else
                {
                    // A rejected code is dropped rather than stored, and trial mode is switched
                    // on. For example, a 20-character string lands here because the length test
                    // fails.
                    m_sLicenseCode = "Trial License";
                    m_bTrialMode = 1;
                }
            }	
        }

        /// <summary>
        /// Returns 1 for an accepted code and 0 otherwise, and the setter tests for non-zero.
        /// </summary>
        int IsLicenseCodeValid(string sLicenseCode)
        {
            // Only strings of exactly 21 characters go on to the character tests; any other length
            // returns 0 at once.
            if (sLicenseCode.Length == 21)
            {
                // Each nested test takes a one-character substring at an even index (0, 2, … 20)
                // and compares it with a fixed character. Eleven matches in a row reach return 1.
                // Characters at odd indexes are never examined, and the first mismatch falls
                // through to return 0.
                if (sLicenseCode.Substring(0, 1) == 'Q'.ToString())
                {
                    if (sLicenseCode.Substring(2, 1) == 'W'.ToString())
                    {
                        if (sLicenseCode.Substring(4, 1) == '2'.ToString())
                        {
                            if (sLicenseCode.Substring(6, 1) == 'E'.ToString())
                            {
                                if (sLicenseCode.Substring(8, 1) == '5'.ToString())
                                {
                                    if (sLicenseCode.Substring(10, 1) == 'R'.ToString())
                                    {
                                        if (sLicenseCode.Substring(12, 1) == '6'.ToString())
                                        {
                                            if (sLicenseCode.Substring(14, 1) == 'F'.ToString())
                                            {
                                                if (sLicenseCode.Substring(16, 1) == 'S'.ToString())
                                                {
                                                    if (sLicenseCode.Substring(18, 1) == 'V'.ToString())
                                                    {
                                                        if (sLicenseCode.Substring(20, 1) == '9'.ToString())
                                                        {
                                                            return 1;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return 0;
            }
            return 0;

        }

        int CheckTrial()
        {
            return 1;
        }

        /// <summary>
        /// Releases the engine and nulls the field, so a later call, such as from a second Dispose,
        /// skips the release.
        /// </summary>
        unsafe void ReleaseEngine()
        {
            if (m_pDVDEngine != null)
            {
                m_pDVDEngine->Release();
                m_pDVDEngine = null;
            }
        }

        /// <summary>
        /// Returns the number of devices
        /// </summary>
        public unsafe int GetDeviceCount()
        {
            return m_pDVDEngine->GetDeviceCount();
        }

        /// <summary>
        /// Returns the device at index, or null when there is none
        /// </summary>
        public unsafe IDevice GetDevice(int index)
        {
            // A null native pointer becomes a null result instead of a wrapper. Otherwise a new
            // Device wrapper is built on every call, so two calls with the same index return
            // distinct managed objects.
            QUASAREN.BRADETOR.IDevice* pDevice = m_pDVDEngine->GetDevice(index);
            return pDevice == null ? null : new Device(pDevice);
        }

        /// <summary>
        /// Creates a data image
        /// </summary>
        public unsafe IDataImage CreateDataImage()
        {
            // Wraps the pointer the engine returns in a new managed image. CreateDynamicDataImage
            // and CreateAudioCDImage below follow the same pattern.
            return new DataImage(m_pDVDEngine->CreateDataImage());
        }

        /// <summary>
        /// Creates a dynamic data image
        /// </summary>
        public unsafe IDynamicDataImage CreateDynamicDataImage()
        {
            return new DynamicDataImage(m_pDVDEngine->CreateDynamicDataImage());
        }

        /// <summary>
        /// Creates an audio CD image
        /// </summary>
        public unsafe IAudioCDImage CreateAudioCDImage()
        {
            return new AudioCDImage(m_pDVDEngine->CreateAudioCDImage());
        }

        /// <summary>
        /// Protected internal implementation of Dispose pattern
        /// </summary>
        /// <param name="bDisposing">Flag indicating wether the objec is being disposed or destructed</param>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            // The engine is released only when the flag is true. A call with false leaves the
            // native engine untouched.
            if (bDisposing)
            {
                ReleaseEngine();
            }
        }

        /// <summary>
        /// After this call m_pDVDEngine is null, so GetDeviceCount, GetDevice and the Create
        /// methods may no longer be called.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    internal partial class TrackFileStatus : ITrackFileStatus
    {
        /// <summary>
        /// Pointer supplied by the creator. Nothing in this class calls Release on it, so the
        /// native object must stay alive for as long as this wrapper is used.
        /// </summary>
        unsafe QUASAREN.BRADETOR.ITrackFileStatus* m_pStatus;

        public unsafe TrackFileStatus(QUASAREN.BRADETOR.ITrackFileStatus* pStatus)
        {
            m_pStatus = pStatus;
        }

       /// <summary>
       /// Points this wrapper at another native status object, so all later getters read from that
       /// object.
       /// </summary>
       public unsafe void SetPointer(QUASAREN.BRADETOR.ITrackFileStatus* pStatus)
        {
            m_pStatus = pStatus;
        }

        public virtual unsafe Int32 GetTrackNumber()
        {
            return m_pStatus->GetTrackNumber();
        }

        public virtual unsafe uint GetFileCount()
        {
            return m_pStatus->GetFileCount();
        }

        public virtual unsafe uint GetFileIndex()
        {
            return m_pStatus->GetFileIndex();
        }

        public virtual unsafe string GetFileName()
        {
            // The native call returns a pointer to UTF-16 text, which is copied into a new managed
            // string. A null pointer yields a null string.
            return Marshal.PtrToStringUni(new IntPtr(m_pStatus->GetFileName()));
        }
    }

    internal partial class WriteStatus : IWriteStatus
    {
        /// <summary>
        /// Borrowed pointer, as in TrackFileStatus. Every getter asks the native object again,
        /// since nothing here caches a value.
        /// </summary>
        unsafe QUASAREN.BRADETOR.IWriteStatus* m_pStatus;

        public unsafe WriteStatus(QUASAREN.BRADETOR.IWriteStatus* pStatus)
        {
            m_pStatus = pStatus;
        }

        public virtual unsafe Int32 GetImageProgress()
        {
            return m_pStatus->GetImageProgress();
        }

        public virtual unsafe uint GetImageBlocksWritten()
        {
            return m_pStatus->GetImageBlocksWritten();
        }

        public virtual unsafe uint GetImageTotalBlocks()
        {
            return m_pStatus->GetImageTotalBlocks();
        }

        public virtual unsafe Int32 GetCurrentTrack()
        {
            return m_pStatus->GetCurrentTrack();
        }

        public virtual unsafe Int32 GetTrackCount()
        {
            return m_pStatus->GetTrackCount();
        }

        public virtual unsafe Int32 GetTrackProgress()
        {
            return m_pStatus->GetTrackProgress();
        }

        public virtual unsafe uint GetTrackBlocksWritten()
        {
            return m_pStatus->GetTrackBlocksWritten();
        }

        public virtual unsafe uint GetTrackTotalBlocks()
        {
            return m_pStatus->GetTrackTotalBlocks();
        }

        /// <summary>
        /// The cast does no range check, so a native code with no matching enum member arrives as
        /// an undeclared enum value instead of failing.
        /// </summary>
        public virtual unsafe IWriteStatus.eWriteStatusCode GetWriteStatusCode()
        {
            return (IWriteStatus.eWriteStatusCode)m_pStatus->GetWriteStatusCode();
        }
    }

    internal partial class ImportError : IImportError
    {
        /// <summary>
        /// Borrowed pointer. GetPointer and SetPointer let code in this assembly read it back or
        /// point the wrapper at another native error.
        /// </summary>
        unsafe QUASAREN.BRADETOR.IImportError* m_pError;

        public unsafe ImportError(QUASAREN.BRADETOR.IImportError* pError)
        {
            m_pError = pError;
        }

        public unsafe QUASAREN.BRADETOR.IImportError* GetPointer()
        {
            return m_pError;
        }

        public unsafe void SetPointer(QUASAREN.BRADETOR.IImportError* pError)
        {
            m_pError = pError;
        }

        public virtual unsafe string GetErrorMsg()
        {
            // Copies the native UTF-16 message into a new managed string on each call; a null
            // pointer gives null.
            return Marshal.PtrToStringUni(new IntPtr(m_pError->GetErrorMsg()));
        }

        public virtual unsafe IImportError.eImportErrorCode GetImportErrorCode()
        {
            // Unchecked cast, as in WriteStatus: unknown native codes pass through as undeclared
            // enum values.
            return (IImportError.eImportErrorCode)m_pError->GetImportErrorCode();
        }
    }

    internal partial class DVDLayoutError : IDVDLayoutError
    {
        /// <summary>
        /// Borrowed pointer with the same GetPointer and SetPointer access as ImportError. Nothing
        /// here releases it.
        /// </summary>
        unsafe QUASAREN.BRADETOR.IDVDLayoutError* m_pError;

        public unsafe DVDLayoutError(QUASAREN.BRADETOR.IDVDLayoutError* pError)
        {
            m_pError = pError;
        }

        public unsafe QUASAREN.BRADETOR.IDVDLayoutError* GetPointer()
        {
            return m_pError;
        }

        public unsafe void SetPointer(QUASAREN.BRADETOR.IDVDLayoutError* pError)
        {
            m_pError = pError;
        }

        public virtual unsafe string GetErrorMsg()
        {
            return Marshal.PtrToStringUni(new IntPtr(m_pError->GetErrorMsg()));
        }

        public virtual unsafe IDVDLayoutError.eDVDLayoutErrorCode GetDVDLayoutErrorCode()
        {
            return (IDVDLayoutError.eDVDLayoutErrorCode)m_pError->GetDVDLayoutErrorCode();
        }
    }

    internal partial class FileError : IFileError
    {
        /// <summary>
        /// Borrowed pointer fixed at construction, since this class has no SetPointer.
        /// </summary>
        unsafe QUASAREN.BRADETOR.IFileError* m_pError;

        public unsafe FileError(QUASAREN.BRADETOR.IFileError* pError)
        {
            m_pError = pError;
        }

        public virtual unsafe string GetErrorMsg()
        {
            return Marshal.PtrToStringUni(new IntPtr(m_pError->GetErrorMsg()));
        }

        public virtual unsafe IFileError.eFileErrorCode GetFileErrorCode()
        {
            return (IFileError.eFileErrorCode)m_pError->GetFileErrorCode();
        }

        public virtual unsafe string GetFileName()
        {
            // The file name is copied the same way as the message, so each call allocates a fresh
            // managed string.
            return Marshal.PtrToStringUni(new IntPtr(m_pError->GetFileName()));
        }

        public virtual unsafe uint GetSystemErrorCode()
        {
            return m_pError->GetSystemErrorCode();
        }
    }

    internal partial class DeviceError : IDeviceError
    {
        /// <summary>
        /// Borrowed pointer that is never released here. WriteError.GetDeviceError also builds
        /// instances around a nested pointer.
        /// </summary>
        unsafe QUASAREN.BRADETOR.IDeviceError* m_pError;

        public unsafe DeviceError(QUASAREN.BRADETOR.IDeviceError* pError)
        {
            m_pError = pError;
        }

        public unsafe QUASAREN.BRADETOR.IDeviceError* GetPointer()
        {
            return m_pError;
        }

        public unsafe void SetPointer(QUASAREN.BRADETOR.IDeviceError* pError)
        {
            m_pError = pError;
        }

        /// <summary>
        /// Each of the three string getters copies native text anew on every call, with null for a
        /// null native pointer.
        /// </summary>
        public virtual unsafe string GetErrorContextMsg()
        {
            return Marshal.PtrToStringUni(new IntPtr(m_pError->GetErrorContextMsg()));
        }

        public virtual unsafe string GetSenseErrorMsg()
        {
            return Marshal.PtrToStringUni(new IntPtr(m_pError->GetSenseErrorMsg()));
        }

        public virtual unsafe IDeviceError.eDeviceErrorCode GetDeviceErrorCode()
        {
            return (IDeviceError.eDeviceErrorCode)m_pError->GetDeviceErrorCode();
        }

        public virtual unsafe string GetSenseString()
        {
            return Marshal.PtrToStringUni(new IntPtr(m_pError->GetSenseString()));
        }
    }

    internal partial class WriteError : IWriteError
    {
        /// <summary>
        /// Borrowed pointer. Besides its own message and codes, it exposes nested device and file
        /// errors as new wrappers.
        /// </summary>
        unsafe QUASAREN.BRADETOR.IWriteError* m_pError;

        public unsafe WriteError(QUASAREN.BRADETOR.IWriteError* pError)
        {
            m_pError = pError;
        }

        public unsafe QUASAREN.BRADETOR.IWriteError* GetPointer()
        {
            return m_pError;
        }

        public unsafe void SetPointer(QUASAREN.BRADETOR.IWriteError* pError)
        {
            m_pError = pError;
        }

        public virtual unsafe string GetErrorMsg()
        {
            return Marshal.PtrToStringUni(new IntPtr(m_pError->GetErrorMsg()));
        }

        public virtual unsafe IWriteError.eWriteErrorCode GetWriteErrorCode()
        {
            return (IWriteError.eWriteErrorCode)m_pError->GetWriteErrorCode();
        }

        /// <summary>
        /// Each call builds a new DeviceError around the nested native pointer. GetFileError below
        /// does the same with FileError.
        /// </summary>
        public virtual unsafe IDeviceError GetDeviceError()
        {
            return new DeviceError(m_pError->GetDeviceError());
        }

        public virtual unsafe IFileError GetFileError()
        {
            return new FileError(m_pError->GetFileError());
        }

        public virtual unsafe uint GetSystemErrorCode()
        {
            return m_pError->GetSystemErrorCode();
        }
    }
    internal partial class NativeEventHandlerPtr : IDisposable
    {
        /// <summary>
        /// Pointer to unmanaged memory that Dispose frees with Marshal.FreeHGlobal, so it must come
        /// from Marshal.AllocHGlobal or be null.
        /// </summary>
        unsafe NativeEventHandler* m_pObject;


        /// <summary>
        /// AddressOf and MemberSelection both return the same raw pointer without passing on
        /// ownership, so the pointer becomes invalid after Dispose.
        /// </summary>
        public static unsafe NativeEventHandler* AddressOf(NativeEventHandlerPtr eventHandler)
        {
            return eventHandler.m_pObject;
        }

        public static unsafe NativeEventHandler* MemberSelection(NativeEventHandlerPtr eventHandler)
        {
            return eventHandler.m_pObject;
        }

        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            // FreeHGlobal ignores a zero pointer, so once the field is nulled a second Dispose
            // does nothing. The flag is not consulted.
            Marshal.FreeHGlobal(new IntPtr(m_pObject));
            m_pObject = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
