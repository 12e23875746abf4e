// Stand-in for the native engine (see Native.cs): the dynamic data image, whose data files are
// written piece by piece (each into a temp file) and go onto the disc as a new session when the
// session is closed.
using System;
using System.Collections.Generic;
using System.IO;
using SelviTor.GarsaRio;

namespace QUASAREN.BRADETOR
{
    internal unsafe struct IDynamicDataImage
    {
        private IntPtr m_hImpl;

        private class Impl : ImageCore
        {
            public int m_eDynamicWriteMode = (int)SelviTor.GarsaRio.IDynamicDataImage.eDynamicWriteMode.dwMSPlus;
            /// <summary>
            /// The drive of the open session; null while no session is open.
            /// </summary>
            public IDevice* m_pDevice;
            public List<IDataItem.Impl> m_OpenFiles = new List<IDataItem.Impl>();
            public List<string> m_TempFiles = new List<string>();

            public override void Release()
            {
                m_TempFiles.ForEach(File.Delete);
                base.Release();
            }
        }

        private Impl I
        {
            get { return NativeObject.Of<Impl>(m_hImpl); }
        }

        public static IDynamicDataImage* CreateInstance()
        {
            return NativeObject.Create<IDynamicDataImage>(new Impl());
        }

        public void SetEventHandler(NativeEventHandler* pHandler) { I.m_pHandler = pHandler; }
        public IFileLayout* GetFileLayout() { return I.m_pLayout; }
        public IVolumeInfo* GetVolumeInfo() { return I.m_pVolumeInfo; }
        public IBootOptions* GetBootOptions() { return I.m_pBootOptions; }
        public int GetBufferProtect() { return I.m_bBufferProtect; }
        public void SetBufferProtect(int value) { I.m_bBufferProtect = value; }
        public uint GetWriteSpeed() { return I.m_nWriteSpeed; }
        public void SetWriteSpeed(uint value) { I.m_nWriteSpeed = value; }
        public int GetDynamicWriteMode() { return I.m_eDynamicWriteMode; }
        public void SetDynamicWriteMode(int value) { I.m_eDynamicWriteMode = value; }
        public uint GetImageID() { return I.m_nImageID; }
        public void SetImageID(uint value) { I.m_nImageID = value; }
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
        public int IsBootable() { return I.m_bBootable; }

        public int SetBootable(int enableBoot)
        {
            I.m_bBootable = enableBoot;
            return 1;
        }

        public IWriteError* GetWriteError() { return I.m_pWriteError; }
        public IImportError* GetImportError() { return I.m_pImportError; }
        public uint GetBlockSize() { return Disc.DataBlockSize; }
        public uint GetCurrentSizeBlocks() { return (uint)(I.ImageSize() / Disc.DataBlockSize); }
        public ulong GetCurrentSizeBytes() { return I.ImageSize(); }

        public int ImportDiscSession(IDevice* pDevice, int type, int session)
        {
            return Native.Bool(I.ImportDiscSession(pDevice, type, session));
        }

        /// <summary>
        /// Opens a new session on the drive's disc; a disc that is missing or closed has none.
        /// </summary>
        public int OpenDiscSession(IDevice* pDevice)
        {
            Disc disc = ImageCore.DiscIn(pDevice);
            if (disc == null || disc.FreeBlocks == 0)
            {
                return Native.Bool(I.Fail(disc == null ? SelviTor.GarsaRio.IWriteError.eWriteErrorCode.weNoMedia : SelviTor.GarsaRio.IWriteError.eWriteErrorCode.weImageExceedsFreeSpace, "The disc takes no new session."));
            }
            I.m_pDevice = pDevice;
            return 1;
        }

        /// <summary>
        /// Adds an empty file to the layout of the open session; null when no session is open or
        /// the path is not free for it.
        /// </summary>
        public IDataItem* CreateDataFile(char* sImagePath, long fileTime)
        {
            if (I.m_pDevice == null)
            {
                return null;
            }
            string data = Path.GetTempFileName();
            I.m_TempFiles.Add(data);
            IDataItem.Impl item = I.Layout.Add(Native.String(sImagePath), data, false);
            if (item == null || item.m_sSource != data)
            {
                return null;
            }
            item.m_nFileTime = fileTime;
            I.m_OpenFiles.Add(item);
            return item.m_pThis;
        }

        /// <summary>
        /// Appends the bytes to an open data file; the count written.
        /// </summary>
        public uint WriteDataFile(IDataItem* pItem, byte* pBuffer, uint nSize)
        {
            IDataItem.Impl item = pItem->I;
            if (!I.m_OpenFiles.Contains(item))
            {
                return 0;
            }
            using (FileStream file = new FileStream(item.m_sSource, FileMode.Append))
            {
                new UnmanagedMemoryStream(pBuffer, nSize).CopyTo(file);
            }
            item.m_nSize += nSize;
            return nSize;
        }

        public int CloseDataFile(IDataItem* pItem)
        {
            return Native.Bool(I.m_OpenFiles.Remove(pItem->I));
        }

        /// <summary>
        /// Writes the layout, the data files with the imported ones, onto the disc as a new
        /// session, closing the disc when asked.
        /// </summary>
        public int CloseDiscSession(int bCloseDisc)
        {
            Impl impl = I;
            if (impl.m_pDevice == null)
            {
                return 0;
            }
            impl.m_OpenFiles.Clear();
            bool written = impl.Write(impl.m_pDevice, bCloseDisc != 0, false, false, impl.BuildImage);
            impl.m_pDevice = null;
            return Native.Bool(written);
        }

        public void Release() { I.Release(); }
    }
}
