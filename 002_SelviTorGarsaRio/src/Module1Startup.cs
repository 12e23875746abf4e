// The other half of Module1: the start-up state and steps of the C++ module that the shipped
// library linked in, and the runtime types that Module1.cs names. This assembly has no native C
// runtime to start, so each field and step is written plainly from how Module1.cs uses it.
using System;
using System.Runtime.InteropServices;
using b;

internal enum __enative_startup_state
{
	__uninitialized,
	__initializing,
	__initialized
}

internal struct _EXCEPTION_POINTERS
{
	public IntPtr ExceptionRecord;
	public IntPtr ContextRecord;
}

/// <summary>
/// Holds the handle that carries the message of the start-up phase now running.
/// </summary>
internal struct LanguageSupport
{
	public c handle;
}

namespace b
{
	/// <summary>
	/// A handle holder: its first 4 bytes are a 32-bit GCHandle value.
	/// </summary>
	internal struct h
	{
		public int handle;
	}

	/// <summary>
	/// A handle holder whose handle's target is a string.
	/// </summary>
	internal struct c
	{
		public int handle;
	}

	internal static class Progress
	{
		public enum State
		{
			NotRunning,
			Started,
			Finished
		}
	}

	/// <summary>
	/// Names this module, so GetThisModuleHandle can find it.
	/// </summary>
	internal class ThisModule
	{
	}
}

internal partial class Module1
{
	internal static uint __native_dllmain_reason = uint.MaxValue;
	internal static uint __native_vcclrit_reason = uint.MaxValue;
	internal static __enative_startup_state __native_startup_state;

	// au: the default domain is initialized; aw: this domain is initialized; ba: this module
	// started the native runtime; ax: count of live initializations.
	internal static bool au;
	internal static bool aw;
	internal static bool ba;
	internal static int ax;

	// The process-wide exit list: its begin and end, and its capacity.
	internal unsafe static delegate*<void>* bh;
	internal unsafe static delegate*<void>* bi;
	internal static uint bg;

	/// <summary>
	/// Registered by RegisterAtExit: uninitializes the default domain at exit.
	/// </summary>
	internal unsafe static void ew()
	{
		UninitializeDefaultDomain(null);
	}

	/// <summary>
	/// True in the process's default domain.
	/// </summary>
	internal static bool dn()
	{
		return AppDomain.CurrentDomain.IsDefaultAppDomain();
	}

	/// <summary>
	/// True in any other domain.
	/// </summary>
	internal static bool dp()
	{
		return !dn();
	}

	/// <summary>
	/// Initializes the default domain.
	/// </summary>
	internal static void dr()
	{
		au = true;
	}

	/// <summary>
	/// Runs the start-up steps of this domain, as InitializeModule calls it.
	/// </summary>
	internal unsafe static void ef(LanguageSupport* support)
	{
		if (dn() && !au)
		{
			InitializeDefaultDomain(support);
		}
		__native_startup_state = __enative_startup_state.__initialized;
		aw = true;
		initialized = 1;
	}

	/// <summary>
	/// Last step of an unload: the domain is no longer initialized.
	/// </summary>
	internal static void ei()
	{
		initialized = 0;
		aw = false;
	}

	/// <summary>
	/// One-time setup of the exit lists' runtime; there is none to start here.
	/// </summary>
	internal static void et()
	{
		ba = true;
	}

	internal static bool eu()
	{
		return ba;
	}

	/// <summary>
	/// Runs and empties this domain's exit list, last registered first.
	/// </summary>
	internal unsafe static void _app_exit_callback()
	{
		while (__onexitend_app_domain != __onexitbegin_app_domain && __onexitend_app_domain != null)
		{
			__onexitend_app_domain--;
			(*__onexitend_app_domain)();
		}
	}

	/// <summary>
	/// Runs and empties the process-wide exit list, last registered first.
	/// </summary>
	internal unsafe static void _exit_callback()
	{
		while (bi != bh && bi != null)
		{
			bi--;
			(*bi)();
		}
	}

	/// <summary>
	/// Adds a function to this domain's exit list; 0 when the list is full or missing.
	/// </summary>
	internal unsafe static int _atexit_m_appdomain(delegate*<void> func)
	{
		if (__onexitbegin_app_domain == null || __onexitend_app_domain - __onexitbegin_app_domain >= __exit_list_size_app_domain)
		{
			return 0;
		}
		*__onexitend_app_domain = func;
		__onexitend_app_domain++;
		return 1;
	}
}
