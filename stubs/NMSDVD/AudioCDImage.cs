// Stand-in for the native engine (see Native.cs): an audio CD image, its tracks and their write.
// Real decoding is not done: a track is written as its play time's worth of 2352-byte blocks of
// the file's bytes (a WAV file's PCM data), so the disc gets one track of the right size per file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SelviTor.GarsaRio;
using AVStatus = QUASAREN.BRADETOR.IAudioVideoSink.eAVStatusCode;
using FileType = SelviTor.GarsaRio.IAudioCDImage.eAudioFileType;
using WriteStatus = SelviTor.GarsaRio.IWriteStatus.eWriteStatusCode;

namespace QUASAREN.BRADETOR
{
    internal unsafe struct IAudioCDImage
    {
        private IntPtr m_hImpl;

        private class Track
        {
            public string FileName;
            public FileType Type;
            public uint Blocks;
        }

        private class Impl : NativeObject
        {
            public NativeEventHandler* m_pEventHandler;
            public uint m_nImageID;
            public uint m_nWriteSpeed;
            public int m_eWriteMode = (int)SelviTor.GarsaRio.IAudioCDImage.eAudioWriteMode.awDAO;
            public int m_bCloseDisc;
            public int m_bTestMode;
            public int m_bBufferProtect;
            public int m_bCacheMode;
            public char* m_sCacheFolder;
            public char* m_sAVFileName;
            public bool m_bCancel;
            public List<Track> m_Tracks = new List<Track>();
            public IWriteStatus* m_pStatus = Native.Alloc<IWriteStatus>();
            public IWriteError* m_pError = Native.Alloc<IWriteError>();

            /// <summary>
            /// Decodes every track with AV status events, warning for a track it cannot decode,
            /// then writes them to the disc as one session with write status events.
            /// </summary>
            public bool WriteDisc(IDevice* pDevice)
            {
                m_bCancel = false;
                *m_pStatus = default(IWriteStatus);
                m_pError->m_eCode = (int)SelviTor.GarsaRio.IWriteError.eWriteErrorCode.weNoError;
                Native.SetString(ref m_pError->m_sErrorMsg, null);
                m_pError->m_FileError.Set(SelviTor.GarsaRio.IFileError.eFileErrorCode.feNoError, null, null);
                if (pDevice == null || !pDevice->IsLoaded())
                {
                    m_pError->Raise(m_pEventHandler, m_nImageID, SelviTor.GarsaRio.IWriteError.eWriteErrorCode.weNoMedia, "No medium in the drive.");
                    return false;
                }
                List<Stream> sources = new List<Stream>();
                List<uint> starts = new List<uint>();
                for (int i = 0; i < m_Tracks.Count; i++)
                {
                    byte[] data = Decode(m_Tracks[i], i + 1);
                    if (m_bCancel)
                    {
                        return Cancelled();
                    }
                    if (data == null)
                    {
                        IFileError* pFileError = &m_pError->m_FileError;
                        pFileError->Set(SelviTor.GarsaRio.IFileError.eFileErrorCode.feDecodeError, m_Tracks[i].FileName, "The audio file cannot be decoded.");
                        int bIgnore = 0;
                        if (m_pEventHandler != null)
                        {
                            Module1.ForwardTrackFileWarning(m_pEventHandler, m_nImageID, pFileError, i + 1, &bIgnore);
                        }
                        if (bIgnore == 1)
                        {
                            continue;
                        }
                        m_pError->Raise(m_pEventHandler, m_nImageID, SelviTor.GarsaRio.IWriteError.eWriteErrorCode.weSourceFileError, "Track " + (i + 1) + " cannot be decoded.");
                        return false;
                    }
                    starts.Add(m_pStatus->m_nImageTotalBlocks);
                    m_pStatus->m_nImageTotalBlocks += (uint)(data.Length / Disc.AudioBlockSize);
                    sources.Add(new MemoryStream(data));
                }
                if (sources.Count == 0)
                {
                    m_pError->Raise(m_pEventHandler, m_nImageID, SelviTor.GarsaRio.IWriteError.eWriteErrorCode.weNoTracksToWrite, "The image holds no tracks to write.");
                    return false;
                }
                if (m_pStatus->m_nImageTotalBlocks > pDevice->GetDisc().FreeBlocks)
                {
                    m_pError->Raise(m_pEventHandler, m_nImageID, SelviTor.GarsaRio.IWriteError.eWriteErrorCode.weImageExceedsFreeSpace, "The image does not fit in the free space of the disc.");
                    return false;
                }
                m_pStatus->m_nTrackCount = sources.Count;
                if (m_pStatus->Raise(m_pEventHandler, m_nImageID, WriteStatus.wsPreparingImage) || m_bCancel)
                {
                    return Cancelled();
                }
                if (m_bTestMode == 0)
                {
                    bool written = pDevice->GetDisc().WriteSession(sources, true, m_bCloseDisc != 0, (track, done, total) =>
                    {
                        m_pStatus->m_nCurrentTrack = track + 1;
                        m_pStatus->m_nTrackBlocksWritten = done;
                        m_pStatus->m_nTrackTotalBlocks = total;
                        m_pStatus->m_nImageBlocksWritten = starts[track] + done;
                        return !m_pStatus->Raise(m_pEventHandler, m_nImageID, WriteStatus.wsWriting) && !m_bCancel;
                    });
                    if (!written)
                    {
                        return Cancelled();
                    }
                }
                m_pStatus->Raise(m_pEventHandler, m_nImageID, WriteStatus.wsWriteSuccess);
                return true;
            }

