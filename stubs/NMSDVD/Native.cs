// Stand-in for the native disc writing and mastering engine that the shipped library linked in:
// not the engine, but plain C# that lets the wrappers run. Its objects are unmanaged structs on
// the native heap; strings are UTF-16 char*, bools are int 0/1, and each object has a Release().
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace QUASAREN.BRADETOR
{
    /// <summary>
    /// Native heap helpers of the stand-in engine.
    /// </summary>
    internal static unsafe class Native
    {
        /// <summary>
        /// A zeroed struct on the native heap.
        /// </summary>
        public static T* Alloc<T>() where T : unmanaged
        {
            T* p = (T*)Marshal.AllocHGlobal(sizeof(T));
            *p = default(T);
            return p;
        }

        public static void Free(void* p)
        {
            Marshal.FreeHGlobal(new IntPtr(p));
        }

        /// <summary>
        /// Replaces a string field with a native copy of the value, freeing the old one.
        /// </summary>
        public static void SetString(ref char* field, string value)
        {
            Free(field);
            field = value == null ? null : (char*)Marshal.StringToHGlobalUni(value);
        }

        public static string String(char* value)
        {
            return value == null ? null : new string(value);
        }

        public static int Bool(bool value)
        {
            return value ? 1 : 0;
        }
    }

    /// <summary>
    /// Managed state behind a native struct whose only field is a GCHandle to it. Strings handed
    /// out as char* are owned by the object and freed with it.
    /// </summary>
    internal abstract unsafe class NativeObject
    {
        private GCHandle m_hThis;
        private void* m_pStruct;
        private List<IntPtr> m_Strings = new List<IntPtr>();

        /// <summary>
        /// Makes the native struct T, whose first field receives the handle of obj.
        /// </summary>
        public static T* Create<T>(NativeObject obj) where T : unmanaged
        {
            obj.m_hThis = GCHandle.Alloc(obj);
            obj.m_pStruct = Native.Alloc<T>();
            *(IntPtr*)obj.m_pStruct = GCHandle.ToIntPtr(obj.m_hThis);
            return (T*)obj.m_pStruct;
        }

        public static T Of<T>(IntPtr hObject) where T : NativeObject
        {
            return (T)GCHandle.FromIntPtr(hObject).Target;
        }

        /// <summary>
        /// A native copy of the string, valid until the object is released.
        /// </summary>
        public char* Str(string value)
        {
            if (value == null)
            {
                return null;
            }
            IntPtr p = Marshal.StringToHGlobalUni(value);
            m_Strings.Add(p);
            return (char*)p;
        }

        public virtual void Release()
        {
            foreach (IntPtr p in m_Strings)
            {
                Marshal.FreeHGlobal(p);
            }
            m_Strings.Clear();
            Native.Free(m_pStruct);
            m_hThis.Free();
        }
    }

    /// <summary>
    /// The sink through which the engine reports file verify progress.
    /// </summary>
    internal struct IDataVerifySink
    {
        public enum eFileVerifyStatusCode
        {
            fvsVerifying = 0x00,
            fvsFileMatched = 0x01,
            fvsFileMismatched = 0x02,
            fvsReadError = 0x03
        };
    }

    /// <summary>
    /// The sink through which the engine reports audio decoding progress.
    /// </summary>
    internal struct IAudioVideoSink
    {
        public enum eAVStatusCode
        {
            avsDecodeStarted = 0x00,
            avsDecoding = 0x01,
            avsDecodeComplete = 0x02
        };
    }

    /// <summary>
    /// The sink through which a drive reports erase progress.
    /// </summary>
    internal struct IEraseStatusSink
    {
        public enum eEraseStatusCode
        {
            esEraseStarted = 0x00,
            esErasing = 0x01,
            esEraseComplete = 0x02
        };
    }

    /// <summary>
    /// A time on the disc in minutes, seconds and frames; nothing reads it.
    /// </summary>
    internal unsafe struct IMSF
    {
        public static IMSF* CreateInstance()
        {
            return Native.Alloc<IMSF>();
        }
    }
}
