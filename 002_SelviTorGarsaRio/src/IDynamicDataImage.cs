/*
 * Contract for a data image whose contents are written as a disc session goes on, not built in
 * full beforehand. Going by the member shapes, a caller opens or imports a session on an IDevice,
 * creates data files, writes byte buffers into them, closes each file, then closes the session.
 * The file layout, volume info, boot options and error objects are reached through getters.
 * Several callback properties hold FileLayout_ delegates for layout changes.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace SelviTor.GarsaRio
{
    public interface IDynamicDataImage
    {
        /// <summary>
        /// MarshalAs U1 marshals each bool as a single byte rather than the four-byte default for
        /// interop.
        /// </summary>
        bool BufferProtect { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }

        uint WriteSpeed { get; set; }

        FileLayout_OnItemAddedEventHandler FileLayout_OnItemAddedEvent { get; set; }

        FileLayout_OnItemRemovedEventHandler FileLayout_OnItemRemovedEvent { get; set; }

        FileLayout_OnItemRenamedEventHandler FileLayout_OnItemRenamedEvent { get; set; }

        FileLayout_OnItemImagePathChangedEventHandler FileLayout_OnItemImagePathChangedEvent { get; set; }

        FileLayout_OnItemEnumEventHandler FileLayout_OnItemEnumEvent { get; set; }

        FileLayout_OnItemReplaceFileEventHandler FileLayout_OnItemReplaceFileEnumEvent { get; set; }

        FileLayout_OnLayoutResetEventHandler FileLayout_OnLayoutResetEvent { get; set; }

        eDynamicWriteMode DynamicWriteMode { get; set; }

        uint ImageID { get; set; }

        bool UseLongJolietNames { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }

        IDataImage.eVolumeType VolumeType { get; set; }

        IDataImage.eISOLevel ISOLevel { get; set; }

        bool UseVersionDelimiter { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }

        bool UseFileDates { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }

        bool IsImported { [return: MarshalAs(UnmanagedType.U1)] get; }

        /// <summary>
        /// Only 1 and 4 are defined, so 0 or any other integer cast to this enum has no named
        /// value.
        /// </summary>
        public enum eDynamicWriteMode
        {
            dwPacket = 0x01,
            dwMSPlus = 0x04
        };

        [return: MarshalAs(UnmanagedType.U1)]
        bool IsBootable();

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetBootable([MarshalAs(UnmanagedType.U1)]  bool enableBoot);

        IFileLayout GetFileLayout();

        IVolumeInfo GetVolumeInfo();

        IBootOptions GetBootOptions();

        IWriteError GetWriteError();

        IImportError GetImportError();

        uint GetBlockSize();

        uint GetCurrentSizeBlocks();

        ulong GetCurrentSizeBytes();

        [return: MarshalAs(UnmanagedType.U1)]
        bool ImportDiscSession(IDevice device, IDataImage.eVolumeType type, Int32 session);

        [return: MarshalAs(UnmanagedType.U1)]
        bool OpenDiscSession(IDevice device);

        /// <summary>
        /// Declaring the date as ValueType accepts any boxed struct at compile time, so a wrong
        /// struct type is not caught there.
        /// </summary>
        IDataItem CreateDataFile(string imagePath, ValueType fileDateTime);

        /// <summary>
        /// The buffer size is passed separately from the array, so nothing in the signature ties it
        /// to byteArray.Length.
        /// </summary>
        uint WriteDataFile(IDataItem file, byte[] byteArray, uint bufferSize);

        [return: MarshalAs(UnmanagedType.U1)]
        bool CloseDataFile(IDataItem file);

        [return: MarshalAs(UnmanagedType.U1)]
        bool CloseDiscSession([MarshalAs(UnmanagedType.U1)] bool closeDisc);
    }
}