            private bool Cancelled()
            {
                m_pStatus->Raise(m_pEventHandler, m_nImageID, WriteStatus.wsWriteCancelled);
                return false;
            }

            /// <summary>
            /// The track's audio blocks, a second at a time with AV status events; null when the
            /// file cannot be read. A cancel from an event sets m_bCancel.
            /// </summary>
            private byte[] Decode(Track track, int number)
            {
                long blocks = PlayBlocks(track.FileName, track.Type);
                if (blocks < 0)
                {
                    return null;
                }
                byte[] file = File.ReadAllBytes(track.FileName);
                int offset = 0, length = file.Length;
                if (track.Type == FileType.aftWav)
                {
                    FindWavData(file, out offset, out length);
                }
                byte[] data = new byte[blocks * Disc.AudioBlockSize];
                Native.SetString(ref m_sAVFileName, track.FileName);
                RaiseAV(AVStatus.avsDecodeStarted, 0, number);
                for (int done = 0; done < data.Length && !m_bCancel;)
                {
                    int count = Math.Min(75 * (int)Disc.AudioBlockSize, data.Length - done);
                    if (length > done)
                    {
                        Array.Copy(file, offset + done, data, done, Math.Min(count, length - done));
                    }
                    done += count;
                    RaiseAV(AVStatus.avsDecoding, (int)(100L * done / data.Length), number);
                }
                if (!m_bCancel)
                {
                    RaiseAV(AVStatus.avsDecodeComplete, 100, number);
                }
                return data;
            }

            private void RaiseAV(AVStatus status, int progress, int track)
            {
                int bCancel = 0;
                if (m_pEventHandler != null)
                {
                    Module1.ForwardAVStatus(m_pEventHandler, m_nImageID, status, m_sAVFileName, progress, track, &bCancel);
                }
                m_bCancel |= bCancel == 1;
            }
        }

        private Impl I
        {
            get { return NativeObject.Of<Impl>(m_hImpl); }
        }

        public static IAudioCDImage* CreateInstance()
        {
            return NativeObject.Create<IAudioCDImage>(new Impl());
        }

        public void SetEventHandler(NativeEventHandler* pHandler) { I.m_pEventHandler = pHandler; }

        public uint GetImageID() { return I.m_nImageID; }
        public void SetImageID(uint value) { I.m_nImageID = value; }
        public uint GetWriteSpeed() { return I.m_nWriteSpeed; }
        public void SetWriteSpeed(uint value) { I.m_nWriteSpeed = value; }
        public int GetAudioWriteMode() { return I.m_eWriteMode; }
        public void SetAudioWriteMode(int value) { I.m_eWriteMode = value; }
        public int GetCloseDisc() { return I.m_bCloseDisc; }
        public void SetCloseDisc(int value) { I.m_bCloseDisc = value; }
        public int GetTestMode() { return I.m_bTestMode; }
        public void SetTestMode(int value) { I.m_bTestMode = value; }
        public int GetBufferProtect() { return I.m_bBufferProtect; }
        public void SetBufferProtect(int value) { I.m_bBufferProtect = value; }
        public int GetCacheMode() { return I.m_bCacheMode; }
        public void SetCacheMode(int value) { I.m_bCacheMode = value; }
        public char* GetCacheFolder() { return I.m_sCacheFolder; }
        public void SetCacheFolder(char* value) { Native.SetString(ref I.m_sCacheFolder, Native.String(value)); }

        public void CancelWrite() { I.m_bCancel = true; }
        public int WriteDisc(IDevice* pDevice) { return Native.Bool(I.WriteDisc(pDevice)); }
        public IWriteError* GetWriteError() { return I.m_pError; }

