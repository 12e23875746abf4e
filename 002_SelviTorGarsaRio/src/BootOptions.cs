/*
 * Wraps the native boot options of a data image; DataImage and DynamicDataImage each build one
 * from the pointer their native image returns. Each property reads or writes the native value
 * directly, casting enums by value, passing numbers unchanged and marshaling the boot file path as
 * a UTF-16 string.
 */
using System;
using System.Runtime.InteropServices;

namespace SelviTor.GarsaRio
{
    internal class BootOptions : IBootOptions
    {
        /// <summary>
        /// Set once by the constructor; every property dereferences it.
        /// </summary>
        private unsafe QUASAREN.BRADETOR.IBootOptions* m_pOptions;

        public unsafe BootOptions(QUASAREN.BRADETOR.IBootOptions * pOptions)
        {
            m_pOptions = pOptions;
        }

        public unsafe QUASAREN.BRADETOR.IBootOptions* GetPointer()
        {
            return m_pOptions;
        }

        public virtual unsafe IBootOptions.eBootPlatform BootPlatform
        {
            get
            {
                // A native 1 reads as btpPowerPC; a number the enum does not name comes back
                // unnamed.
                return (IBootOptions.eBootPlatform)m_pOptions->GetBootPlatform();
            }
            set
            {
                m_pOptions->SetBootPlatform((int)value);
            }
        }

        public virtual unsafe IBootOptions.eMediaTypeEmulation MediaTypeEmulation
        {
            get
            {
                return (IBootOptions.eMediaTypeEmulation)m_pOptions->GetMediaTypeEmulation();
            }
            set
            {
                // Sends the enum's number, for example 2 for mteFloppy1_44MB.
                m_pOptions->SetMediaTypeEmulation((int)value);
            }
        }

        public virtual unsafe ushort LoadSegmentWord
        {
            get
            {
                return m_pOptions->GetLoadSegmentWord();
            }
            set
            {
                // The ushort is passed as is; no range check happens on this side.
                m_pOptions->SetLoadSegmentWord(value);
            }
        }

        public virtual unsafe ushort SectorCount
        {
            get
            {
                return m_pOptions->GetSectorCount();
            }
            set
            {
                m_pOptions->SetSectorCount(value);
            }
        }

        public virtual unsafe byte PartitionType
        {
            get
            {
                return m_pOptions->GetPartitionType();
            }
            set
            {
                m_pOptions->SetPartitionType(value);
            }
        }

        public virtual unsafe string BootFilePath
        {
            get
            {
                // A null native pointer gives a null string.
                return Marshal.PtrToStringUni(new IntPtr(m_pOptions->GetBootFilePath()));
            }
            set
            {
                // The path is pinned only for the setter call; a null string passes a null
                // pointer.
                fixed (char* p = value)
                {
                    m_pOptions->SetBootFilePath(p);
                }
            }
        }
    }
}
