// Stand-in for the native engine (see Native.cs): the data image, whose layout becomes an ISO 9660
// image with Joliet built by DiscUtils' CDBuilder, saved to a file or written onto the disc as a
// new session, and read back by its CDReader.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DiscUtils.Iso9660;
using DiscUtils.Streams;
using SelviTor.GarsaRio;
using VolumeType = SelviTor.GarsaRio.IDataImage.eVolumeType;
using WriteStatusCode = SelviTor.GarsaRio.IWriteStatus.eWriteStatusCode;
using WriteErrorCode = SelviTor.GarsaRio.IWriteError.eWriteErrorCode;
using ImportErrorCode = SelviTor.GarsaRio.IImportError.eImportErrorCode;
using DVDLayoutErrorCode = SelviTor.GarsaRio.IDVDLayoutError.eDVDLayoutErrorCode;
using VerifyStatus = QUASAREN.BRADETOR.IDataVerifySink.eFileVerifyStatusCode;

namespace QUASAREN.BRADETOR
{
    /// <summary>
    /// What the data image and the dynamic data image share: settings, layout, volume info, boot
    /// options, errors, and the ISO build, write and import.
    /// </summary>
    internal unsafe class ImageCore : NativeObject
    {
        /// <summary>
        /// A source that could not be read while the image was built.
        /// </summary>
        public class SourceError : Exception
        {
            public string m_sFileName;

            public SourceError(string fileName, Exception inner) : base(inner.Message, inner)
            {
                m_sFileName = fileName;
            }
        }

        public NativeEventHandler* m_pHandler;
        public uint m_nImageID;
        public IFileLayout* m_pLayout;
        public IVolumeInfo* m_pVolumeInfo = Native.Alloc<IVolumeInfo>();
        public IBootOptions* m_pBootOptions = Native.Alloc<IBootOptions>();
        public IWriteStatus* m_pStatus = Native.Alloc<IWriteStatus>();
        public IWriteError* m_pWriteError = Native.Alloc<IWriteError>();
        public IImportError* m_pImportError = IImportError.CreateInstance();
        public int m_eVolumeType = (int)VolumeType.vtISO9660_Joliet;
        public int m_eISOLevel = (int)SelviTor.GarsaRio.IDataImage.eISOLevel.isoLevel02;
        public int m_bUseLongJolietNames;
        public int m_bUseVersionDelimiter = 1;
        public int m_bUseFileDates = 1;
        public int m_bBootable;
        public int m_bImported;
        public int m_bBufferProtect = 1;
        public uint m_nWriteSpeed;
        public bool m_bCancel;

        public ImageCore()
        {
            m_pLayout = IFileLayout.CreateInstance(this);
        }

        public IFileLayout.Impl Layout
        {
            get { return m_pLayout->I; }
        }

        public bool Joliet
        {
            get { return (m_eVolumeType & (int)VolumeType.vtJoliet) != 0; }
        }

        /// <summary>
        /// The disc in the drive; null while the tray is out.
        /// </summary>
        public static Disc DiscIn(IDevice* pDevice)
        {
            return pDevice->IsLoaded() ? pDevice->GetDisc() : null;
        }

        public static Stream OpenSource(string fileName, Func<Stream> open)
        {
            try
            {
                return open();
            }
            catch (Exception e)
            {
                throw new SourceError(fileName, e);
            }
        }