        /// <summary>
        /// Adds the file as track number track (appended when track is not in 1..count) and
        /// returns the number it got; 0 when there is no such file.
        /// </summary>
        public int InsertTrack(char* sFileName, int track)
        {
            string path = Native.String(sFileName);
            if (!File.Exists(path))
            {
                return 0;
            }
            FileType type = ReadFileType(path);
            List<Track> tracks = I.m_Tracks;
            int index = track <= 0 || track > tracks.Count ? tracks.Count : track - 1;
            tracks.Insert(index, new Track { FileName = path, Type = type, Blocks = (uint)Math.Max(0, PlayBlocks(path, type)) });
            return index + 1;
        }

        public int RemoveTrack(int track)
        {
            if (track < 1 || track > I.m_Tracks.Count)
            {
                return 0;
            }
            I.m_Tracks.RemoveAt(track - 1);
            return 1;
        }

        public int GetTrackCount() { return I.m_Tracks.Count; }
        public void ClearTracks() { I.m_Tracks.Clear(); }

        private Track Find(int track)
        {
            return track < 1 || track > I.m_Tracks.Count ? null : I.m_Tracks[track - 1];
        }

        public char* GetTrackFileName(int track) { Track t = Find(track); return t == null ? null : I.Str(t.FileName); }
        public int GetTrackAudioFileType(int track) { Track t = Find(track); return (int)(t == null ? FileType.aftUnknown : t.Type); }
        public uint GetTrackSizeBlocks(int track) { Track t = Find(track); return t == null ? 0 : t.Blocks; }

        public uint GetImageSizeBlocks()
        {
            uint blocks = 0;
            foreach (Track t in I.m_Tracks)
            {
                blocks += t.Blocks;
            }
            return blocks;
        }

        /// <summary>
        /// The type from the file's first bytes; a raw CDDA file has none, so it goes by its
        /// ".cdr" name.
        /// </summary>
        private static FileType ReadFileType(string path)
        {
            if (Path.GetExtension(path).ToLowerInvariant() == ".cdr")
            {
                return FileType.aftRaw;
            }
            byte[] head = new byte[12];
            using (FileStream file = File.OpenRead(path))
            {
                file.Read(head, 0, head.Length);
            }
            string text = Encoding.ASCII.GetString(head);
            if (text.StartsWith("RIFF") && text.Substring(8) == "WAVE")
            {
                return FileType.aftWav;
            }
            if (text.StartsWith("OggS"))
            {
                return FileType.aftOgg;
            }
            if (text.StartsWith("ID3") || (head[0] == 0xFF && (head[1] & 0xE0) == 0xE0))
            {
                return FileType.aftMp3;
            }
            if (head[0] == 0x30 && head[1] == 0x26 && head[2] == 0xB2 && head[3] == 0x75)
            {
                return FileType.aftWma;
            }
            return FileType.aftUnknown;
        }

        /// <summary>
        /// The play time in CD blocks (75 a second): raw CDDA from its size, others read with
        /// TagLib by their type; -1 when the file cannot be read or plays for no time.
        /// </summary>
        private static long PlayBlocks(string path, FileType type)
        {
            if (!File.Exists(path) || type == FileType.aftUnknown)
            {
                return -1;
            }
            if (type == FileType.aftRaw)
            {
                return (new FileInfo(path).Length + Disc.AudioBlockSize - 1) / Disc.AudioBlockSize;
            }
            try
            {
                string mime = "taglib/" + type.ToString().Substring(3).ToLowerInvariant();
                using (TagLib.File file = TagLib.File.Create(new TagLib.File.LocalFileAbstraction(path), mime, TagLib.ReadStyle.Average))
                {
                    long blocks = (long)Math.Ceiling(file.Properties.Duration.TotalMilliseconds * 75 / 1000);
                    return blocks > 0 ? blocks : -1;
                }
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Where a WAV file's "data" chunk lies; the whole file when it has none.
        /// </summary>
        private static void FindWavData(byte[] file, out int offset, out int length)
        {
            for (int pos = 12; pos + 8 <= file.Length; pos += 8 + BitConverter.ToInt32(file, pos + 4) + (BitConverter.ToInt32(file, pos + 4) & 1))
            {
                if (Encoding.ASCII.GetString(file, pos, 4) == "data")
                {
                    offset = pos + 8;
                    length = Math.Min(BitConverter.ToInt32(file, pos + 4), file.Length - offset);
                    return;
                }
            }
            offset = 0;
            length = file.Length;
        }
    }
}
