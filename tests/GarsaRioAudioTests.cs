/*
 * Checks audio CD images from end to end. Each test builds an image from silent WAV files made by
 * WriteWav, writes it to device 0 of a fresh DVDEngine, and asserts on the events raised and the
 * disc left behind. xUnit makes a new instance of the class for each test, so every test gets its
 * own temp folder and engine, and Dispose removes both. The expected block counts assume 75 blocks
 * per second of CD audio, so a one second WAV is 75 blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SelviTor.GarsaRio;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Job G11: audio CD images of WAV files that the tests write, written to the stand-in drive.
    /// </summary>
    public class GarsaRioAudioTests : IDisposable
    {
        /// <summary>
        /// The GUID in the name keeps runs from sharing files. Dispose deletes the folder with
        /// everything in it.
        /// </summary>
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "GarsaRioAudioTests-" + Guid.NewGuid().ToString("N"));
        private readonly DVDEngine m_Engine = new DVDEngine();

        public GarsaRioAudioTests()
        {
            Directory.CreateDirectory(m_Folder);
        }

        public void Dispose()
        {
            m_Engine.Dispose();
            Directory.Delete(m_Folder, true);
        }

        /// <summary>
        /// A CD quality WAV file (44.1 kHz, 16 bit, stereo: 176400 bytes a second) of silence.
        /// </summary>
        internal static string WriteWav(string folder, string name, double seconds)
        {
            string path = Path.Combine(folder, name);
            // One second gives 176400 data bytes. The int cast truncates a fractional byte count.
            int dataBytes = (int)(seconds * 176400);
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                // BinaryWriter writes char arrays in its default UTF-8 encoding, so these ASCII
                // tags take one byte per char. It writes ints and shorts little-endian, as WAV
                // requires.
                w.Write("RIFF".ToCharArray());
                // The RIFF size counts everything after this field: 4 bytes of WAVE, 24 for the
                // fmt chunk with its header, and 8 for the data header, so 36 plus the samples.
                w.Write(36 + dataBytes);
                w.Write("WAVEfmt ".ToCharArray());
                // The fmt chunk is 16 bytes: PCM format 1, 2 channels, 44100 Hz, 176400 bytes a
                // second (44100 × 4), block align 4 (2 channels × 2 bytes), and 16 bits.
                w.Write(16);
                w.Write((short)1);
                w.Write((short)2);
                w.Write(44100);
                w.Write(176400);
                w.Write((short)4);
                w.Write((short)16);
                w.Write("data".ToCharArray());
                w.Write(dataBytes);
                w.Write(new byte[dataBytes]);
            }
            return path;
        }

        [Fact]
        public void TracksAreSizedByPlayTimeAndWrittenWithAVStatus()
        {
            IAudioCDImage image = m_Engine.CreateAudioCDImage();
            string second = WriteWav(m_Folder, "two.wav", 2);
            // A non-ASCII name must reach the AV status event whole (issue 5).
            string first = WriteWav(m_Folder, "Stück für Åsa.wav", 1);
            // The file inserted with 0 is track 1 while it is alone. The next assertion expects
            // the one inserted with 1 to take track 1 and push it to 2. A missing file gives 0 and
            // adds no track.
            Assert.Equal(1, image.InsertTrack(second, 0));
            Assert.Equal(1, image.InsertTrack(first, 1));
            Assert.Equal(0, image.InsertTrack(Path.Combine(m_Folder, "missing.wav"), 0));
            Assert.Equal(new[] { first, second }, new[] { image.GetTrackFileName(1), image.GetTrackFileName(2) });
            Assert.Equal(IAudioCDImage.eAudioFileType.aftWav, image.GetTrackAudioFileType(2));
            // One second and two seconds at 75 blocks a second give 75 + 150 = 225 for the whole
            // image.
            Assert.Equal(new uint[] { 75, 150, 225 }, new[] { image.GetTrackSizeBlocks(1), image.GetTrackSizeBlocks(2), image.GetImageSizeBlocks() });

            List<string> av = new List<string>();
            List<IWriteStatus.eWriteStatusCode> statuses = new List<IWriteStatus.eWriteStatusCode>();
            // Each AV event is logged as status, track, progress and file name, so the Contains
            // checks below can match whole lines.
            image.OnAVStatusEvent = (s, e) => av.Add(e.status + " " + e.track + " " + e.progress + " " + e.filename);
            image.OnWriteStatusEvent = (s, e) => statuses.Add(e.status.GetWriteStatusCode());
            IDevice device = m_Engine.GetDevice(0);
            Assert.True(image.WriteDisc(device));

            Assert.Contains("avsDecodeStarted 1 0 " + first, av);
            Assert.Contains("avsDecodeComplete 1 100 " + first, av);
            Assert.Contains("avsDecodeComplete 2 100 " + second, av);
            Assert.Equal(IWriteStatus.eWriteStatusCode.wsPreparingImage, statuses.First());
            Assert.Contains(IWriteStatus.eWriteStatusCode.wsWriting, statuses);
            Assert.Equal(IWriteStatus.eWriteStatusCode.wsWriteSuccess, statuses.Last());
            // After the write, the disc must hold both tracks and use exactly the image's 225
            // blocks.
            Assert.Equal(2, device.GetDiscInfo().GetLastTrackNumber());
            Assert.Equal(225u, device.GetUsedSpaceBlocks(true));
        }

        [Fact]
        public void CancelFromAVStatusStopsTheWrite()
        {
            IAudioCDImage image = m_Engine.CreateAudioCDImage();
            image.InsertTrack(WriteWav(m_Folder, "one.wav", 1), 0);
            // This starts at wsWriting, so the assertion below passes only if a later status
            // reports the cancel.
            IWriteStatus.eWriteStatusCode last = IWriteStatus.eWriteStatusCode.wsWriting;
            image.OnAVStatusEvent = (s, e) => e.cancel = true;
            image.OnWriteStatusEvent = (s, e) => last = e.status.GetWriteStatusCode();
            IDevice device = m_Engine.GetDevice(0);

            // Cancelling from an AV event makes WriteDisc return false and leaves no session on
            // the disc.
            Assert.False(image.WriteDisc(device));
            Assert.Equal(IWriteStatus.eWriteStatusCode.wsWriteCancelled, last);
            Assert.Equal(0, device.GetDiscInfo().GetSessionCount());
        }

        [Fact]
        public void UnreadableTrackRaisesTheWarning()
        {
            IAudioCDImage image = m_Engine.CreateAudioCDImage();
            string broken = Path.Combine(m_Folder, "broken.wav");
            File.WriteAllText(broken, "this is not audio");
            image.InsertTrack(broken, 0);
            // The WAV inserted with 0 goes after the broken file, so the broken file stays track
            // 1.
            image.InsertTrack(WriteWav(m_Folder, "one.wav", 1), 0);
            Assert.Equal(IAudioCDImage.eAudioFileType.aftUnknown, image.GetTrackAudioFileType(1));
            List<string> warnings = new List<string>();
            bool ignore = false;
            image.OnTrackFileWarningEvent = (s, e) =>
            {
                warnings.Add(e.track + " " + e.error.GetFileErrorCode() + " " + e.error.GetFileName());
                // The handler reads ignore on each call, so it refuses the warning on the first
                // write and accepts it on the second.
                e.ignoreWarning = ignore;
            };
            IDevice device = m_Engine.GetDevice(0);

            Assert.False(image.WriteDisc(device));
            Assert.Equal(new[] { "1 feDecodeError " + broken }, warnings);
            Assert.Equal(IWriteError.eWriteErrorCode.weSourceFileError, image.GetWriteError().GetWriteErrorCode());
            Assert.Equal(0, device.GetDiscInfo().GetSessionCount());

            ignore = true;
            Assert.True(image.WriteDisc(device));
            // With the warning ignored, the broken track adds nothing, and only the one second
            // WAV's 75 blocks are used.
            Assert.Equal(75u, device.GetUsedSpaceBlocks(true));
        }

        [Fact]
        public void WriteWithTheTrayOpenFailsWithNoMedia()
        {
            IAudioCDImage image = m_Engine.CreateAudioCDImage();
            image.InsertTrack(WriteWav(m_Folder, "one.wav", 1), 0);
            // The start value is weNoError, so the assertion shows that the error event ran.
            IWriteError.eWriteErrorCode code = IWriteError.eWriteErrorCode.weNoError;
            image.OnWriteErrorEvent = (s, e) => code = e.error.GetWriteErrorCode();
            IDevice device = m_Engine.GetDevice(0);
            device.Eject(true);

            Assert.False(image.WriteDisc(device));
            Assert.Equal(IWriteError.eWriteErrorCode.weNoMedia, code);
        }

        [Fact]
        public void NoTracksOrAClosedDiscRefuseTheWrite()
        {
            IAudioCDImage image = m_Engine.CreateAudioCDImage();
            IWriteError.eWriteErrorCode code = IWriteError.eWriteErrorCode.weNoError;
            image.OnWriteErrorEvent = (s, e) => code = e.error.GetWriteErrorCode();
            IDevice device = m_Engine.GetDevice(0);
            // An image with no tracks is refused with its own error code.
            Assert.False(image.WriteDisc(device));
            Assert.Equal(IWriteError.eWriteErrorCode.weNoTracksToWrite, code);

            image.InsertTrack(WriteWav(m_Folder, "one.wav", 1), 0);
            // CloseDisc closes the disc on this write. The second write then finds no free space
            // and fails, and the disc stays complete with one session.
            image.CloseDisc = true;
            Assert.True(image.WriteDisc(device));
            Assert.False(image.WriteDisc(device));
            Assert.Equal(IWriteError.eWriteErrorCode.weImageExceedsFreeSpace, code);
            Assert.Equal(IDiscInfo.eDiscStatus.dsComplete, device.GetDiscInfo().GetDiscStatus());
            Assert.Equal(1, device.GetDiscInfo().GetSessionCount());
        }
    }
}