        /// <summary>
        /// Builds the ISO 9660 image of the layout, Joliet where the volume type has it, with the
        /// volume ID, the file dates where used, and the boot image where bootable. Each source
        /// is opened into opened; the files go into files in image order.
        /// </summary>
        public Stream BuildImage(List<IDataItem.Impl> files, List<Stream> opened)
        {
            CDBuilder builder = new CDBuilder();
            builder.UseJoliet = Joliet;
            string volumeID = Native.String(m_pVolumeInfo->m_sVolumeID);
            if (!string.IsNullOrEmpty(volumeID))
            {
                builder.VolumeIdentifier = volumeID;
            }
            List<IDataItem.Impl> items = Layout.Tree(Layout.m_Root);
            items.RemoveAt(0);
            foreach (IDataItem.Impl item in items)
            {
                BuildDirectoryMember member;
                if (item.m_bFolder)
                {
                    member = builder.AddDirectory(item.Path);
                }
                else
                {
                    Stream source = OpenSource(item.m_sSource ?? item.Path, item.Open);
                    opened.Add(source);
                    member = builder.AddFile(item.Path, source);
                    files.Add(item);
                }
                if (m_bUseFileDates != 0)
                {
                    member.CreationTime = DateTime.FromFileTime(item.m_nFileTime);
                }
            }
            if (m_bBootable != 0)
            {
                string bootFile = Native.String(m_pBootOptions->m_sBootFilePath);
                Stream boot = OpenSource(bootFile, () => File.OpenRead(bootFile));
                opened.Add(boot);
                builder.SetBootImage(boot, (BootDeviceEmulation)m_pBootOptions->m_eMediaTypeEmulation, m_pBootOptions->m_nLoadSegmentWord);
            }
            return builder.Build();
        }

        /// <summary>
        /// The size in bytes of the image that the layout makes now; 0 while a source can't be read.
        /// </summary>
        public ulong ImageSize()
        {
            List<Stream> opened = new List<Stream>();
            try
            {
                return (ulong)BuildImage(new List<IDataItem.Impl>(), opened).Length;
            }
            catch (SourceError)
            {
                return 0;
            }
            finally
            {
                opened.ForEach(s => s.Dispose());
            }
        }

        /// <summary>
        /// Raises the write status event with the code; true when the handler or CancelWrite
        /// asked to cancel.
        /// </summary>
        public bool Status(WriteStatusCode code)
        {
            return m_pStatus->Raise(m_pHandler, m_nImageID, code) || m_bCancel;
        }

        public bool Fail(WriteErrorCode code, string message)
        {
            m_pWriteError->Raise(m_pHandler, m_nImageID, code, message);
            Status(WriteStatusCode.wsWriteError);
            return false;
        }

        public bool Cancelled()
        {
            Status(WriteStatusCode.wsWriteCancelled);
            return false;
        }

        /// <summary>
        /// Writes the image that build makes onto the drive's disc as a new session, with write
        /// status, track file status and, where verify is set, file verify events. Test mode goes
        /// through the blocks without writing them.
        /// </summary>
        public bool Write(IDevice* pDevice, bool close, bool test, bool verify, Func<List<IDataItem.Impl>, List<Stream>, Stream> build)
        {
            m_bCancel = false;
            *m_pStatus = default(IWriteStatus);
            m_pWriteError->m_eCode = (int)WriteErrorCode.weNoError;
            Native.SetString(ref m_pWriteError->m_sErrorMsg, null);
            m_pWriteError->m_FileError.Set(SelviTor.GarsaRio.IFileError.eFileErrorCode.feNoError, null, null);
            List<Stream> opened = new List<Stream>();
            try
            {
                if (Status(WriteStatusCode.wsPreparingImage))
                {
                    return Cancelled();
                }
                Disc disc = DiscIn(pDevice);
                if (disc == null)
                {
                    return Fail(WriteErrorCode.weNoMedia, "There is no disc in the drive.");
                }
                List<IDataItem.Impl> files = new List<IDataItem.Impl>();
                Stream image = build(files, opened);
                opened.Add(image);
                uint blocks = (uint)((image.Length + Disc.DataBlockSize - 1) / Disc.DataBlockSize);
                if (blocks > disc.FreeBlocks)
                {
                    return Fail(WriteErrorCode.weImageExceedsFreeSpace, "The image does not fit in the free space of the disc.");
                }
                m_pStatus->m_nImageTotalBlocks = blocks;
                m_pStatus->m_nTrackTotalBlocks = blocks;
                m_pStatus->m_nTrackCount = 1;
                m_pStatus->m_nCurrentTrack = disc.Tracks.Count + 1;
                ITrackFileStatus* pFile = Native.Alloc<ITrackFileStatus>();
                for (int i = 0; i < files.Count; i++)
                {
                    pFile->m_nTrackNumber = m_pStatus->m_nCurrentTrack;
                    pFile->m_nFileCount = (uint)files.Count;
                    pFile->m_nFileIndex = (uint)i;
                    Native.SetString(ref pFile->m_sFileName, files[i].Path);
                    Module1.ForwardTrackFileStatus(m_pHandler, m_nImageID, pFile);
                }
                Native.SetString(ref pFile->m_sFileName, null);
                Native.Free(pFile);
                Func<int, uint, uint, bool> progress = (track, done, total) =>
                {
                    m_pStatus->m_nImageBlocksWritten = done;
                    m_pStatus->m_nTrackBlocksWritten = done;
                    return !Status(WriteStatusCode.wsWriting);
                };
                bool written = true;
                for (uint done = 0; test && written && done < blocks;)
                {
                    done = Math.Min(blocks, done + 64);
                    written = progress(0, done, blocks);
                }
                if (!written || !test && !disc.WriteSession(new Stream[] { image }, false, close, progress))
                {
                    return Cancelled();
                }
                if (verify && !test && !Verify(disc, files))
                {
                    return Cancelled();
                }
                Status(WriteStatusCode.wsWriteSuccess);
                return true;
            }
            catch (SourceError e)
            {
                m_pWriteError->m_FileError.Set(SelviTor.GarsaRio.IFileError.eFileErrorCode.feReadError, e.m_sFileName, e.Message);
                return Fail(WriteErrorCode.weSourceFileError, "Cannot read the source file " + e.m_sFileName);
            }
            finally
            {
                opened.ForEach(s => s.Dispose());
            }
        }

