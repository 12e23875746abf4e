// Stand-in for the native engine (see Native.cs): the one drive, a DVD writer, and its disc.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SelviTor.GarsaRio;
using Features = SelviTor.GarsaRio.IDevice.eFeatures;
using VolumeType = SelviTor.GarsaRio.IDataImage.eVolumeType;

namespace QUASAREN.BRADETOR
{
    internal unsafe struct IDevice
    {
        private IntPtr m_hImpl;

        /// <summary>
        /// Speeds in KB/s of 1000 bytes: a 1x DVD reads 1385 KB/s, a 1x CD 176.4 KB/s.
        /// </summary>
        private const double DVDSpeed1x = 1385;
        private const double CDSpeed1x = 176.4;
        private static readonly uint[] s_WriteSpeeds = { 8310, 5540, 2770 };

        private class Impl : NativeObject
        {
            public Disc m_Disc;
            public NativeEventHandler* m_pEventHandler;
            public IDeviceError* m_pError = Native.Alloc<IDeviceError>();
            public List<IntPtr> m_DiscInfos = new List<IntPtr>();
            public bool m_bLoaded = true;
            public bool m_bMounted = true;
            public bool m_bLocked;

            /// <summary>
            /// The disc when the tray holds it and its volume is on line, else null.
            /// </summary>
            public Disc Present
            {
                get { return m_bLoaded && m_bMounted ? m_Disc : null; }
            }
        }

        private Impl I
        {
            get { return NativeObject.Of<Impl>(m_hImpl); }
        }

        public static IDevice* CreateInstance(Disc disc)
        {
            Impl impl = new Impl();
            impl.m_Disc = disc;
            return NativeObject.Create<IDevice>(impl);
        }

        /// <summary>
        /// The disc that the images write to.
        /// </summary>
        public Disc GetDisc()
        {
            return I.m_Disc;
        }

        /// <summary>
        /// True while the tray holds the disc.
        /// </summary>
        public bool IsLoaded()
        {
            return I.m_bLoaded;
        }

        public void SetEventHandler(NativeEventHandler* pHandler)
        {
            I.m_pEventHandler = pHandler;
        }

        public char* GetVendor() { return I.Str("STANDIN"); }
        public char* GetModel() { return I.Str("DVD-RW DRIVE"); }
        public char* GetFirmwareVersion() { return I.Str("1.07"); }
        public char* GetDriveLetter() { return I.Str("E"); }
        public int GetDeviceIndex() { return 0; }

        public char* GetDeviceString()
        {
            return I.Str(string.Join(" ", Native.String(GetDriveLetter()) + ":", Native.String(GetVendor()), Native.String(GetModel()), Native.String(GetFirmwareVersion())));
        }

        public IDeviceError* GetDeviceError()
        {
            return I.m_pError;
        }

        /// <summary>
        /// A DVD writer: it reads and writes CDs and DVDs, neither BD nor HD DVD, has no jumper,
        /// slots or sides, and reports whether it is locked.
        /// </summary>
        public int IsFeatureSupported(int feature)
        {
            switch ((Features)feature)
            {
                case Features.dfLockState:
                    return Native.Bool(I.m_bLocked);
                case Features.dfReadBDR: case Features.dfReadBDROM: case Features.dfReadBDRE:
                case Features.dfReadHDDVDR: case Features.dfReadHDDVDROM: case Features.dfReadHDDVDRAM:
                case Features.dfWriteBDR: case Features.dfWriteBDRE:
                case Features.dfWriteHDDVDR: case Features.dfWriteHDDVDRAM:
                case Features.dfPreventAllowJumper: case Features.dfSWSlotSelect: case Features.dfSupportsSideChange:
                    return 0;
                default:
                    return 1;
            }
        }

        public int IsWriter() { return IsFeatureSupported((int)Features.dfWriteDVDR); }
        public int IsCDWriter() { return IsFeatureSupported((int)Features.dfWriteCDR); }

        public uint GetCacheSize() { return 2048; }
        public uint GetMaxReadSpeed() { return (uint)(16 * DVDSpeed1x); }
        public uint GetCurrentReadSpeed() { return GetMaxReadSpeed(); }
        public uint GetMaxWriteSpeed() { return s_WriteSpeeds[0]; }
        public int GetWriteSpeedCount() { return s_WriteSpeeds.Length; }
        public uint GetWriteSpeedValue(int index) { return index < 0 || index >= s_WriteSpeeds.Length ? 0 : s_WriteSpeeds[index]; }

        /// <summary>
        /// The speed as a multiple of the 1x rate of the loaded media: the DVD in the tray, else CD.
        /// </summary>
        public double CalculateDisplaySpeed(uint speedKBS)
        {
            return speedKBS / (I.m_bLoaded ? DVDSpeed1x : CDSpeed1x);
        }

        public int GetMechanismType() { return (int)SelviTor.GarsaRio.IDevice.eMechType.mTray; }

        public int Eject(int immediate) { I.m_bLoaded = false; return 1; }
        public int Load(int immediate) { I.m_bLoaded = true; return 1; }
        public int Lock() { I.m_bLocked = true; return 1; }
        public int Unlock() { I.m_bLocked = false; return 1; }
        public int Mount() { I.m_bMounted = true; return 1; }
        public int UnMount() { I.m_bMounted = false; return 1; }

