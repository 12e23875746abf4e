// Stand-in for the native engine (see Native.cs): the volume descriptor fields and the boot
// options of a data image.
using System;

namespace QUASAREN.BRADETOR
{
    /// <summary>
    /// The volume fields; the image carries the volume ID, the rest are kept as set. Dates are
    /// file times.
    /// </summary>
    internal unsafe struct IVolumeInfo
    {
        public char* m_sSystemID;
        public char* m_sVolumeID;
        public char* m_sVolumeSetID;
        public char* m_sPublisherID;
        public char* m_sDataPreparerID;
        public char* m_sApplicationID;
        public char* m_sCopyrightFile;
        public char* m_sAbstractFile;
        public char* m_sBiblioFile;
        public long m_nCreationDateTime;
        public long m_nModificationDateTime;
        public long m_nExpirationDateTime;
        public long m_nEffectiveDateTime;

        public char* GetSystemID() { return m_sSystemID; }
        public void SetSystemID(char* value) { Native.SetString(ref m_sSystemID, Native.String(value)); }
        public char* GetVolumeID() { return m_sVolumeID; }
        public void SetVolumeID(char* value) { Native.SetString(ref m_sVolumeID, Native.String(value)); }
        public char* GetVolumeSetID() { return m_sVolumeSetID; }
        public void SetVolumeSetID(char* value) { Native.SetString(ref m_sVolumeSetID, Native.String(value)); }
        public char* GetPublisherID() { return m_sPublisherID; }
        public void SetPublisherID(char* value) { Native.SetString(ref m_sPublisherID, Native.String(value)); }
        public char* GetDataPreparerID() { return m_sDataPreparerID; }
        public void SetDataPreparerID(char* value) { Native.SetString(ref m_sDataPreparerID, Native.String(value)); }
        public char* GetApplicationID() { return m_sApplicationID; }
        public void SetApplicationID(char* value) { Native.SetString(ref m_sApplicationID, Native.String(value)); }
        public char* GetCopyrightFile() { return m_sCopyrightFile; }
        public void SetCopyrightFile(char* value) { Native.SetString(ref m_sCopyrightFile, Native.String(value)); }
        public char* GetAbstractFile() { return m_sAbstractFile; }
        public void SetAbstractFile(char* value) { Native.SetString(ref m_sAbstractFile, Native.String(value)); }
        public char* GetBiblioFile() { return m_sBiblioFile; }
        public void SetBiblioFile(char* value) { Native.SetString(ref m_sBiblioFile, Native.String(value)); }
        public long GetCreationDateTime() { return m_nCreationDateTime; }
        public void SetCreationDateTime(long value) { m_nCreationDateTime = value; }
        public long GetModificationDateTime() { return m_nModificationDateTime; }
        public void SetModificationDateTime(long value) { m_nModificationDateTime = value; }
        public long GetExpirationDateTime() { return m_nExpirationDateTime; }
        public void SetExpirationDateTime(long value) { m_nExpirationDateTime = value; }
        public long GetEffectiveDateTime() { return m_nEffectiveDateTime; }
        public void SetEffectiveDateTime(long value) { m_nEffectiveDateTime = value; }

        public void Release()
        {
            Native.SetString(ref m_sSystemID, null);
            Native.SetString(ref m_sVolumeID, null);
            Native.SetString(ref m_sVolumeSetID, null);
            Native.SetString(ref m_sPublisherID, null);
            Native.SetString(ref m_sDataPreparerID, null);
            Native.SetString(ref m_sApplicationID, null);
            Native.SetString(ref m_sCopyrightFile, null);
            Native.SetString(ref m_sAbstractFile, null);
            Native.SetString(ref m_sBiblioFile, null);
            fixed (IVolumeInfo* p = &this)
            {
                Native.Free(p);
            }
        }
    }

    /// <summary>
    /// The El Torito boot options; the image carries the boot file, its emulation and load
    /// segment, the rest are kept as set. The codes are those of SelviTor.GarsaRio.IBootOptions.
    /// </summary>
    internal unsafe struct IBootOptions
    {
        public int m_eBootPlatform;
        public int m_eMediaTypeEmulation;
        public ushort m_nLoadSegmentWord;
        public ushort m_nSectorCount;
        public byte m_nPartitionType;
        public char* m_sBootFilePath;

        public int GetBootPlatform() { return m_eBootPlatform; }
        public void SetBootPlatform(int value) { m_eBootPlatform = value; }
        public int GetMediaTypeEmulation() { return m_eMediaTypeEmulation; }
        public void SetMediaTypeEmulation(int value) { m_eMediaTypeEmulation = value; }
        public ushort GetLoadSegmentWord() { return m_nLoadSegmentWord; }
        public void SetLoadSegmentWord(ushort value) { m_nLoadSegmentWord = value; }
        public ushort GetSectorCount() { return m_nSectorCount; }
        public void SetSectorCount(ushort value) { m_nSectorCount = value; }
        public byte GetPartitionType() { return m_nPartitionType; }
        public void SetPartitionType(byte value) { m_nPartitionType = value; }
        public char* GetBootFilePath() { return m_sBootFilePath; }
        public void SetBootFilePath(char* value) { Native.SetString(ref m_sBootFilePath, Native.String(value)); }

        public void Release()
        {
            Native.SetString(ref m_sBootFilePath, null);
            fixed (IBootOptions* p = &this)
            {
                Native.Free(p);
            }
        }
    }
}
