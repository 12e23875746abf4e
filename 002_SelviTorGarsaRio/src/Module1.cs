/*
 * Supports starting up and tearing down a module that mixes native and managed code, and passes
 * native callbacks on to managed handlers. Start-up keeps a failure message in a GCHandle stored
 * inside a LanguageSupport block: ConstructLanguageSupport must allocate that handle before any
 * SetHandleTarget or GetHandleTarget call, and DestructLanguageSupport frees it. InitializeModule
 * increments the shared counter ax. Cleanup and DomainUnload decrement it and run the exit
 * callbacks, and they call ei() only when the count reaches zero. The factory functions return
 * native interface pointers. The Forward methods read a handle at a fixed offset in a
 * NativeEventHandler and call the matching ManagedEventHandler method.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using b;
using QUASAREN.BRADETOR;
using IDataItem = QUASAREN.BRADETOR.IDataItem;
using IDevice = QUASAREN.BRADETOR.IDevice;
using IDeviceError = QUASAREN.BRADETOR.IDeviceError;
using IFileError = QUASAREN.BRADETOR.IFileError;
using ITrackFileStatus = QUASAREN.BRADETOR.ITrackFileStatus;
using IWriteError = QUASAREN.BRADETOR.IWriteError;
using IWriteStatus = QUASAREN.BRADETOR.IWriteStatus;
using SelviTor.GarsaRio;

[assembly: AssemblyVersion("1.0.1007.2002")]
internal partial class Module1
{
	/// <summary>
	/// DomainUnload swaps this from 0 to 1 atomically, so only the first unload event runs the exit
	/// callbacks; ResetUninitialized puts it back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int uninitialized;

	[FixedAddressValueType]
	internal static Progress.State startupStateA;

	[FixedAddressValueType]
	internal static bool domainFlag;

	[FixedAddressValueType]
	internal static Progress.State startupStateB;

	/// <summary>
	/// DomainUnload does nothing while this is 0; in this class only ResetInitialized writes it,
	/// and it writes 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int initialized;

	[FixedAddressValueType]
	internal static Progress.State startupStateC;

	[FixedAddressValueType]
	internal static Progress.State startupStateD;

	/// <summary>
	/// Capacity of the app-domain exit list, counted in entries; _initatexit_app_domain sets it to
	/// 32 for a 128-byte block (128 / 4 bytes per 32-bit pointer = 32).
	/// </summary>
	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	[FixedAddressValueType]
	internal static h rootHandle;

	/// <summary>
	/// Holds the start of the exit list as a pointer encoded by _encode_pointer, so it must go
	/// through _decode_pointer before it is dereferenced; when begin equals end, the list is empty.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitbegin_app_domain;

	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitend_app_domain;

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* _getFiberPtrId();

	[DllImport("msvcr90.dll", EntryPoint = "_amsg_exit", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void _amsg_exit(int errorCode);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void __security_init_cookie();

	[DllImport("kernel32.dll", EntryPoint = "Sleep", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void Sleep(uint milliseconds);

	[DllImport("msvcm90.dll", EntryPoint = "ThrowModuleLoadException", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void ThrowModuleLoadException(string message, Exception innerException);

	[DllImport("msvcm90.dll", EntryPoint = "ThrowModuleLoadException", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void ThrowModuleLoadException(string message);

	[DllImport("msvcm90.dll", EntryPoint = "NativeHelper", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void NativeHelper();

	[DllImport("msvcm90.dll", EntryPoint = "ThrowNestedModuleLoadException", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException);

	[DllImport("msvcm90.dll", EntryPoint = "RegisterModuleUninitializer", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void RegisterModuleUninitializer(EventHandler handler);

	[DllImport("msvcr90.dll", EntryPoint = "_cexit", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void _cexit();

	[DllImport("msvcr90.dll", EntryPoint = "?terminate@@YAXXZ", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void terminate();

	/// <summary>
	/// The encode and decode pair must be used together: a value stored after _encode_pointer is
	/// only usable after _decode_pointer turns it back into a pointer.
	/// </summary>
	[DllImport("msvcr90.dll", EntryPoint = "_encode_pointer", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* _encode_pointer(void* pointer);

	[DllImport("msvcr90.dll", EntryPoint = "_decode_pointer", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* _decode_pointer(void* pointer);

	[DllImport("msvcr90.dll", EntryPoint = "_encoded_null", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* _encoded_null();

	[DllImport("msvcr90.dll", EntryPoint = "__FrameUnwindFilter", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* exceptionPointers);

	[DllImport("msvcr90.dll", EntryPoint = "??2@YAPAXI@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* OperatorNew(uint size);

	[DllImport("msvcr90.dll", EntryPoint = "_purecall", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int _purecall();

	[DllImport("msvcr90.dll", EntryPoint = "??3@YAXPAX@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void OperatorDelete(void* pointer);

	/// <summary>
	/// Each NMSDVD...CreateInstance function returns whatever the matching interface's static
	/// CreateInstance returns, unchanged, giving unmanaged callers a plain entry point.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static IDVDEngine* NMSDVDEngineCreateInstance()
	{
		return IDVDEngine.CreateInstance();
	}

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static IMSF* NMSDVDMSFCreateInstance()
	{
		return IMSF.CreateInstance();
	}

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static ITrackInfo* NMSDVDTrackInfoCreateInstance()
	{
		return ITrackInfo.CreateInstance();
	}

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static IToc* NMSDVDTocCreateInstance()
	{
		return IToc.CreateInstance();
	}

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static ISessionInfo* NMSDVDSessionInfoCreateInstance()
	{
		return ISessionInfo.CreateInstance();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsSafeForManagedCode()
	{
		// uint.MaxValue marks "no reason recorded", so code running outside any DllMain call may
		// run managed code.
		bool inDllMain = __native_dllmain_reason != uint.MaxValue;
		if (!inDllMain)
		{
			return true;
		}
		bool inVcclrit = __native_vcclrit_reason != uint.MaxValue;
		if (inVcclrit)
		{
			return true;
		}
		// Inside DllMain, the standard reasons 0 (process detach) and 1 (process attach) are
		// refused. For example, a reason of 1 gives false and a reason of 2 gives true.
		return __native_dllmain_reason != 1 && __native_dllmain_reason != 0;
	}

	internal unsafe static int DoNothing(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool NeedsInitialization()
	{
		bool result;
		// Either branch alone requests initialization; the second also needs the native startup
		// state to still be __uninitialized, so a native start that has begun or finished blocks
		// it.
		if ((dn() && !au) || (dp() && !aw && __native_startup_state == __enative_startup_state.__uninitialized))
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Each Reset method returns exactly one field to 0, false or NotRunning and leaves the others
	/// alone, so a caller must reset every field it needs cleared.
	/// </summary>
	internal static void ResetInitialized()
	{
		initialized = 0;
	}

	internal static void ResetUninitialized()
	{
		uninitialized = 0;
	}

	internal static void ResetDomainFlag()
	{
		domainFlag = false;
	}

	internal static void ResetStartupStateC()
	{
		startupStateC = Progress.State.NotRunning;
	}

	internal static void ResetStartupStateB()
	{
		startupStateB = Progress.State.NotRunning;
	}

	internal static void ResetStartupStateD()
	{
		startupStateD = Progress.State.NotRunning;
	}

	internal static void ResetStartupStateA()
	{
		startupStateA = Progress.State.NotRunning;
	}

	internal unsafe static void InitializeDefaultDomain(LanguageSupport* support)
	{
		// The message is stored before the work runs, so a failure that InitializeModule reports
		// through GetHandleTarget names this step.
		SetHandleTarget((c*)support, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		dr();
	}

	[DebuggerStepThrough]
	internal unsafe static void RegisterUnloadEvents(LanguageSupport* support)
	{
		SetHandleTarget((c*)support, "The C++ module failed to load during registration for the unload events.\n");
		// DomainUnload becomes the handler that runs when the module is uninitialized.
		RegisterModuleUninitializer(new EventHandler(DomainUnload));
	}

	internal static void RunAppExitCallbacks()
	{
		_app_exit_callback();
	}

	internal unsafe static int UninitializeDefaultDomain(void* cookie)
	{
		// Clears au afterwards; the same flag is tested in NeedsInitialization.
		_exit_callback();
		au = false;
		// Only when ba is set is the C runtime shut down with _cexit and the native state returned
		// to __uninitialized, which lets the second branch of NeedsInitialization become true
		// again.
		if (ba)
		{
			_cexit();
			__native_startup_state = __enative_startup_state.__uninitialized;
			ba = false;
		}
		aw = false;
		return 0;
	}

	[PrePrepareMethod]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static void DomainUnload(object source, EventArgs arguments)
	{
		// Interlocked.Exchange returns the old value, so exactly one caller sees 0 here even if
		// several unload events fire at once.
		if (initialized != 0 && Interlocked.Exchange(ref uninitialized, 1) == 0)
		{
			// The decrement pairs with the increment in InitializeModule. For example, two
			// successful loads raise ax to 2: the first unload brings it to 1 and skips ei(), and
			// the second brings it to 0 and calls ei().
			bool prepareForManagedUnloadEvents = Interlocked.Decrement(ref ax) == 0;
			_app_exit_callback();
			if (prepareForManagedUnloadEvents)
			{
				ei();
			}
		}
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal unsafe static void Cleanup(LanguageSupport* support, Exception innerException)
	{
		try
		{
			// Reverses the increment InitializeModule made before its failure, so the count stays
			// balanced when a load throws.
			bool prepareForManagedUnloadEvents = Interlocked.Decrement(ref ax) == 0;
			RunAppExitCallbacks();
			if (prepareForManagedUnloadEvents)
			{
				ei();
			}
		}
		catch (Exception nestedException)
		{
			// An exception raised during cleanup is reported together with the original load
			// failure instead of replacing it.
			ThrowNestedModuleLoadException(innerException, nestedException);
		}
		catch
		{
			ThrowNestedModuleLoadException(innerException, null);
		}
	}

	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void InitializeModule(LanguageSupport* support)
	{
		// Records whether the increment really happened, so the catch blocks decrement only a
		// count that was raised.
		bool incremented = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			SetHandleTarget((c*)support, "The C++ module failed to load.\n");
			// An empty try with the work in its finally makes the increment and the flag update
			// one step that a thread abort cannot split, as with constrained execution regions.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref ax);
				incremented = true;
			}
			ef(support);
		}
		catch (Exception innerException)
		{
			if (incremented)
			{
				Cleanup(support, innerException);
			}
			// The message is the last one stored in the handle, so it names the most recent step
			// that set one before the failure.
			ThrowModuleLoadException(GetHandleTarget((c*)support), innerException);
		}
		catch
		{
			if (incremented)
			{
				Cleanup(support, null);
			}
			ThrowModuleLoadException(GetHandleTarget((c*)support), null);
		}
	}

	/// <summary>
	/// Allocates the handle in place inside the caller's block and returns the same pointer, so it
	/// can be used directly in an initializer.
	/// </summary>
	internal unsafe static LanguageSupport* ConstructLanguageSupport(LanguageSupport* support)
	{
		AllocateHandle((c*)support);
		return support;
	}

	internal unsafe static void DestructLanguageSupport(LanguageSupport* support)
	{
		FreeHandle((c*)support);
	}

	[DebuggerStepThrough]
	internal unsafe static c* AllocateHandle(c* holder)
	{
		// A normal handle with no target is allocated, and its value is stored as a 32-bit integer
		// in the first four bytes of the holder; every accessor below reads it back the same way.
		IntPtr handle = (IntPtr)GCHandle.Alloc(null);
		*(int*)holder = (int)handle.ToPointer();
		return holder;
	}

	[DebuggerStepThrough]
	internal unsafe static void FreeHandle(c* holder)
	{
		// The holder is set to 0 after Free so that it no longer carries the value of the released
		// handle.
		IntPtr pValue = new IntPtr(*(int*)holder);
		GCHandle val = (GCHandle)pValue;
		val.Free();
		*(int*)holder = 0;
	}

	[DebuggerStepThrough]
	internal unsafe static c* SetHandleTarget(c* holder, string target)
	{
		IntPtr pValue = new IntPtr(*(int*)holder);
		GCHandle val = (GCHandle)pValue;
		// Replacing the target drops the previous message; only the latest one survives for
		// GetHandleTarget.
		val.Target = target;
		return holder;
	}

	internal unsafe static string GetHandleTarget(c* holder)
	{
		IntPtr pValue = new IntPtr(*(int*)holder);
		GCHandle val = (GCHandle)pValue;
		// Returns null if no message was ever set, because the handle starts with a null target.
		return (string)val.Target;
	}

	internal unsafe static void RegisterAtExit()
	{
		_atexit_m_appdomain(&ew);
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool EnsureReady()
	{
		// et() is called only when the first eu() check fails; the result comes from the second
		// check, so false means et() did not make eu() true.
		if (!eu())
		{
			et();
		}
		return eu();
	}

	[DebuggerStepThrough]
	internal unsafe static int _initatexit_m()
	{
		// Returns 1 only when EnsureReady succeeds; otherwise it returns 0 and leaves bh, bi and
		// bg unchanged.
		bool flag = true;
		int result = 0;
		if (EnsureReady() == flag)
		{
			// 128 bytes of unmanaged memory give 32 slots of 4 bytes; begin and end both point to
			// the start, which marks an empty list with a capacity of 32.
			IntPtr intPtr = Marshal.AllocHGlobal(128);
			bh = (delegate*<void>*)_encode_pointer(intPtr.ToPointer());
			bi = bh;
			bg = 32u;
			result = 1;
		}
		return result;
	}

	[DebuggerStepThrough]
	internal unsafe static int _initatexit_app_domain()
	{
		bool flag = true;
		// Unlike _initatexit_m, this always returns 1, even when EnsureReady fails and the fields
		// are left as they were.
		if (EnsureReady() == flag)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(128);
			__onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(intPtr.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32u;
		}
		return 1;
	}

	[DebuggerStepThrough]
	internal unsafe static ValueType GetGCHandle(h* holder)
	{
		// A stored value of 0 means no handle, and the method returns null. Otherwise the handle
		// is returned boxed as ValueType so that callers can test it against null.
		uint num = *(uint*)holder;
		if (num != 0)
		{
			IntPtr pValue = new IntPtr(num);
			return GCHandle.FromIntPtr(pValue);
		}
		return null;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		// The module handle is taken from the module that defines ThisModule.
		return typeof(ThisModule).Module.ModuleHandle;
	}

	[DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
	{
		ModuleHandle moduleHandle = GetThisModuleHandle();
		// The argument carries a metadata token, not a callable address: it is cast to int,
		// resolved within this module, and replaced with the method's real native entry point.
		RuntimeMethodHandle runtimeMethodHandle = moduleHandle.ResolveMethodHandle((int)methodToken);
		IntPtr functionPointer = runtimeMethodHandle.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}

	internal unsafe static void ForwardItemAdded(NativeEventHandler* handler, uint ulImageID, IDataItem* pItem)
	{
		// The byte offset inside the NativeEventHandler selects which handle is used. The
		// data-item events read offset 20, file verification reads 16, write and track events read
		// 12, erase events read 8, and audio-video status reads 4. Each handle is expected to
		// target a ManagedEventHandler.
		IntPtr pValue = new IntPtr(*(int*)((nint)handler + 20));
		GCHandle val = (GCHandle)pValue;
		((ManagedEventHandler)val.Target).OnItemAdded(ulImageID, pItem);
	}

	internal unsafe static void ForwardItemRemoved(NativeEventHandler* handler, uint ulImageID, IDataItem* pItem)
	{
		IntPtr pValue = new IntPtr(*(int*)((nint)handler + 20));
		GCHandle val = (GCHandle)pValue;
		((ManagedEventHandler)val.Target).OnItemRemoved(ulImageID, pItem);
	}

	internal unsafe static void ForwardItemRenamed(NativeEventHandler* handler, uint ulImageID, IDataItem* pItem)
	{
		IntPtr pValue = new IntPtr(*(int*)((nint)handler + 20));
		GCHandle val = (GCHandle)pValue;
		((ManagedEventHandler)val.Target).OnItemRenamed(ulImageID, pItem);
	}

	internal unsafe static void ForwardItemImagePathChanged(NativeEventHandler* handler, uint ulImageID, IDataItem* pItem)
	{
		IntPtr pValue = new IntPtr(*(int*)((nint)handler + 20));
		GCHandle val = (GCHandle)pValue;
		((ManagedEventHandler)val.Target).OnItemImagePathChanged(ulImageID, pItem);
	}

	internal unsafe static void ForwardItemEnum(NativeEventHandler* handler, uint ulImageID, IDataItem* pItem)
	{
		IntPtr pValue = new IntPtr(*(int*)((nint)handler + 20));
		GCHandle val = (GCHandle)pValue;
		((ManagedEventHandler)val.Target).OnItemEnum(ulImageID, pItem);
	}

	internal unsafe static void ForwardItemReplaceFile(NativeEventHandler* handler, uint ulImageID, IDataItem* pItem, char* sNewSourcePath, int* bReplace)
	{
		// The out-pointer bReplace is passed through unchanged, so the managed handler writes its
		// answer directly into the native caller's memory.
		IntPtr pValue = new IntPtr(*(int*)((nint)handler + 20));
		GCHandle val = (GCHandle)pValue;
		((ManagedEventHandler)val.Target).OnItemReplaceFile(ulImageID, pItem, sNewSourcePath, bReplace);
	}

	internal unsafe static void ForwardLayoutReset(NativeEventHandler* handler, uint ulImageID)
	{
		IntPtr pValue = new IntPtr(*(int*)((nint)handler + 20));
		GCHandle val = (GCHandle)pValue;
		((ManagedEventHandler)val.Target).OnLayoutReset(ulImageID);
	}

	internal unsafe static void ForwardFileVerifyStart(NativeEventHandler* handler, uint ulImageID, uint ulFileCount)
	{
		// File verification events read the handle at offset 16, not 20, so they can go to a
		// different ManagedEventHandler than the data-item events.
		IntPtr pValue = new IntPtr(*(int*)((nint)handler + 16));
		GCHandle val = (GCHandle)pValue;
		((ManagedEventHandler)val.Target).OnFileVerifyStart(ulImageID, ulFileCount);
	}

	internal unsafe static void ForwardFileVerify(NativeEventHandler* handler, uint ulImageID, IDataItem* pItem, ulong ui64FileBytesCompared, ulong ui64FileBytesTotal, IDataVerifySink.eFileVerifyStatusCode fvStatus, uint ulFileIndex, uint ulFileCount, int* bCancel)
	{
		IntPtr pValue = new IntPtr(*(int*)((nint)handler + 16));
		// bCancel is handed through as a raw pointer, so the managed handler can signal
		// cancellation by writing to it.
		GCHandle val = (GCHandle)pValue;
		((ManagedEventHandler)val.Target).OnFileVerify(ulImageID, pItem, ui64FileBytesCompared, ui64FileBytesTotal, fvStatus, ulFileIndex, ulFileCount, bCancel);
	}

	internal unsafe static void ForwardFileVerifyComplete(NativeEventHandler* handler, uint ulImageID, uint ulFileCount, uint ulMatchedFiles)
	{
		IntPtr pValue = new IntPtr(*(int*)((nint)handler + 16));
		GCHandle val = (GCHandle)pValue;
		((ManagedEventHandler)val.Target).OnFileVerifyComplete(ulImageID, ulFileCount, ulMatchedFiles);
	}

	internal unsafe static void ForwardWriteStatus(NativeEventHandler* handler, uint ulImageID, IWriteStatus* pStatus, int* bCancel)
	{
		// The write status, track file and write error events share the handle at offset 12.
		IntPtr pValue = new IntPtr(*(int*)((nint)handler + 12));
		GCHandle val = (GCHandle)pValue;
		((ManagedEventHandler)val.Target).OnWriteStatus(ulImageID, pStatus, bCancel);
	}

	internal unsafe static void ForwardTrackFileWarning(NativeEventHandler* handler, uint ulImageID, IFileError* pError, int nTrack, int* bIgnoreWarning)
	{
		IntPtr pValue = new IntPtr(*(int*)((nint)handler + 12));
		GCHandle val = (GCHandle)pValue;
		((ManagedEventHandler)val.Target).OnTrackFileWarning(ulImageID, pError, nTrack, bIgnoreWarning);
	}

	internal unsafe static void ForwardTrackFileStatus(NativeEventHandler* handler, uint ulImageID, ITrackFileStatus* pStatus)
	{
		IntPtr pValue = new IntPtr(*(int*)((nint)handler + 12));
		GCHandle val = (GCHandle)pValue;
		((ManagedEventHandler)val.Target).OnTrackFileStatus(ulImageID, pStatus);
	}

	internal unsafe static void ForwardWriteError(NativeEventHandler* handler, uint ulImageID, IWriteError* pError)
	{
		IntPtr pValue = new IntPtr(*(int*)((nint)handler + 12));
		GCHandle val = (GCHandle)pValue;
		((ManagedEventHandler)val.Target).OnWriteError(ulImageID, pError);
	}

	internal unsafe static void ForwardEraseStatus(NativeEventHandler* handler, IDevice* pDevice, IEraseStatusSink.eEraseStatusCode status, int nProgress)
	{
		// Erase events are keyed by device rather than by image ID, and they read the handle at
		// offset 8.
		IntPtr pValue = new IntPtr(*(int*)((nint)handler + 8));
		GCHandle val = (GCHandle)pValue;
		((ManagedEventHandler)val.Target).OnEraseStatus(pDevice, status, nProgress);
	}

	internal unsafe static void ForwardEraseError(NativeEventHandler* handler, IDevice* pDevice, IDeviceError* pError)
	{
		IntPtr pValue = new IntPtr(*(int*)((nint)handler + 8));
		GCHandle val = (GCHandle)pValue;
		((ManagedEventHandler)val.Target).OnEraseError(pDevice, pError);
	}

	internal unsafe static void ForwardAVStatus(NativeEventHandler* handler, uint ulImageID, IAudioVideoSink.eAVStatusCode status, char* sFilename, int nProgress, int nTrack, int* bCancel)
	{
		// Audio-video status reads the handle at offset 4; sFilename and bCancel stay native
		// pointers when passed on.
		IntPtr pValue = new IntPtr(*(int*)((nint)handler + 4));
		GCHandle val = (GCHandle)pValue;
		((ManagedEventHandler)val.Target).OnAVStatus(ulImageID, status, sFilename, nProgress, nTrack, bCancel);
	}

	/// <summary>
	/// These three DataVerifySink methods have empty bodies, so verification events delivered
	/// through them reach no managed code; only the ForwardFileVerify methods pass such events on.
	/// </summary>
	internal unsafe static void DataVerifySinkOnFileVerifyStart(IDataVerifySink* sink, uint ulImageID, uint ulFileCount)
	{
	}

	internal unsafe static void DataVerifySinkOnFileVerify(IDataVerifySink* sink, uint ulImageID, IDataItem* pItem, ulong ui64FileBytesCompared, ulong ui64FileBytesTotal, IDataVerifySink.eFileVerifyStatusCode fvStatus, uint ulFileIndex, uint ulFileCount, int* bCancel)
	{
	}

	internal unsafe static void DataVerifySinkOnFileVerifyComplete(IDataVerifySink* sink, uint ulImageID, uint ulFileCount, uint ulMatchedFiles)
	{
	}
}