        /// <summary>
        /// Compares each written file, read back from the disc's last track, with its source;
        /// false when the handler cancels.
        /// </summary>
        private bool Verify(Disc disc, List<IDataItem.Impl> files)
        {
            if (Status(WriteStatusCode.wsVerifying))
            {
                return false;
            }
            uint count = (uint)files.Count, matched = 0;
            Module1.ForwardFileVerifyStart(m_pHandler, m_nImageID, count);
            using (Stream track = disc.OpenTrack(disc.Tracks[disc.Tracks.Count - 1]))
            {
                CDReader reader = new CDReader(track, Joliet, true);
                byte[] written = new byte[65536], source = new byte[65536];
                for (int i = 0; i < files.Count; i++)
                {
                    VerifyStatus status = VerifyStatus.fvsFileMatched;
                    ulong compared = 0, total = files[i].m_nSize;
                    int bCancel = 0;
                    try
                    {
                        using (Stream a = reader.OpenFile(Joliet ? files[i].Path : files[i].IsoPath, FileMode.Open))
                        using (Stream b = files[i].Open())
                        {
                            total = (ulong)b.Length;
                            status = a.Length == b.Length ? status : VerifyStatus.fvsFileMismatched;
                            while (status == VerifyStatus.fvsFileMatched && compared < total && bCancel == 0)
                            {
                                int n = StreamUtilities.ReadMaximum(b, source, 0, source.Length);
                                if (StreamUtilities.ReadMaximum(a, written, 0, n) != n || !Same(written, source, n))
                                {
                                    status = VerifyStatus.fvsFileMismatched;
                                }
                                compared += (ulong)n;
                                Module1.ForwardFileVerify(m_pHandler, m_nImageID, files[i].m_pThis, compared, total, VerifyStatus.fvsVerifying, (uint)i, count, &bCancel);
                            }
                        }
                    }
                    catch (IOException)
                    {
                        status = VerifyStatus.fvsReadError;
                    }
                    if (bCancel == 0)
                    {
                        Module1.ForwardFileVerify(m_pHandler, m_nImageID, files[i].m_pThis, compared, total, status, (uint)i, count, &bCancel);
                    }
                    if (bCancel != 0)
                    {
                        return false;
                    }
                    matched += status == VerifyStatus.fvsFileMatched ? 1u : 0u;
                }
            }
            Module1.ForwardFileVerifyComplete(m_pHandler, m_nImageID, count, matched);
            return true;
        }

