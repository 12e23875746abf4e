/*
 * Wraps one native audio CD image so managed callers can set write options, manage the track list
 * and burn the disc. The constructor creates a ManagedEventHandler and registers its native
 * handler with the image. The five event properties only read and write that handler's delegate
 * fields, so the image's write, track-file and audio/video callbacks reach whichever delegates are
 * set when they fire. Settings and track calls pass straight to the native image, turning bools
 * into 1 or 0 and casting enums by value. WriteDisc reaches the drive through the Device wrapper's
 * pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace SelviTor.GarsaRio
{
    internal class AudioCDImage : IAudioCDImage
    {
        /// <summary>
        /// Set once by the constructor and never null-checked, so every member needs it to point at
        /// a live native image.
        /// </summary>
        private unsafe QUASAREN.BRADETOR.IAudioCDImage* m_pImage;
        /// <summary>
        /// Holds the delegate fields behind the event properties; the native image calls into this
        /// handler, not into the delegates themselves.
        /// </summary>
        private ManagedEventHandler m_ManagedHandler;

        public unsafe AudioCDImage(QUASAREN.BRADETOR.IAudioCDImage* pImage)
        {
            m_pImage = pImage;
            m_ManagedHandler = new ManagedEventHandler();
            // Registered once: delegates assigned later through the properties take effect without
            // registering again, because the handler reads its delegate fields only when a
            // callback arrives.
            m_pImage->SetEventHandler(m_ManagedHandler.GetNativeEventHandler());
        }

        public unsafe QUASAREN.BRADETOR.IAudioCDImage* GetPointer()
        {
            return m_pImage;
        }

        /// <summary>
        /// Assigning replaces any earlier delegate rather than adding to it, and null turns the
        /// event off, since the handler's callback checks for null before raising it.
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

        public virtual OnAVStatusEventHandler OnAVStatusEvent
        {
            get
            {
                return m_ManagedHandler.m_OnAVStatusEventHandler;
            }
            set
            {
                m_ManagedHandler.m_OnAVStatusEventHandler = value;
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

        public virtual unsafe IAudioCDImage.eAudioWriteMode AudioWriteMode
        {
            get
            {
                // The native int is cast by value, so 0xe8 reads as awDAO and a number the enum
                // does not name comes back as an unnamed eAudioWriteMode value.
                return (IAudioCDImage.eAudioWriteMode)m_pImage->GetAudioWriteMode();
            }
            set
            {
                // The setter sends the enum's number, for example 0x02 for awTAO.
                m_pImage->SetAudioWriteMode((int)value);
            }
        }

        public virtual unsafe bool CloseDisc
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // The native flag is an int; any nonzero value, 2 as well as 1, reads as true.
                return m_pImage->GetCloseDisc() != 0;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                // True is written as 1 and false as 0.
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
                // PtrToStringUni reads a null-terminated UTF-16 string and gives null for a null
                // native pointer.
                return Marshal.PtrToStringUni(new IntPtr(m_pImage->GetCacheFolder()));
            }
            set
            {
                // The string is pinned only inside this block, so the native setter gets a pointer
                // that stops being fixed once it returns; a null string passes a null pointer.
                fixed (char* p = value)
                {
                    m_pImage->SetCacheFolder(p);
                }
            }
        }

        public virtual unsafe void CancelWrite()
        {
            m_pImage->CancelWrite();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool WriteDisc(IDevice device)
        {
            // The argument must be this library's Device class: another IDevice implementation
            // throws InvalidCastException, and a null device throws NullReferenceException at
            // GetPointer.
            return m_pImage->WriteDisc(((Device)device).GetPointer()) != 0;
        }

        public virtual unsafe IWriteError GetWriteError()
        {
            // Builds a new WriteError wrapper on each call, around whatever pointer the native
            // image returns at that moment.
            return new WriteError(m_pImage->GetWriteError());
        }

        public virtual unsafe int InsertTrack(string filename, int track)
        {
            // The file name is pinned for the call; the track number and the returned int pass
            // through unchanged.
            fixed (char* p = filename)
            {
                return m_pImage->InsertTrack(p, track);
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool RemoveTrack(int track)
        {
            // A nonzero native result means true; the track number is not checked here.
            return m_pImage->RemoveTrack(track) != 0;
        }

        public virtual unsafe int GetTrackCount()
        {
            return m_pImage->GetTrackCount();
        }

        public virtual unsafe string GetTrackFileName(int track)
        {
            // A null native name gives a null string.
            return Marshal.PtrToStringUni(new IntPtr(m_pImage->GetTrackFileName(track)));
        }

        public virtual unsafe IAudioCDImage.eAudioFileType GetTrackAudioFileType(int track)
        {
            // Cast by value: a native 2 reads as aftMp3 and 0xFF as aftUnknown.
            return (IAudioCDImage.eAudioFileType)m_pImage->GetTrackAudioFileType(track);
        }

        public virtual unsafe uint GetTrackSizeBlocks(int track)
        {
            return m_pImage->GetTrackSizeBlocks(track);
        }

        public virtual unsafe void ClearTracks()
        {
            m_pImage->ClearTracks();
        }

        public virtual unsafe uint GetImageSizeBlocks()
        {
            // A block count read anew from the native image on each call.
            return m_pImage->GetImageSizeBlocks();
        }
    }
}
