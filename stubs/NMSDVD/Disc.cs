// Stand-in for the native engine (see Native.cs): the disc in the stand-in drive.
using System;
using System.Collections.Generic;
using System.IO;
using DiscUtils.Streams;

namespace QUASAREN.BRADETOR
{
    /// <summary>
    /// A rewritable DVD that starts blank. Its tracks lie back to back in an image file in the temp
    /// folder, one per engine; the track table and the closed flag are in a ".toc" file beside it.
    /// </summary>
    internal class Disc
    {
        public const uint DataBlockSize = 2048;
        public const uint AudioBlockSize = 2352;
        public const uint CapacityBlocks = 2298496;

        public class Track
        {
            public int Session;
            public int Number;
            public bool Audio;
            public uint Start;
            public uint Blocks;
            public long Offset;

            public long Length
            {
                get { return (long)Blocks * (Audio ? AudioBlockSize : DataBlockSize); }
            }
        }

        public readonly string ImagePath;
        public List<Track> Tracks = new List<Track>();
        public bool Closed;

        public Disc()
        {
            ImagePath = Path.Combine(Path.GetTempPath(), "nmsdvd-" + Guid.NewGuid().ToString("N") + ".img");
            Erase();
        }

        public int SessionCount
        {
            get { return Tracks.Count == 0 ? 0 : Tracks[Tracks.Count - 1].Session; }
        }

        public uint UsedBlocks
        {
            get { return Tracks.Count == 0 ? 0 : Tracks[Tracks.Count - 1].Start + Tracks[Tracks.Count - 1].Blocks; }
        }

        public uint FreeBlocks
        {
            get { return Closed ? 0 : CapacityBlocks - UsedBlocks; }
        }

        /// <summary>
        /// The tracks of a session, numbered from 1.
        /// </summary>
        public List<Track> SessionTracks(int session)
        {
            return Tracks.FindAll(t => t.Session == session);
        }

        /// <summary>
        /// Appends a session holding one track per stream (whole blocks: 2048 bytes for data,
        /// 2352 for audio). progress gets the track index, the blocks of it written and its
        /// total, and returns false to cancel; a cancelled or failed write leaves the disc as it
        /// was.
        /// </summary>
        public bool WriteSession(IList<Stream> sources, bool audio, bool close, Func<int, uint, uint, bool> progress)
        {
            uint blockSize = audio ? AudioBlockSize : DataBlockSize;
            List<Track> written = new List<Track>();
            using (FileStream file = new FileStream(ImagePath, FileMode.Open, FileAccess.ReadWrite))
            {
                long end = file.Length;
                file.Position = end;
                uint start = UsedBlocks;
                byte[] buffer = new byte[blockSize * 64];
                for (int i = 0; i < sources.Count; i++)
                {
                    uint blocks = (uint)((sources[i].Length + blockSize - 1) / blockSize);
                    Track track = new Track { Session = SessionCount + 1, Number = Tracks.Count + i + 1, Audio = audio, Start = start, Blocks = blocks, Offset = file.Position };
                    uint done = 0;
                    while (done < blocks)
                    {
                        Array.Clear(buffer, 0, buffer.Length);
                        int read = 0, n;
                        while (read < buffer.Length && (n = sources[i].Read(buffer, read, buffer.Length - read)) > 0)
                        {
                            read += n;
                        }
                        uint count = Math.Min((uint)((read + blockSize - 1) / blockSize), blocks - done);
                        file.Write(buffer, 0, (int)(count * blockSize));
                        done += count;
                        if (!progress(i, done, blocks))
                        {
                            file.SetLength(end);
                            return false;
                        }
                    }
                    written.Add(track);
                    start += blocks;
                }
            }
            Tracks.AddRange(written);
            Closed |= close;
            Save();
            return true;
        }

        /// <summary>
        /// Reads a track's bytes.
        /// </summary>
        public Stream OpenTrack(Track track)
        {
            FileStream file = new FileStream(ImagePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            return new SubStream(file, Ownership.Dispose, track.Offset, track.Length);
        }

        /// <summary>
        /// Blanks the disc.
        /// </summary>
        public void Erase()
        {
            File.WriteAllBytes(ImagePath, new byte[0]);
            Tracks.Clear();
            Closed = false;
            Save();
        }

        /// <summary>
        /// Writes the track table beside the image.
        /// </summary>
        public void Save()
        {
            List<string> lines = new List<string> { Closed ? "closed" : "open" };
            foreach (Track t in Tracks)
            {
                lines.Add(string.Join(" ", t.Session, t.Number, t.Audio ? "audio" : "data", t.Start, t.Blocks, t.Offset));
            }
            File.WriteAllLines(ImagePath + ".toc", lines);
        }

        /// <summary>
        /// Reads the disc's state again from its files.
        /// </summary>
        public void Refresh()
        {
            string[] lines = File.ReadAllLines(ImagePath + ".toc");
            Closed = lines[0] == "closed";
            Tracks.Clear();
            for (int i = 1; i < lines.Length; i++)
            {
                string[] f = lines[i].Split(' ');
                Tracks.Add(new Track { Session = int.Parse(f[0]), Number = int.Parse(f[1]), Audio = f[2] == "audio", Start = uint.Parse(f[3]), Blocks = uint.Parse(f[4]), Offset = long.Parse(f[5]) });
            }
        }

        public void Delete()
        {
            File.Delete(ImagePath);
            File.Delete(ImagePath + ".toc");
        }
    }
}
