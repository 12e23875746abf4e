/*
 * Exercises the engine's data images from layout to disc: building, enumerating, renaming and
 * removing layout items together with their events, choosing between two sources for one image
 * path, saving an ISO file and reading its settings back with DiscUtils, importing and extracting,
 * and writing to the drive with verification, cancellation and source errors. Further tests cover
 * refused imports, DVD-Video layouts and a dynamic session written piece by piece. WriteFile
 * creates source files in a per-instance temp folder, and ImageOf adds them at the image root
 * under their own names. Each test owns a fresh engine, which Dispose releases before it deletes
 * the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DiscUtils.Iso9660;
using SelviTor.GarsaRio;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs G6 to G10: the data image's layout and settings, its image file and disc writes, its
    /// imports, and the dynamic data image.
    /// </summary>
    public class GarsaRioImageTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "GarsaRioImageTests-" + Guid.NewGuid().ToString("N"));
        private readonly DVDEngine m_Engine = new DVDEngine();

        public GarsaRioImageTests()
        {
            Directory.CreateDirectory(m_Folder);
        }

        public void Dispose()
        {
            m_Engine.Dispose();
            Directory.Delete(m_Folder, true);
        }

        /// <summary>
        /// The method creates any folders the name contains, then fills the file with bytes (i * 7
        /// + name length) mod 256, so for "c.txt" the bytes start 5, 12, 19.
        /// </summary>
        private string WriteFile(string name, int size)
        {
            string path = Path.Combine(m_Folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, Enumerable.Range(0, size).Select(i => (byte)(i * 7 + name.Length)).ToArray());
            return path;
        }

        /// <summary>
        /// Each file is sized at 5000 bytes plus 1000 per character of its name, so "one.bin" gets
        /// 12000 bytes, and it is placed at the image path \name.
        /// </summary>
        private IDataImage ImageOf(params string[] names)
        {
            IDataImage image = m_Engine.CreateDataImage();
            foreach (string name in names)
            {
                image.GetFileLayout().AddItem(WriteFile(name, 5000 + name.Length * 1000), "\\" + name);
            }
            return image;
        }

        [Fact]
        public void LayoutIsBuiltEnumeratedRenamedAndRemoved()
        {
            WriteFile("src/a.txt", 10);
            WriteFile("src/sub/b.txt", 20);
            IDataImage image = m_Engine.CreateDataImage();
            image.ImageID = 7;
            List<string> events = new List<string>();
            // Each handler logs the event kind and the item path; the added and removed handlers
            // also log the image ID set just above, 7.
            image.FileLayout_OnItemAddedEvent = (s, e) => events.Add("added " + e.imageID + " " + e.dataItem.GetImagePath());
            image.FileLayout_OnItemEnumEvent = (s, e) => events.Add("enum " + e.dataItem.GetImagePath());
            image.FileLayout_OnItemRenamedEvent = (s, e) => events.Add("renamed " + e.dataItem.GetImagePath());
            image.FileLayout_OnItemRemovedEvent = (s, e) => events.Add("removed " + e.imageID + " " + e.dataItem.GetImagePath());
            IFileLayout layout = image.GetFileLayout();

            // AddFolder maps the src folder to \data and returns its item, which is used at the
            // end of the test to check instance data.
            IDataItem data = layout.AddFolder(Path.Combine(m_Folder, "src"), "\\data");
            layout.AddItem(WriteFile("c.txt", 30), "\\c.txt");
            // The events show each folder added before its contents, with the subfolder sub and
            // its file coming ahead of a.txt.
            Assert.Equal(new[] { "added 7 \\data", "added 7 \\data\\sub", "added 7 \\data\\sub\\b.txt", "added 7 \\data\\a.txt", "added 7 \\c.txt" }, events);
            // The layout holds three files (a, b and c) and two folders (\data and \data\sub); a
            // depth of 2 is the \data\sub level.
            Assert.Equal(new[] { 3u, 2u }, new[] { layout.GetFileCount(), layout.GetFolderCount() });
            Assert.Equal(2, layout.GetFolderDepth());
            Assert.Equal(20ul, layout.GetItem("\\data\\sub\\b.txt").GetFileSize());
            Assert.Equal("\\data", layout.GetItem("\\data\\a.txt").GetParentFolder().GetImagePath());

            events.Clear();
            // Enumerating \data reports its descendants, but not \data itself, in the order in
            // which they were added.
            Assert.True(layout.EnumerateItems("\\data"));
            Assert.Equal(new[] { "enum \\data\\sub", "enum \\data\\sub\\b.txt", "enum \\data\\a.txt" }, events);

            events.Clear();
            // RenameFile takes only the new name, and the renamed item keeps its old path as its
            // previous image path.
            Assert.True(layout.RenameFile("\\c.txt", "d.txt"));
            // Removing \data\sub removes b.txt with it, which leaves the files a.txt and d.txt and
            // the single folder \data.
            Assert.True(layout.RemoveItem("\\data\\sub"));
            Assert.Equal(new[] { "renamed \\d.txt", "removed 7 \\data\\sub" }, events);
            Assert.Equal("\\c.txt", layout.GetItem("\\d.txt").GetPreviousImagePath());
            Assert.Null(layout.GetItem("\\data\\sub\\b.txt"));
            Assert.Equal(new[] { 2u, 1u }, new[] { layout.GetFileCount(), layout.GetFolderCount() });

            // Instance data set on the item that AddFolder returned is read back through GetItem,
            // so both calls reach the same item.
            data.SetInstanceData(new IntPtr(1234));
            Assert.Equal(new IntPtr(1234), layout.GetItem("\\data").GetInstanceData());
        }

        [Fact]
        public void ReplaceFileAnswerDecidesTheSourcePath()
        {
            string first = WriteFile("first.txt", 10), second = WriteFile("second.txt", 20);
            IDataImage image = m_Engine.CreateDataImage();
            bool answer = false;
            string asked = null;
            // The replace handler records the incoming source path and answers with whatever value
            // answer holds at that moment.
            image.FileLayout_OnItemReplaceFileEnumEvent = (s, e) => { asked = e.newSourcePath; e.replace = answer; };
            IFileLayout layout = image.GetFileLayout();
            layout.AddItem(first, "\\x.txt");

            // Adding a second source at a path that is already taken asks the handler; refusing
            // keeps the first file as the source.
            layout.AddItem(second, "\\x.txt");
            Assert.Equal(second, asked);
            Assert.Equal(first, layout.GetItem("\\x.txt").GetSourceFilePath());

            answer = true;
            // Accepting switches the source to the second file, and the size to its 20 bytes.
            layout.AddItem(second, "\\x.txt");
            Assert.Equal(second, layout.GetItem("\\x.txt").GetSourceFilePath());
            Assert.Equal(20ul, layout.GetItem("\\x.txt").GetFileSize());
        }

        [Fact]
        public void SettingsAreCarriedByTheSavedImage()
        {
            IDataImage image = ImageOf("Mixed Case Name.txt");
            image.GetVolumeInfo().VolumeID = "GARSA_RIO";
            image.GetBootOptions().BootFilePath = WriteFile("boot.img", 2048);
            image.GetBootOptions().MediaTypeEmulation = IBootOptions.eMediaTypeEmulation.mteNoEmulation;
            image.GetBootOptions().LoadSegmentWord = 0x7C0;
            Assert.True(image.SetBootable(true));
            string iso = Path.Combine(m_Folder, "settings.iso");

            Assert.True(image.SaveImageFile(iso));
            string isoName = image.GetFileLayout().GetItem("\\Mixed Case Name.txt").GetISOName();
            using (FileStream file = File.OpenRead(iso))
            {
                // Read with Joliet on, the mixed-case long name is found exactly as given, and the
                // volume label and boot settings come back as they were set.
                CDReader reader = new CDReader(file, true, true);
                Assert.Equal("GARSA_RIO", reader.VolumeLabel);
                Assert.True(reader.FileExists("\\Mixed Case Name.txt"));
                Assert.True(reader.HasBootImage);
                Assert.Equal(BootDeviceEmulation.NoEmulation, reader.BootEmulation);
                Assert.Equal(0x7C0, reader.BootLoadSegment);
                // A second reader on the same stream, with Joliet off, sees the plain ISO 9660
                // directory, where the file is listed under the name that GetISOName reports.
                Assert.True(new CDReader(file, false, false).FileExists("\\" + isoName));
            }
        }

        [Fact]
        public void SavedImageIsImportedAndAFileExtracted()
        {
            IDataImage image = ImageOf("one.bin", "two.bin");
            string iso = Path.Combine(m_Folder, "saved.iso");
            Assert.True(image.SaveImageFile(iso));
            // The reported image size matches the length of the saved file exactly, and the block
            // count is that size divided by the block size.
            Assert.Equal((ulong)new FileInfo(iso).Length, image.GetImageSizeBytes());
            Assert.Equal(image.GetImageSizeBytes() / image.GetBlockSize(), image.GetImageSizeBlocks());

            IDataImage imported = m_Engine.CreateDataImage();
            Assert.True(imported.ImportImageFile(iso));
            Assert.True(imported.IsImported);
            IDataItem two = imported.GetFileLayout().GetItem("\\two.bin");
            // The name two.bin is 7 characters long, so the file holds 5000 + 7000 = 12000 bytes
            // in a single extent, and those bytes start at FirstBlock × 2048 in the ISO file.
            Assert.True(two.IsImported());
            Assert.Equal(1, two.GetExtentCount());
            byte[] source = File.ReadAllBytes(Path.Combine(m_Folder, "two.bin"));
            Assert.Equal((ulong)source.Length, two.GetExtent(0).Length);
            Assert.Equal(source, File.ReadAllBytes(iso).Skip((int)two.GetExtent(0).FirstBlock * 2048).Take(source.Length));

            string extracted = Path.Combine(m_Folder, "extracted.bin");
            // Extracting copies the item's bytes out of the imported image into a new file, which
            // must equal the source file.
            Assert.True(imported.ExtractFileItem(extracted, two));
            Assert.Equal(source, File.ReadAllBytes(extracted));
        }

        [Fact]
        public void WriteWithVerifyAddsASessionAndVerifiesEachFile()
        {
            IDevice device = m_Engine.GetDevice(0);
            IDataImage image = ImageOf("one.bin", "two.bin");
            image.VerifyData = true;
            List<IWriteStatus.eWriteStatusCode> statuses = new List<IWriteStatus.eWriteStatusCode>();
            List<string> files = new List<string>();
            List<string> verified = new List<string>();
            image.OnWriteStatusEvent = (s, e) => statuses.Add(e.status.GetWriteStatusCode());
            image.OnTrackFileStatusEvent = (s, e) => files.Add(e.status.GetFileName());
            image.OnFileVerifyStartEvent = (s, e) => verified.Add("start " + e.fileCount);
            // Verifying events map to null and are filtered out below, so only the start, per-file
            // outcome and completion entries are compared.
            image.OnFileVerifyEvent = (s, e) => verified.Add(e.fvStatus == DataImage_OnFileVerifyEventArgs.eFileVerifyStatusCode.fvsVerifying ? null : e.dataItem.GetImagePath() + " " + e.fvStatus);
            image.OnFileVerifyCompleteEvent = (s, e) => verified.Add("complete " + e.matchedFiles);

            Assert.True(image.WriteDisc(device));
            Assert.Equal(new[] { "\\one.bin", "\\two.bin" }, files);
            Assert.Equal(new[] { "start 2", "\\one.bin fvsFileMatched", "\\two.bin fvsFileMatched", "complete 2" }, verified.Where(v => v != null));
            Assert.Contains(IWriteStatus.eWriteStatusCode.wsWriting, statuses);
            Assert.Equal(IWriteStatus.eWriteStatusCode.wsWriteSuccess, statuses.Last());
            // The first write opens session 1, and writing the saved ISO to the same disc adds
            // session 2.
            Assert.Equal(1, device.GetDiscInfo().GetSessionCount());

            string iso = Path.Combine(m_Folder, "again.iso");
            Assert.True(image.SaveImageFile(iso));
            Assert.True(image.WriteDiscFromImageFile(iso, device));
            Assert.Equal(2, device.GetDiscInfo().GetSessionCount());
        }

        [Fact]
        public void CancelFromWriteStatusStopsTheWrite()
        {
            IDevice device = m_Engine.GetDevice(0);
            IDataImage image = ImageOf("one.bin");
            IWriteStatus.eWriteStatusCode last = IWriteStatus.eWriteStatusCode.wsPreparingImage;
            // The handler cancels at the first wsWriting status; later statuses still update last,
            // which must end as wsWriteCancelled.
            image.OnWriteStatusEvent = (s, e) =>
            {
                last = e.status.GetWriteStatusCode();
                e.cancel = last == IWriteStatus.eWriteStatusCode.wsWriting;
            };

            Assert.False(image.WriteDisc(device));
            Assert.Equal(IWriteStatus.eWriteStatusCode.wsWriteCancelled, last);
            // A cancelled write leaves no session on the disc.
            Assert.Equal(0, device.GetDiscInfo().GetSessionCount());
        }

        [Fact]
        public void MissingSourceFileGivesTheWriteError()
        {
            IDataImage image = ImageOf("gone.bin");
            string gone = Path.Combine(m_Folder, "gone.bin");
            // The source file is deleted after it went into the layout, so the layout still points
            // at a file that no longer exists.
            File.Delete(gone);
            IWriteError reported = null;
            image.OnWriteErrorEvent = (s, e) => reported = e.error;

            Assert.False(image.WriteDisc(m_Engine.GetDevice(0)));
            Assert.Equal(IWriteError.eWriteErrorCode.weSourceFileError, reported.GetWriteErrorCode());
            // Besides raising the event, the image keeps the write error, and its file error names
            // the deleted path and gives feReadError.
            IFileError error = image.GetWriteError().GetFileError();
            Assert.Equal(IFileError.eFileErrorCode.feReadError, error.GetFileErrorCode());
            Assert.Equal(gone, error.GetFileName());
        }

        [Fact]
        public void FileThatIsNoImageGivesTheImportError()
        {
            IDataImage image = m_Engine.CreateDataImage();

            // A 100000-byte file of WriteFile's pattern bytes is refused as an invalid format with
            // a message, and the image stays not imported.
            Assert.False(image.ImportImageFile(WriteFile("notes.txt", 100000)));
            Assert.Equal(IImportError.eImportErrorCode.impInvalidFormatError, image.GetImportError().GetImportErrorCode());
            Assert.False(string.IsNullOrEmpty(image.GetImportError().GetErrorMsg()));
            Assert.False(image.IsImported);
        }

        [Fact]
        public void VideoTSFolderWithoutVideoIFOGivesNoVideoIFO()
        {
            string bup = WriteFile("VIDEO_TS/VIDEO_TS.BUP", 2048);
            IDataImage image = m_Engine.CreateDataImage();

            // The folder given is VIDEO_TS itself and holds only VIDEO_TS.BUP, so the layout fails
            // with dvdNoVideoIFO and adds no VIDEO_TS item.
            Assert.False(image.AddDVDVideoLayout(Path.GetDirectoryName(bup)));
            Assert.Equal(IDVDLayoutError.eDVDLayoutErrorCode.dvdNoVideoIFO, image.GetDVDLayoutError().GetDVDLayoutErrorCode());
            Assert.Null(image.GetFileLayout().GetItem("\\VIDEO_TS"));
        }

        [Fact]
        public void DynamicSessionOfFilesWrittenInPartsIsReadBack()
        {
            IDevice device = m_Engine.GetDevice(0);
            IDynamicDataImage dynamic = m_Engine.CreateDynamicDataImage();
            List<string> added = new List<string>();
            dynamic.FileLayout_OnItemAddedEvent = (s, e) => added.Add(e.dataItem.GetImagePath());
            byte[] one = Enumerable.Range(0, 7000).Select(i => (byte)i).ToArray();
            byte[] two = Enumerable.Range(0, 3000).Select(i => (byte)(i / 3)).ToArray();

            Assert.True(dynamic.OpenDiscSession(device));
            ulong empty = dynamic.GetCurrentSizeBytes();
            // Each file is created, written in two halves and closed: one.bin as 3500 + 3500 bytes
            // and two.bin as 1500 + 1500 bytes, and each write returns the number of bytes it
            // took.
            foreach (var file in new[] { Tuple.Create("\\log\\one.bin", one), Tuple.Create("\\two.bin", two) })
            {
                IDataItem item = dynamic.CreateDataFile(file.Item1, DateTime.Now);
                int half = file.Item2.Length / 2;
                Assert.Equal((uint)half, dynamic.WriteDataFile(item, file.Item2.Take(half).ToArray(), (uint)half));
                Assert.Equal((uint)(file.Item2.Length - half), dynamic.WriteDataFile(item, file.Item2.Skip(half).ToArray(), (uint)(file.Item2.Length - half)));
                Assert.True(dynamic.CloseDataFile(item));
            }
            // Creating \log\one.bin also adds its folder \log, which is reported before the file.
            Assert.Equal(new[] { "\\log", "\\log\\one.bin", "\\two.bin" }, added);
            // The session grows by at least the 7000 + 3000 bytes of file data.
            Assert.True(dynamic.GetCurrentSizeBytes() >= empty + 10000);
            Assert.True(dynamic.CloseDiscSession(false));
            Assert.Equal(1, device.GetDiscInfo().GetSessionCount());

            IDataImage image = m_Engine.CreateDataImage();
            // A fresh data image imports session 1 of the disc as ISO 9660 with Joliet; both files
            // are then extracted in turn to the same path, and each must match what was written.
            Assert.True(image.ImportDiscSession(device, IDataImage.eVolumeType.vtISO9660_Joliet, 1));
            string extracted = Path.Combine(m_Folder, "one.bin");
            Assert.True(image.ExtractFileItem(extracted, image.GetFileLayout().GetItem("\\log\\one.bin")));
            Assert.Equal(one, File.ReadAllBytes(extracted));
            Assert.True(image.ExtractFileItem(extracted, image.GetFileLayout().GetItem("\\two.bin")));
            Assert.Equal(two, File.ReadAllBytes(extracted));
            ((IDisposable)dynamic).Dispose();
        }
    }
}
