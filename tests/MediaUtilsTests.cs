/*
 * Tests the media helpers of the video converter code through their public members: disc type
 * lookup, CD event handling and its device-volume monitor, download bookkeeping, output folder
 * checks, opening files in the converter, loading presets from XML and listing them in a combo
 * box. Work that needs Windows Forms runs on a new STA thread through OnUiThread, which carries
 * any exception back to the test thread. WithBox builds on that: it dismisses any modal box a call
 * raises and returns the box's caption and text with the call's result, so message-box outcomes
 * can be asserted. A per-instance temp folder holds the files the tests create.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using AlnoZa.DialogForms;
using AlnoZa.MediaUtils;
using AlnoZa.Utils;
using AlnoZa.VideoFileToIPOD;
using SelviTor.GarsaRio;
using Xunit;

namespace Tests
{
    /// <summary>
    /// An xUnit collection definition is only a marker class; the Collection attribute below joins
    /// the tests to it by name, and DisableParallelization stops this collection from running
    /// beside any other.
    /// </summary>
    [CollectionDefinition("MediaUtils forms", DisableParallelization = true)]
    public class MediaUtilsFormsCollection
    {
    }

    /// <summary>
    /// The jobs of AlnoZa.MediaUtils, through its public surface. Windows, message boxes and the
    /// console are touched one test at a time, each on a thread of its own.
    /// </summary>
    [Collection("MediaUtils forms")]
    public class MediaUtilsTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "MediaUtilsTests-" + Guid.NewGuid().ToString("N"));

        public MediaUtilsTests()
        {
            Directory.CreateDirectory(m_Folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_Folder, true);
        }

        private static void OnUiThread(Action action)
        {
            Exception error = null;
            // Exceptions are caught on the worker thread, because an unhandled one there would end
            // the test process, and are rethrown on the calling thread after Join.
            Thread thread = new Thread(() =>
            {
                try { action(); }
                catch (Exception e) { error = e; }
            });
            // Windows Forms controls and modal dialogs need a single-threaded apartment, and the
            // apartment must be set before Start.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
                throw new Exception("UI thread: " + error.Message, error);
        }

        /// <summary>
        /// Runs the call on a UI thread and closes the message box it shows; caption and text are
        /// null when no box was shown.
        /// </summary>
        private static (bool result, string caption, string text) WithBox(Func<bool> call)
        {
            bool result = false;
            string caption = null, text = null;
            OnUiThread(() =>
            {
                // A Windows Forms timer ticks on this thread's message loop, which the modal box
                // keeps running while call() is blocked inside it; every 100 ms a tick looks for
                // the newest modal form.
                using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
                {
                    timer.Tick += (sender, e) =>
                    {
                        Form box = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Modal);
                        if (box == null)
                            return;
                        // Only the first box found is read and closed, and closing it ends its
                        // modal loop so that call() can return.
                        timer.Stop();
                        caption = box.Text;
                        // The box shows its text in a label, or draws it from a field of its own.
                        text = box.Controls.OfType<Label>().Select(l => l.Text).FirstOrDefault()
                            ?? (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(box);
                        box.Close();
                    };
                    timer.Start();
                    result = call();
                }
            });
            return (result, caption, text);
        }

        // M1
        [Theory]
        [InlineData(IDiscInfo.eMediaType.mtCDR, "CD-R", 703.0 * 1024 * 1024, 0)]
        [InlineData(IDiscInfo.eMediaType.mtDVDRW, "DVD-RW", 4.37 * 1024 * 1024 * 1024, 1)]
        [InlineData(IDiscInfo.eMediaType.mtDVDPR_DUAL, "DVD+R Dual Layer", 7.95 * 1024 * 1024 * 1024, 2)]
        [InlineData(IDiscInfo.eMediaType.mtBDRE, "BD-RE (Blu-Ray)", 23.28 * 1024 * 1024 * 1024, 3)]
        [InlineData(IDiscInfo.eMediaType.mtDVDROM, "DVD-ROM", 0.0, 1)]
        [InlineData(IDiscInfo.eMediaType.mtNOT_LOADED, "No Media", 0.0, -1)]
        [InlineData(IDiscInfo.eMediaType.mtHDDVDR, "Unknown Media", 0.0, -2)]
        public void GetDiscTypeInfo_GivesNameCapacityAndFamily(IDiscInfo.eMediaType type, string name, double capacity, long family)
        {
            // The rows give family index 0 for CD-R, 1 for the DVD types, 2 for dual layer and 3
            // for Blu-ray, with -1 for no media and -2 for an unknown type; DVD-ROM shares index 1
            // but has capacity 0.
            BurnerTypes.DiscInfo info = BurnerTypes.GetDiscTypeInfo(type);

            Assert.Equal(name, info.Name);
            // Capacities such as 703 × 1024 × 1024 are compared after rounding to 0 decimal
            // places.
            Assert.Equal(capacity, info.Capacity, 0);
            Assert.Equal(family, info.TypeIndex);
        }

        // M2: Mono has no WMI; the constructor only prints why.
        [Fact]
        public void CDEventHandler_WithoutWmi_PrintsTheErrorAndCallsNoHandler()
        {
            int calls = 0;
            // Console output is redirected to a StringWriter to capture the constructor's message,
            // and the finally block restores it even if the constructor throws.
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                new CDEventHandler(letter => calls++, letter => calls++);
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.NotEqual("", output.ToString().Trim());
            Assert.Equal(0, calls);
        }

        // M3
        [Fact]
        public void DeviceVolumeMonitor_ReportsMediaVolumeArrivalAndRemoval()
        {
            var inserted = new List<int>();
            var removed = new List<int>();
            OnUiThread(() =>
            {
                // XplatUI is internal, so its static four-argument SendMessage is found by
                // reflection, and the message value is converted to that method's own enum
                // parameter type.
                Type xplatUI = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI", true);
                MethodInfo sendMessage = xplatUI.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                    .Single(m => m.Name == "SendMessage" && m.GetParameters().Length == 4);
                object deviceChange = Enum.ToObject(sendMessage.GetParameters()[1].ParameterType, 0x219);
                // Twenty bytes hold the five 4-byte ints of a broadcast record; the buffer is
                // reused for every message and freed once the form is gone.
                IntPtr volume = Marshal.AllocHGlobal(20);
                using (var form = new Form())
                {
                    form.Show();
                    using (var monitor = new CDEventHandler.DeviceVolumeMonitor(form.Handle))
                    {
                        monitor.OnVolumeInserted += inserted.Add;
                        monitor.OnVolumeRemoved += removed.Add;

                        Action<int, int, int> play = (deviceEvent, mask, flags) =>
                        {
                            // The first field, 20, equals the record's byte length and is followed
                            // by 2, 0, the drive mask and the flags; each call to play copies the
                            // record into the buffer and delivers the message synchronously.
                            int[] broadcast = { 20, 2, 0, mask, flags };
                            Marshal.Copy(broadcast, 0, volume, broadcast.Length);
                            sendMessage.Invoke(null, new object[] { form.Handle, deviceChange, (IntPtr)deviceEvent, volume });
                        };
                        // Traced through the asserts, event 0x8000 with mask 0x8 and flags 1
                        // reaches OnVolumeInserted, and 0x8004 with mask 0x10 and flags 1 reaches
                        // OnVolumeRemoved. Both events with mask 0x20 and flags 0 reach neither
                        // list.
                        play(0x8000, 0x8, 1);
                        play(0x8004, 0x10, 1);
                        play(0x8000, 0x20, 0);
                        play(0x8004, 0x20, 0);
                    }
                }
                Marshal.FreeHGlobal(volume);
            });

            Assert.Equal(new[] { 0x8 }, inserted);
            Assert.Equal(new[] { 0x10 }, removed);

            // A zero window handle is refused with the monitor's own exception.
            Assert.Throws<CDEventHandler.DeviceVolumeMonitorException>(() => new CDEventHandler.DeviceVolumeMonitor(IntPtr.Zero));
            // Forcing a collection runs the finalizer of the monitor whose constructor threw while
            // this test is still the one running.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        // M4
        [Fact]
        public void DownloadingInfo_KeepsOneFileNamePerPreset()
        {
            var info = new DownloadingInfo();
            info.addDownloadedFileInfo("first.mp4", 1);
            info.addDownloadedFileInfo("other.mp3", 2);
            // A second file for preset 1 replaces the first, so each preset keeps one file name,
            // and a preset that was never added gives an empty string.
            info.addDownloadedFileInfo("second.mp4", 1);

            Assert.Equal("second.mp4", info.getDownloadedFileName(1));
            Assert.Equal("other.mp3", info.getDownloadedFileName(2));
            Assert.Equal("", info.getDownloadedFileName(3));
        }

        [Fact]
        public void DownloadingInfo_ClearsTheEntryAndItsChildren()
        {
            var playlist = new DownloadingInfo { IsPlaylist = true };
            var video = new DownloadingInfo { IsVideoFromPlaylist = true };
            // The video is added as a child of the playlist, so clearing the playlist must also
            // clear the child's stored name.
            playlist.childs.Add(video);
            playlist.addDownloadedFileInfo("list.m3u", 0);
            video.addDownloadedFileInfo("video.mp4", 0);

            playlist.clearDownloadedFilesInformation();

            Assert.Equal("", playlist.getDownloadedFileName(0));
            Assert.Equal("", video.getDownloadedFileName(0));
        }

        // M5
        [Fact]
        public void CheckOutputFolder_CreatesANewNestedFolder()
        {
            string path = Path.Combine(m_Folder, "out", "nested");

            // Creating both out and nested in one call succeeds without showing any message box.
            var box = WithBox(() => MediaFunctions.CheckOutputFolder(path));

            Assert.True(box.result);
            Assert.Null(box.caption);
            Assert.True(Directory.Exists(path));
        }

        [Fact]
        public void CheckOutputFolder_ShowsAnErrorForAnEmptyOrUncreatablePath()
        {
            string file = Path.Combine(m_Folder, "file.txt");
            File.WriteAllText(file, "not a folder");
            string underFile = Path.Combine(file, "out");

            var empty = WithBox(() => MediaFunctions.CheckOutputFolder(""));
            var uncreatable = WithBox(() => MediaFunctions.CheckOutputFolder(underFile));
            // DriveInfo answers no drive for a relative path (issue 17).
            var relative = WithBox(() => MediaFunctions.CheckOutputFolder("relative-out"));

            // An empty path gives only the empty-path message; the other two give the path, a
            // newline and the missing-folder message, and all three use the error caption.
            Assert.Equal((false, CommonData.Error, CommonData.OutputPathEmpty), empty);
            Assert.Equal((false, CommonData.Error, underFile + "\n" + CommonData.OutputFolderNotExist), uncreatable);
            Assert.Equal((false, CommonData.Error, "relative-out\n" + CommonData.OutputFolderNotExist), relative);
        }

        // M6
        [Fact]
        public void OpenFileWithConverter_OpensAMediaFile()
        {
            string wave = Path.Combine(m_Folder, "tone.wav");
            using (var writer = new BinaryWriter(File.Create(wave)))
            {
                // One second of 16-bit mono PCM at 8000 samples a second.
                writer.Write("RIFF".ToCharArray()); writer.Write(36 + 16000); writer.Write("WAVEfmt ".ToCharArray());
                writer.Write(16); writer.Write((short)1); writer.Write((short)1); writer.Write(8000); writer.Write(16000);
                writer.Write((short)2); writer.Write((short)16); writer.Write("data".ToCharArray()); writer.Write(16000);
                writer.Write(new byte[16000]);
            }
            var converter = new CVideoConverterClass();

            var box = WithBox(() => MediaFunctions.OpenFileWithConverter(wave, converter, true));

            Assert.True(box.result);
            Assert.Null(box.caption);
            // A successful open shows no box and leaves the converter with a positive duration.
            Assert.True(converter.Duration > 0);
        }

        [Theory]
        [InlineData("TITLE.VOB", CommonData.Information, CommonData.FileFormatNotSupported, true)]
        [InlineData("notes.txt", CommonData.Information, CommonData.CannotReadFile, true)]
        [InlineData("missing.wav", CommonData.Error, CommonData.ReinstallProgramm, false)]
        public void OpenFileWithConverter_ShowsWhyAFileWasNotOpened(string fileName, string caption, string text, bool namesTheFile)
        {
            // Only the text file exists: the DVD file must be refused before the converter would
            // fail on it.
            string name = Path.Combine(m_Folder, fileName);
            File.WriteAllText(Path.Combine(m_Folder, "notes.txt"), "plain text, no media");

            var box = WithBox(() => MediaFunctions.OpenFileWithConverter(name, new CVideoConverterClass(), true));

            Assert.False(box.result);
            Assert.Equal(caption, box.caption);
            // The information boxes show the file path, a blank line and the reason, while the
            // missing file's error box shows only the reinstall message.
            Assert.Equal(namesTheFile ? name + "\n\n" + text : text, box.text);
        }

        // M7
        [Fact]
        public void LoadPresets_ReadsEveryElementIntoItsField()
        {
            string path = Path.Combine(m_Folder, "profiles.xml");
            File.WriteAllText(path,
                "<ProfileSet><Profile><Name>Phone</Name><Description>Small screen</Description><Comment>For phones</Comment>" +
                "<VideoBitrate>768</VideoBitrate><AudioBitrate>128</AudioBitrate><AudioFrequency>44100</AudioFrequency>" +
                "<AudioChannels>2</AudioChannels><FrameRate>29.97</FrameRate><FrameWidth>320</FrameWidth>" +
                "<FrameHeight>240</FrameHeight><AudioFormat>3</AudioFormat><VideoType>4</VideoType></Profile>" +
                "<Profile><Name>Audio only</Name></Profile></ProfileSet>");

            // The second profile has only a name, so it must load with its other fields left
            // unset.
            List<Preset> presets = Preset.LoadPresets(path);

            Assert.Equal(new[] { "Phone", "Audio only" }, presets.Select(p => p.Name));
            Preset phone = presets[0];
            Assert.Equal("Small screen", phone.Description);
            // Boxed values compare by type as well as by value, so each field must be an int
            // except Fps, which must be a double equal to 29.97.
            Assert.Equal(
                new object[] { 768, 128, 44100, 2, 29.97, 320, 240, 3, 4 },
                new object[] { phone.Bitrate, phone.Audiobitrate, phone.Audiofrequency, phone.Audiochannels, phone.Fps, phone.Width, phone.Height, phone.Audioformat, phone.Videoformat });
        }

        [Fact]
        public void LoadPresets_GivesNullForAMissingFileAndThrowsOnANonNumber()
        {
            string path = Path.Combine(m_Folder, "profiles.xml");
            File.WriteAllText(path, "<ProfileSet><Profile><FrameWidth>wide</FrameWidth></Profile></ProfileSet>");

            // A missing file gives null, while a non-numeric FrameWidth makes the number parse
            // throw FormatException out to the caller.
            Assert.Null(Preset.LoadPresets(Path.Combine(m_Folder, "missing.xml")));
            Assert.Throws<FormatException>(() => Preset.LoadPresets(path));
        }

        // M8
        [Fact]
        public void LoadPresetsToComboBox_ReplacesTheItemsWithOnePerPreset()
        {
            var presets = new List<Preset> { new Preset { Name = "Phone" }, new Preset { Name = "Tablet" } };
            string[] shown = null;
            Preset[] items = null;
            OnUiThread(() =>
            {
                using (var comboBox = new ComboBox())
                {
                    comboBox.Items.Add("old item");

                    MediaFunctions.LoadPresetsToComboBox(comboBox, presets);

                    // GetItemText shows that each entry displays its preset's name, and each entry
                    // is a ComboBoxItem that wraps the preset at the same list position.
                    shown = comboBox.Items.Cast<object>().Select(comboBox.GetItemText).ToArray();
                    items = comboBox.Items.Cast<ComboBoxItem<Preset>>().Select(item => item.Item).ToArray();
                }
            });

            Assert.Equal(new[] { "Phone", "Tablet" }, shown);
            Assert.Equal(presets, items);
        }
    }
}
