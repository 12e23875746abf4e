using System.Runtime.InteropServices;
namespace SelviTor.GarsaRio
{
    // Event handlers for IAudioCDImage

    public interface IAudioCDImage
    {
        /// <summary>
        /// The ID identifies the image in every event's args, so handlers can tell images apart.
        /// </summary>
        uint ImageID
        {
            get;
            set;
        }

        OnWriteStatusEventHandler OnWriteStatusEvent
        {
            get;
            set;
        }

        OnTrackFileWarningEventHandler OnTrackFileWarningEvent
        {
            get;
            set;
        }

        OnTrackFileStatusEventHandler OnTrackFileStatusEvent
        {
            get;
            set;
        }

        OnWriteErrorEventHandler OnWriteErrorEvent
        {
            get;
            set;
        }

        OnAVStatusEventHandler OnAVStatusEvent
        {
            get;
            set;
        }

        /// <summary>
        /// The values are not in order and unknown is 0xFF, so match on the names and do not
        /// range-check.
        /// </summary>
        public enum eAudioFileType
        {
            aftUnknown = 0xFF,
            aftPlugin = 0xFE,    // A plugin reader was found 
            aftRaw = 4,       // CDDA data file '.cdr'.
            aftWma = 3,       // Microsoft® Windows® Media Audio.
            aftMp3 = 2,       // MPEG Audio Layer-3 encoded file '.mp3'
            aftOgg = 1,       // Ogg Vorbis encoded file '.ogg'.
            aftWav = 0        // Microsoft® WAV file '.wav'.
        };

        /// <summary>
        /// These values are flag-like codes, not a sequence; use the named members.
        /// </summary>
        public enum eAudioWriteMode
        {
            awDAOText = 0xc0, // DAO and embed CD-TEXT data.
            awDAO = 0xe8,     // Disc at Once. Same as TAO but without any pauses between tracks. 
            awTAO = 0x02      // Track at Once. Recording session consists of tracks that do not have the Q subcode channel or PQ previously established.
        };

        uint WriteSpeed
        {
            get;
            set;
        }

        eAudioWriteMode AudioWriteMode
        {
            get;
            set;
        }

        /// <summary>
        /// The bool accessors are marshalled as one byte to match a one-byte native boolean.
        /// </summary>
        bool CloseDisc
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;[param: MarshalAs(UnmanagedType.U1)]
            set;
        }

        bool TestMode
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;[param: MarshalAs(UnmanagedType.U1)]
            set;
        }

        bool BufferProtect
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;[param: MarshalAs(UnmanagedType.U1)]
            set;
        }
        
        bool CacheMode
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;[param: MarshalAs(UnmanagedType.U1)]
            set;
        }

        string CacheFolder
        {
            get;
            set;
        }

        void CancelWrite();

        [return: MarshalAs(UnmanagedType.U1)]
        bool WriteDisc(IDevice device);

        IWriteError GetWriteError();

        /// <summary>
        /// The return value is an int rather than a bool; its meaning depends on the
        /// implementation.
        /// </summary>
        int InsertTrack(string filename, int track);

        [return: MarshalAs(UnmanagedType.U1)]
        bool RemoveTrack(int track);

        int GetTrackCount();

        string GetTrackFileName(int track);

        eAudioFileType GetTrackAudioFileType(int track);

        /// <summary>
        /// Sizes are given in blocks, not bytes.
        /// </summary>
        uint GetTrackSizeBlocks(int track);

        void ClearTracks();

        uint GetImageSizeBlocks();
    }
}