        public int Refresh(int refreshLogicalSpace)
        {
            I.m_Disc.Refresh();
            return 1;
        }

        /// <summary>
        /// Blanks the disc, reporting progress in steps (finer for a full erase). With the tray
        /// empty it fails, sets the device error and raises the erase error event.
        /// </summary>
        public int EraseDisc(int quickErase, uint writeSpeedKbs)
        {
            Impl impl = I;
            fixed (IDevice* pThis = &this)
            {
                if (!impl.m_bLoaded)
                {
                    impl.m_pError->Set(SelviTor.GarsaRio.IDeviceError.eDeviceErrorCode.devMediumNotPresent_TrayOpen, "Erase disc", "Medium not present - tray open");
                    if (impl.m_pEventHandler != null)
                    {
                        Module1.ForwardEraseError(impl.m_pEventHandler, pThis, impl.m_pError);
                    }
                    return 0;
                }
                int step = quickErase != 0 ? 25 : 10;
                RaiseErase(pThis, IEraseStatusSink.eEraseStatusCode.esEraseStarted, 0);
                for (int progress = step; progress < 100; progress += step)
                {
                    RaiseErase(pThis, IEraseStatusSink.eEraseStatusCode.esErasing, progress);
                }
                impl.m_Disc.Erase();
                RaiseErase(pThis, IEraseStatusSink.eEraseStatusCode.esEraseComplete, 100);
            }
            return 1;
        }

        private void RaiseErase(IDevice* pThis, IEraseStatusSink.eEraseStatusCode status, int progress)
        {
            if (I.m_pEventHandler != null)
            {
                Module1.ForwardEraseStatus(I.m_pEventHandler, pThis, status, progress);
            }
        }

        /// <summary>
        /// A disc info of the disc as it is now; the drive frees it on Release.
        /// </summary>
        public IDiscInfo* GetDiscInfo()
        {
            IDiscInfo* p = IDiscInfo.Create(I.Present);
            I.m_DiscInfos.Add(new IntPtr(p));
            return p;
        }

        public int ReadSessionInfo(ISessionInfo* pInfo)
        {
            Disc disc = I.Present;
            if (disc == null || disc.SessionCount == 0)
            {
                return 0;
            }
            pInfo->m_nFirstSession = 1;
            pInfo->m_nLastSession = disc.SessionCount;
            return 1;
        }

        public int ReadToc(IToc* pToc)
        {
            Disc disc = I.Present;
            if (disc == null || disc.Tracks.Count == 0)
            {
                return 0;
            }
            pToc->m_nFirstTrack = 1;
            pToc->m_nLastTrack = disc.Tracks.Count;
            return 1;
        }

        public int ReadTrackInfo(ITrackInfo* pInfo, int track)
        {
            Disc.Track t = FindTrack(track);
            if (t == null)
            {
                return 0;
            }
            pInfo->m_nTrackNumber = t.Number;
            pInfo->m_nSessionNumber = t.Session;
            pInfo->m_nAddress = t.Start;
            pInfo->m_nSize = t.Blocks;
            return 1;
        }

        private Disc.Track FindTrack(int track)
        {
            Disc disc = I.Present;
            return disc == null ? null : disc.Tracks.Find(t => t.Number == track);
        }

        public uint GetCapacityBlocks(int logical)
        {
            return I.Present == null ? 0 : Disc.CapacityBlocks;
        }

        public uint GetFreeSpaceBlocks(int logical)
        {
            return I.Present == null ? 0 : I.Present.FreeBlocks;
        }

        public uint GetUsedSpaceBlocks(int logical)
        {
            return I.Present == null ? 0 : I.Present.UsedBlocks;
        }

        /// <summary>
        /// The file systems of a data track, from its volume descriptors: a primary descriptor
        /// means ISO 9660, a supplementary one with a UCS-2 escape sequence Joliet.
        /// </summary>
        public uint GetLogicalVolumeTypes(int track)
        {
            Disc.Track t = FindTrack(track);
            uint types = 0;
            if (t == null || t.Audio)
            {
                return types;
            }
            using (Stream stream = I.m_Disc.OpenTrack(t))
            {
                byte[] block = new byte[Disc.DataBlockSize];
                stream.Position = 16 * Disc.DataBlockSize;
                while (stream.Read(block, 0, block.Length) == block.Length && Encoding.ASCII.GetString(block, 1, 5) == "CD001" && block[0] != 255)
                {
                    if (block[0] == 1)
                    {
                        types |= (uint)VolumeType.vtISO9660;
                    }
                    else if (block[0] == 2 && block[88] == '%' && block[89] == '/')
                    {
                        types |= (uint)VolumeType.vtJoliet;
                    }
                }
            }
            return types;
        }

        public void Release()
        {
            Impl impl = I;
            impl.m_Disc.Delete();
            foreach (IntPtr p in impl.m_DiscInfos)
            {
                Native.Free(p.ToPointer());
            }
            Native.Free(impl.m_pError);
            impl.Release();
        }
    }
}
