/*
 * Checks the disc engine through its only drive: a rejected licence code, the drive's identity and
 * capabilities, tray, lock and mount control, an audio write followed by an erase, and an erase
 * with the tray open. xUnit builds a new instance per test, so every test gets its own engine from
 * the field initialiser and its own temp folder, and Dispose releases both afterwards. Changes
 * made through one IDevice, such as ejecting or writing, must show in later queries on the same
 * object.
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
    /// Jobs G1 to G5: the engine, its licence, the stand-in drive and the disc in it.
    /// </summary>
    public class GarsaRioDriveTests : IDisposable
    {
        /// <summary>
        /// The GUID suffix keeps the folders of tests that run side by side apart, and Dispose
        /// deletes the folder recursively along with everything written into it.
        /// </summary>
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "GarsaRioDriveTests-" + Guid.NewGuid().ToString("N"));
        private readonly DVDEngine m_Engine = new DVDEngine();

        public GarsaRioDriveTests()
        {
            Directory.CreateDirectory(m_Folder);
        }

        public void Dispose()
        {
            m_Engine.Dispose();
            Directory.Delete(m_Folder, true);
        }

        [Fact]
        public void WrongLicenceCodeLeavesTheEngineInTrial()
        {
            // When the engine does not accept a code, LicenseCode reads back as the trial text and
            // not as the value just assigned.
            m_Engine.LicenseCode = "ABCDEFGHIJKLMNOPQRSTU";
            Assert.Equal("Trial License", m_Engine.LicenseCode);
            // Disposing twice here, and once more in the class's Dispose, must not throw.
            m_Engine.Dispose();
            m_Engine.Dispose();
        }

        [Fact]
        public void TheDriveAnswersAsADVDWriter()
        {
            Assert.Equal(1, m_Engine.GetDeviceCount());
            Assert.Null(m_Engine.GetDevice(1));
            IDevice device = m_Engine.GetDevice(0);
            Assert.Equal(0, device.GetDeviceIndex());
            Assert.Equal(device.GetDriveLetter() + ": " + device.GetVendor() + " " + device.GetModel() + " " + device.GetFirmwareVersion(), device.GetDeviceString());
            Assert.True(device.IsWriter() && device.IsCDWriter());
            Assert.True(device.IsFeatureSupported(IDevice.eFeatures.dfWriteDVDRW));
            Assert.False(device.IsFeatureSupported(IDevice.eFeatures.dfWriteBDR));
            Assert.Equal(IDevice.eMechType.mTray, device.GetMechanismType());
            // The maximum write speed equals the first entry of the drive's write speed list.
            Assert.Equal(device.GetWriteSpeedValue(0), device.GetMaxWriteSpeed());
            // On the display scale the drive writes at 6 and reads at 16, compared to two decimal
            // places.
            Assert.Equal(6.0, device.CalculateDisplaySpeed(device.GetMaxWriteSpeed()), 2);
            Assert.Equal(16.0, device.CalculateDisplaySpeed(device.GetMaxReadSpeed()), 2);
        }

        [Fact]
        public void DriveControlIsSeenByLaterQueries()
        {
            IDevice device = m_Engine.GetDevice(0);
            Assert.True(device.Eject(true));
            Assert.Equal(IDiscInfo.eMediaType.mtNOT_LOADED, device.GetDiscInfo().GetMediaType());
            Assert.True(device.Load(true));
            Assert.Equal(IDiscInfo.eMediaType.mtDVDRW, device.GetDiscInfo().GetMediaType());

            device.Lock();
            // The lock-state feature reports the drive's current lock, so its answer flips with
            // each Lock and Unlock call.
            Assert.True(device.IsFeatureSupported(IDevice.eFeatures.dfLockState));
            device.Unlock();
            Assert.False(device.IsFeatureSupported(IDevice.eFeatures.dfLockState));

            device.UnMount();
            Assert.Equal(0u, device.GetCapacityBlocks(true));
            device.Mount();
            Assert.True(device.GetCapacityBlocks(true) > 0);
        }

        [Fact]
        public void WrittenDiscFiguresThenEraseToBlank()
        {
            IDevice device = m_Engine.GetDevice(0);
            IAudioCDImage image = m_Engine.CreateAudioCDImage();
            image.InsertTrack(GarsaRioAudioTests.WriteWav(m_Folder, "one.wav", 1), 0);
            image.InsertTrack(GarsaRioAudioTests.WriteWav(m_Folder, "two.wav", 2), 0);
            Assert.True(image.WriteDisc(device));
            Assert.True(device.Refresh(true));

            IDiscInfo info = device.GetDiscInfo();
            Assert.Equal(IDiscInfo.eDiscStatus.dsIncomplete, info.GetDiscStatus());
            // The audio write leaves the disc incomplete, with one session that holds tracks 1 and
            // 2.
            Assert.Equal(new[] { 1, 1, 2 }, new[] { info.GetSessionCount(), info.GetFirstTrackNumber(), info.GetLastTrackNumber() });
            using (SessionInfo session = new SessionInfo())
            using (Toc toc = new Toc())
            using (TrackInfo track = new TrackInfo())
            {
                Assert.True(device.ReadSessionInfo(session) && device.ReadToc(toc) && device.ReadTrackInfo(track, 2));
                Assert.Equal(new[] { 1, 1, 1, 2 }, new[] { session.FirstSession, session.LastSession, toc.FirstTrack, toc.LastTrack });
                // Track 2 of session 1 starts at block 75 and runs for 150 blocks; the casts let
                // all four figures share one uint array.
                Assert.Equal(new[] { 2u, 1u, 75u, 150u }, new[] { (uint)track.TrackNumber, (uint)track.SessionNumber, track.Address, track.Size });
            }
            // Used space is the block where track 2 ends, 75 + 150 = 225, and free space is the
            // capacity less those 225 blocks.
            Assert.Equal(225u, device.GetUsedSpaceBlocks(true));
            Assert.Equal(device.GetCapacityBlocks(true) - 225, device.GetFreeSpaceBlocks(true));
            Assert.Equal(0u, device.GetLogicalVolumeTypes(1));

            List<OnEraseStatusEventArgs.eEraseStatusCode> statuses = new List<OnEraseStatusEventArgs.eEraseStatusCode>();
            List<int> progress = new List<int>();
            // The handler records each status and progress value, so their order and final values
            // can be checked after EraseDisc returns.
            device.OnEraseStatusEvent = (s, e) => { statuses.Add(e.status); progress.Add(e.progress); };
            m_Engine.GetDevice(0);
            Assert.True(device.EraseDisc(true, 0));
            Assert.Equal(OnEraseStatusEventArgs.eEraseStatusCode.esEraseComplete, statuses.Last());
            // Comparing the progress list with a sorted copy of itself proves that progress never
            // goes down during the erase.
            Assert.Equal(progress.OrderBy(p => p), progress);
            Assert.Equal(100, progress.Last());

            info = device.GetDiscInfo();
            Assert.Equal(IDiscInfo.eDiscStatus.dsEmpty, info.GetDiscStatus());
            Assert.Equal(0, info.GetSessionCount());
            Assert.Equal(0u, device.GetUsedSpaceBlocks(true));
            using (Toc toc = new Toc())
            {
                Assert.False(device.ReadToc(toc));
            }
        }

        [Fact]
        public void EraseWithTheTrayOpenReportsTheDeviceError()
        {
            IDevice device = m_Engine.GetDevice(0);
            // The variable starts at a code other than the expected one, so the assertion fails if
            // the error handler never runs.
            IDeviceError.eDeviceErrorCode reported = IDeviceError.eDeviceErrorCode.devNoAdditionalSenseInfo;
            device.OnEraseErrorEvent = (s, e) => reported = e.error.GetDeviceErrorCode();
            device.Eject(true);

            // With the tray open the erase fails and raises the error event, and the same error
            // stays readable from GetDeviceError, with its sense bytes shown as hex pairs
            // separated by spaces.
            Assert.False(device.EraseDisc(true, 0));
            Assert.Equal(IDeviceError.eDeviceErrorCode.devMediumNotPresent_TrayOpen, reported);
            Assert.Equal(IDeviceError.eDeviceErrorCode.devMediumNotPresent_TrayOpen, device.GetDeviceError().GetDeviceErrorCode());
            Assert.Equal("02 3A 02", device.GetDeviceError().GetSenseString());
        }
    }
}
