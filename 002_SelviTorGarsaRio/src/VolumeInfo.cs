/*
 * Wraps the native volume info of a data image: nine string identifiers and file names and four
 * dates, each read from or written to the native object on every access with nothing cached here.
 * Strings cross as UTF-16 and are pinned only for each setter call. Dates cross as file times and
 * surface as boxed DateTime values typed as ValueType.
 */
using System;
using System.Runtime.InteropServices;

namespace SelviTor.GarsaRio
{
    /// <summary>
    /// Provides access to volume information for an IDataImage instance.
    /// </summary>
    internal class VolumeInfo : IVolumeInfo
    {
        /// <summary>
        /// Set once by the constructor; every property dereferences it.
        /// </summary>
        private unsafe QUASAREN.BRADETOR.IVolumeInfo* m_pInfo;

        /// <summary>
        /// Creates a new IVolumeInfo managed wrapper
        /// </summary>
        /// <param name="pInfo">A pointer to an existing IVolumeInfo</param>
        public unsafe VolumeInfo(QUASAREN.BRADETOR.IVolumeInfo * pInfo)
        {
            m_pInfo = pInfo;
        }

        public unsafe QUASAREN.BRADETOR.IVolumeInfo* GetPointer()
        {
            return m_pInfo;
        }

        public virtual unsafe string SystemID
        {
            get
            {
                // A null native pointer gives a null string; this holds for every string getter
                // here.
                return Marshal.PtrToStringUni(new IntPtr(m_pInfo->GetSystemID()));
            }
            set
            {
                // Pinned only for the setter call; a null string passes a null pointer. Every
                // string setter here works the same way.
                fixed (char* p = value)
                {
                    m_pInfo->SetSystemID(p);
                }
            }
        }

        public virtual unsafe string VolumeID
        {
            get
            {
                return Marshal.PtrToStringUni(new IntPtr(m_pInfo->GetVolumeID()));
            }
            set
            {
                fixed (char* p = value)
                {
                    m_pInfo->SetVolumeID(p);
                }
            }
        }

        public virtual unsafe string VolumeSetID
        {
            get
            {
                return Marshal.PtrToStringUni(new IntPtr(m_pInfo->GetVolumeSetID()));
            }
            set
            {
                fixed (char* p = value)
                {
                    m_pInfo->SetVolumeSetID(p);
                }
            }
        }

        public virtual unsafe string PublisherID
        {
            get
            {
                return Marshal.PtrToStringUni(new IntPtr(m_pInfo->GetPublisherID()));
            }
            set
            {
                fixed (char* p = value)
                {
                    m_pInfo->SetPublisherID(p);
                }
            }
        }

        public virtual unsafe string DataPreparerID
        {
            get
            {
                return Marshal.PtrToStringUni(new IntPtr(m_pInfo->GetDataPreparerID()));
            }
            set
            {
                fixed (char* p = value)
                {
                    m_pInfo->SetDataPreparerID(p);
                }
            }
        }

        public virtual unsafe string ApplicationID
        {
            get
            {
                return Marshal.PtrToStringUni(new IntPtr(m_pInfo->GetApplicationID()));
            }
            set
            {
                fixed (char* p = value)
                {
                    m_pInfo->SetApplicationID(p);
                }
            }
        }

        public virtual unsafe string CopyrightFile
        {
            get
            {
                return Marshal.PtrToStringUni(new IntPtr(m_pInfo->GetCopyrightFile()));
            }
            set
            {
                fixed (char* p = value)
                {
                    m_pInfo->SetCopyrightFile(p);
                }
            }
        }

        public virtual unsafe string AbstractFile
        {
            get
            {
                return Marshal.PtrToStringUni(new IntPtr(m_pInfo->GetAbstractFile()));
            }
            set
            {
                fixed (char* p = value)
                {
                    m_pInfo->SetAbstractFile(p);
                }
            }
        }

        public virtual unsafe string BiblioFile
        {
            get
            {
                return Marshal.PtrToStringUni(new IntPtr(m_pInfo->GetBiblioFile()));
            }
            set
            {
                fixed (char* p = value)
                {
                    m_pInfo->SetBiblioFile(p);
                }
            }
        }

        /// <summary>
        /// The dates are boxed DateTime values; the native volume info keeps them as file times.
        /// </summary>
        public virtual unsafe ValueType CreationDateTime
        {
            get
            {
                // FromFileTime returns local time and throws ArgumentOutOfRangeException for a
                // negative native value.
                return DateTime.FromFileTime(m_pInfo->GetCreationDateTime());
            }
            set
            {
                // The box must hold a DateTime: another type throws InvalidCastException and null
                // throws NullReferenceException. ToFileTime treats the value as local time, so a
                // time one second later stores 10,000,000 more units.
                m_pInfo->SetCreationDateTime(((DateTime)value).ToFileTime());
            }
        }

        public virtual unsafe ValueType ModificationDateTime
        {
            get
            {
                // Same conversion as the creation date, local time from the native file time.
                return DateTime.FromFileTime(m_pInfo->GetModificationDateTime());
            }
            set
            {
                // Same unboxing rules as the creation date setter.
                m_pInfo->SetModificationDateTime(((DateTime)value).ToFileTime());
            }
        }

        public virtual unsafe ValueType ExpirationDateTime
        {
            get
            {
                // Local time from the native file time; a negative value throws.
                return DateTime.FromFileTime(m_pInfo->GetExpirationDateTime());
            }
            set
            {
                // Same unboxing and local-to-UTC rules as above.
                m_pInfo->SetExpirationDateTime(((DateTime)value).ToFileTime());
            }
        }

        public virtual unsafe ValueType EffectiveDateTime
        {
            get
            {
                // Local time from the native file time; a negative value throws.
                return DateTime.FromFileTime(m_pInfo->GetEffectiveDateTime());
            }
            set
            {
                // Same unboxing and local-to-UTC rules as above.
                m_pInfo->SetEffectiveDateTime(((DateTime)value).ToFileTime());
            }
        }
    }
}