        private static bool Same(byte[] a, byte[] b, int count)
        {
            for (int i = 0; i < count; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Replaces the layout with the one of the ISO 9660 volume that open reads (its Joliet
        /// names where the type has Joliet and the volume holds them); firstBlock is where the
        /// volume starts on its medium.
        /// </summary>
        public bool Import(Func<Stream> open, int type, uint firstBlock)
        {
            m_pImportError->Set(ImportErrorCode.impNoError, null);
            try
            {
                using (Stream volume = open())
                {
                    if (!CDReader.Detect(volume))
                    {
                        m_pImportError->Set(ImportErrorCode.impInvalidFormatError, "The data holds no ISO 9660 volume.");
                        return false;
                    }
                    CDReader reader = new CDReader(volume, (type & (int)VolumeType.vtJoliet) != 0, true);
                    Layout.Reset();
                    ReadFolder(reader, "", Layout, open, firstBlock);
                    Native.SetString(ref m_pVolumeInfo->m_sVolumeID, reader.VolumeLabel);
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                m_pImportError->Set(ImportErrorCode.impFileOpenError, e.Message);
                return false;
            }
            m_bImported = 1;
            return true;
        }

        /// <summary>
        /// Adds the folders and files of a volume's folder to a layout, marked imported, with
        /// their extents on the medium and their data read from the volume.
        /// </summary>
        public static void ReadFolder(CDReader reader, string path, IFileLayout.Impl layout, Func<Stream> open, uint firstBlock)
        {
            foreach (string folder in reader.GetDirectories(path))
            {
                IDataItem.Impl item = layout.Add(folder, null, true);
                item.m_bImported = 1;
                item.m_nFileTime = reader.GetLastWriteTime(folder).ToFileTime();
                ReadFolder(reader, folder, layout, open, firstBlock);
            }
            foreach (string file in reader.GetFiles(path))
            {
                IDataItem.Impl item = layout.Add(file, null, false);
                item.m_bImported = 1;
                item.m_nFileTime = reader.GetLastWriteTime(file).ToFileTime();
                item.m_bHidden = Native.Bool((reader.GetAttributes(file) & FileAttributes.Hidden) != 0);
                item.m_nSize = (ulong)reader.GetFileLength(file);
                item.m_nBaseBlock = firstBlock;
                item.m_Extents.AddRange(reader.PathToExtents(file));
                long start = item.m_Extents.Count == 0 ? 0 : item.m_Extents[0].Start;
                long length = (long)item.m_nSize;
                item.m_Open = () => new SubStream(open(), Ownership.Dispose, start, length);
            }
        }

        /// <summary>
        /// Imports a session of the drive's disc; sessions are numbered from 1.
        /// </summary>
        public bool ImportDiscSession(IDevice* pDevice, int type, int session)
        {
            Disc disc = DiscIn(pDevice);
            List<Disc.Track> tracks = disc == null ? new List<Disc.Track>() : disc.SessionTracks(session);
            if (tracks.Count == 0)
            {
                m_pImportError->Set(ImportErrorCode.impNoSessions, "The disc has no session " + session + ".");
                return false;
            }
            return Import(() => disc.OpenTrack(tracks[0]), type, tracks[0].Start);
        }

        public override void Release()
        {
            m_pLayout->Release();
            m_pVolumeInfo->Release();
            m_pBootOptions->Release();
            m_pImportError->Release();
            Native.SetString(ref m_pWriteError->m_sErrorMsg, null);
            m_pWriteError->m_FileError.Set(SelviTor.GarsaRio.IFileError.eFileErrorCode.feNoError, null, null);
            Native.Free(m_pWriteError);
            Native.Free(m_pStatus);
            base.Release();
        }
    }

    internal unsafe struct IDataImage
    {
        private IntPtr m_hImpl;

        private class Impl : ImageCore
        {
            public int m_bDVDVideoMode;
            public int m_bMode2XA;
            public int m_eDataWriteMode = (int)SelviTor.GarsaRio.IDataImage.eDataWriteMode.dmMS;
            public int m_bCloseDisc;
            public int m_bTestMode;
            public int m_bVerifyData;
            public int m_bCacheMode;
            public string m_sCacheFolder;
            public IDVDLayoutError* m_pDVDLayoutError = IDVDLayoutError.CreateInstance();

            public override void Release()
            {
                m_pDVDLayoutError->Release();
                base.Release();
            }
        }

        private Impl I
        {
            get { return NativeObject.Of<Impl>(m_hImpl); }
        }

        public static IDataImage* CreateInstance()
        {
            return NativeObject.Create<IDataImage>(new Impl());
        }

        public void SetEventHandler(NativeEventHandler* pHandler) { I.m_pHandler = pHandler; }
        public IFileLayout* GetFileLayout() { return I.m_pLayout; }
        public IVolumeInfo* GetVolumeInfo() { return I.m_pVolumeInfo; }
        public IBootOptions* GetBootOptions() { return I.m_pBootOptions; }
        public int GetDVDVideoMode() { return I.m_bDVDVideoMode; }
        public void SetDVDVideoMode(int value) { I.m_bDVDVideoMode = value; }
        public int GetMode2XA() { return I.m_bMode2XA; }
        public void SetMode2XA(int value) { I.m_bMode2XA = value; }
        public int GetUseLongJolietNames() { return I.m_bUseLongJolietNames; }
        public void SetUseLongJolietNames(int value) { I.m_bUseLongJolietNames = value; }
        public int GetVolumeType() { return I.m_eVolumeType; }
        public void SetVolumeType(int value) { I.m_eVolumeType = value; }
        public int GetISOLevel() { return I.m_eISOLevel; }
        public void SetISOLevel(int value) { I.m_eISOLevel = value; }
        public int GetUseVersionDelimiter() { return I.m_bUseVersionDelimiter; }
        public void SetUseVersionDelimiter(int value) { I.m_bUseVersionDelimiter = value; }
        public int GetUseFileDates() { return I.m_bUseFileDates; }
        public void SetUseFileDates(int value) { I.m_bUseFileDates = value; }
        public int GetIsImported() { return I.m_bImported; }
        public int GetDataWriteMode() { return I.m_eDataWriteMode; }
        public void SetDataWriteMode(int value) { I.m_eDataWriteMode = value; }
        public uint GetWriteSpeed() { return I.m_nWriteSpeed; }
        public void SetWriteSpeed(uint value) { I.m_nWriteSpeed = value; }
        public int GetCloseDisc() { return I.m_bCloseDisc; }
        public void SetCloseDisc(int value) { I.m_bCloseDisc = value; }
        public int GetTestMode() { return I.m_bTestMode; }
        public void SetTestMode(int value) { I.m_bTestMode = value; }
        public int GetBufferProtect() { return I.m_bBufferProtect; }
        public void SetBufferProtect(int value) { I.m_bBufferProtect = value; }
        public int GetVerifyData() { return I.m_bVerifyData; }
        public void SetVerifyData(int value) { I.m_bVerifyData = value; }
        public int GetCacheMode() { return I.m_bCacheMode; }
        public void SetCacheMode(int value) { I.m_bCacheMode = value; }
        public char* GetCacheFolder() { return I.Str(I.m_sCacheFolder); }
        public void SetCacheFolder(char* value) { I.m_sCacheFolder = Native.String(value); }
        public uint GetImageID() { return I.m_nImageID; }
        public void SetImageID(uint value) { I.m_nImageID = value; }
        public int IsBootable() { return I.m_bBootable; }

        public int SetBootable(int enableBoot)
        {
            I.m_bBootable = enableBoot;
            return 1;
        }

        public IWriteError* GetWriteError() { return I.m_pWriteError; }
        public IImportError* GetImportError() { return I.m_pImportError; }
        public IDVDLayoutError* GetDVDLayoutError() { return I.m_pDVDLayoutError; }
        public uint GetBlockSize() { return Disc.DataBlockSize; }
        public uint GetImageSizeBlocks() { return (uint)(I.ImageSize() / Disc.DataBlockSize); }
        public ulong GetImageSizeBytes() { return I.ImageSize(); }
        public void CancelWrite() { I.m_bCancel = true; }

        public int WriteDisc(IDevice* pDevice)
        {
            return Native.Bool(I.Write(pDevice, I.m_bCloseDisc != 0, I.m_bTestMode != 0, I.m_bVerifyData != 0, I.BuildImage));
        }

        /// <summary>
        /// Writes an image file as it is; its files, read with a layout of their own, get the
        /// track file status and verify events.
        /// </summary>
        public int WriteDiscFromImageFile(char* sImageFilePath, IDevice* pDevice)
        {
            Impl impl = I;
            string path = Native.String(sImageFilePath);
            Func<Stream> open = () => File.OpenRead(path);
            IFileLayout.Impl layout = IFileLayout.CreateInstance(null)->I;
            bool written = impl.Write(pDevice, impl.m_bCloseDisc != 0, impl.m_bTestMode != 0, impl.m_bVerifyData != 0, (files, opened) =>
            {
                Stream image = ImageCore.OpenSource(path, open);
                if (CDReader.Detect(image))
                {
                    ImageCore.ReadFolder(new CDReader(image, impl.Joliet, true), "", layout, open, 0);
                    files.AddRange(layout.Tree(layout.m_Root).FindAll(i => !i.m_bFolder));
                }
                image.Position = 0;
                return image;
            });
            layout.Release();
            return Native.Bool(written);
        }

        public int SaveImageFile(char* sOutputPath)
        {
            List<Stream> opened = new List<Stream>();
            try
            {
                using (Stream image = I.BuildImage(new List<IDataItem.Impl>(), opened))
                using (FileStream file = File.Create(Native.String(sOutputPath)))
                {
                    image.CopyTo(file);
                }
                return 1;
            }
            catch (ImageCore.SourceError e)
            {
                I.m_pWriteError->m_FileError.Set(SelviTor.GarsaRio.IFileError.eFileErrorCode.feReadError, e.m_sFileName, e.Message);
                return Native.Bool(I.Fail(WriteErrorCode.weSourceFileError, "Cannot read the source file " + e.m_sFileName));
            }
            catch (Exception e)
            {
                return Native.Bool(I.Fail(WriteErrorCode.weOutputFileError, e.Message));
            }
            finally
            {
                opened.ForEach(s => s.Dispose());
            }
        }

        public int ImportDiscSession(IDevice* pDevice, int type, int session)
        {
            return Native.Bool(I.ImportDiscSession(pDevice, type, session));
        }

        public int ImportImageFile(char* sImageFilePath)
        {
            string path = Native.String(sImageFilePath);
            return Native.Bool(I.Import(() => File.OpenRead(path), I.m_eVolumeType, 0));
        }

        /// <summary>
        /// Writes the item's data, from the volume it was imported from or from its source, to a
        /// file.
        /// </summary>
        public int ExtractFileItem(char* sOutputPath, IDataItem* pItem)
        {
            try
            {
                using (Stream data = pItem->I.Open())
                using (FileStream file = File.Create(Native.String(sOutputPath)))
                {
                    data.CopyTo(file);
                }
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Checks a VIDEO_TS folder in the order of the DVD layout error codes and adds it to the
        /// layout as \VIDEO_TS when nothing is missing or bad.
        /// </summary>
        public int AddDVDVideoLayout(char* sVideoTSFolder)
        {
            string folder = Native.String(sVideoTSFolder);
            string file = Path.Combine(folder, "VIDEO_TS.IFO");
            byte[] vmg = new byte[0x40];
            DVDLayoutErrorCode code = CheckIfo(file, "DVDVIDEO-VMG", DVDLayoutErrorCode.dvdNoVideoIFO, vmg);
            if (code == DVDLayoutErrorCode.dvdNoError)
            {
                file = Path.Combine(folder, "VIDEO_TS.BUP");
                code = CheckIfo(file, "DVDVIDEO-VMG", DVDLayoutErrorCode.dvdNoVideoBUP, new byte[0x40]);
            }
            // The video manager holds the number of title sets, big-endian, at 0x3E.
            for (int n = 1; code == DVDLayoutErrorCode.dvdNoError && n <= (vmg[0x3E] << 8 | vmg[0x3F]); n++)
            {
                string titleSet = Path.Combine(folder, string.Format("VTS_{0:D2}_", n));
                file = titleSet + "0.IFO";
                code = CheckIfo(file, "DVDVIDEO-VTS", DVDLayoutErrorCode.dvdNoVTSXXIFO, new byte[0x40]);
                if (code == DVDLayoutErrorCode.dvdNoError)
                {
                    file = titleSet + "0.BUP";
                    code = CheckIfo(file, "DVDVIDEO-VTS", DVDLayoutErrorCode.dvdNoVTSXXBUP, new byte[0x40]);
                }
                FileInfo vob = new FileInfo(titleSet + "1.VOB");
                if (code == DVDLayoutErrorCode.dvdNoError && (!vob.Exists || vob.Length == 0 || vob.Length % Disc.DataBlockSize != 0))
                {
                    file = vob.FullName;
                    code = DVDLayoutErrorCode.dvdBadVTSVOB;
                }
            }
            I.m_pDVDLayoutError->Set(code, code == DVDLayoutErrorCode.dvdNoError ? null : file);
            if (code != DVDLayoutErrorCode.dvdNoError)
            {
                return 0;
            }
            I.Layout.AddFolder(folder, "\\VIDEO_TS");
            return 1;
        }

        /// <summary>
        /// missing when the file is not there, the "bad" code after it when it does not start
        /// with the identifier; the file's first bytes go into head.
        /// </summary>
        private static DVDLayoutErrorCode CheckIfo(string file, string identifier, DVDLayoutErrorCode missing, byte[] head)
        {
            if (!File.Exists(file))
            {
                return missing;
            }
            using (FileStream stream = File.OpenRead(file))
            {
                StreamUtilities.ReadMaximum(stream, head, 0, head.Length);
            }
            return Encoding.ASCII.GetString(head, 0, identifier.Length) == identifier ? DVDLayoutErrorCode.dvdNoError : missing + 1;
        }

        public void Release() { I.Release(); }
    }

    /// <summary>
    /// Why an import failed.
    /// </summary>
    internal unsafe struct IImportError
    {
        public int m_eCode;
        public char* m_sErrorMsg;

        public static IImportError* CreateInstance()
        {
            IImportError* p = Native.Alloc<IImportError>();
            p->m_eCode = (int)ImportErrorCode.impNoError;
            return p;
        }

        public char* GetErrorMsg() { return m_sErrorMsg; }
        public int GetImportErrorCode() { return m_eCode; }

        public void Set(ImportErrorCode code, string message)
        {
            m_eCode = (int)code;
            Native.SetString(ref m_sErrorMsg, message);
        }

        public void Release()
        {
            Native.SetString(ref m_sErrorMsg, null);
            fixed (IImportError* p = &this)
            {
                Native.Free(p);
            }
        }
    }

    /// <summary>
    /// What AddDVDVideoLayout found missing or bad in a VIDEO_TS folder.
    /// </summary>
    internal unsafe struct IDVDLayoutError
    {
        private static readonly string[] s_Messages =
        {
            "VIDEO_TS.IFO is missing", "VIDEO_TS.IFO is not a video manager file",
            "VIDEO_TS.BUP is missing", "VIDEO_TS.BUP is not a video manager file",
            "A title set IFO is missing", "A title set IFO is not a title set file",
            "A title set BUP is missing", "A title set BUP is not a title set file",
            "A title set has no usable VOB", "The VIDEO_TS folder is complete"
        };

        public int m_eCode;
        public char* m_sErrorMsg;

        public static IDVDLayoutError* CreateInstance()
        {
            IDVDLayoutError* p = Native.Alloc<IDVDLayoutError>();
            p->Set(DVDLayoutErrorCode.dvdNoError, null);
            return p;
        }

        public char* GetErrorMsg() { return m_sErrorMsg; }
        public int GetDVDLayoutErrorCode() { return m_eCode; }

        public void Set(DVDLayoutErrorCode code, string file)
        {
            m_eCode = (int)code;
            Native.SetString(ref m_sErrorMsg, s_Messages[(int)code] + (file == null ? "." : ": " + file));
        }

        public void Release()
        {
            Native.SetString(ref m_sErrorMsg, null);
            fixed (IDVDLayoutError* p = &this)
            {
                Native.Free(p);
            }
        }
    }
}
