/*
 * Describes a data disc image that is built up and then used. The caller sets the file system,
 * boot and write options, and reads the file tree, volume info and boot settings through their own
 * getter objects. The image can be written to a device, saved as an image file or filled by
 * importing a disc session or an image file. Progress, warnings, layout changes and verification
 * are reported through delegate properties. Most operations return only a bool, so the details of
 * a failure are read from the separate write, import and DVD layout error objects.
 */
using System.Runtime.InteropServices;

namespace SelviTor.GarsaRio
{
	/// <summary>
	/// Summary description for IDataImage.
	/// </summary>
	public interface IDataImage
	{
		/// <summary>
		/// These callbacks are properties of delegate type rather than C# events, so a caller hooks
		/// them up by assigning a handler to the property.
		/// </summary>
		OnWriteStatusEventHandler OnWriteStatusEvent {get; set;}
		OnTrackFileWarningEventHandler OnTrackFileWarningEvent {get; set;}
		OnTrackFileStatusEventHandler OnTrackFileStatusEvent {get; set;}
		OnWriteErrorEventHandler OnWriteErrorEvent {get; set;}

		FileLayout_OnItemAddedEventHandler FileLayout_OnItemAddedEvent {get; set;}
		FileLayout_OnItemRemovedEventHandler FileLayout_OnItemRemovedEvent {get; set;}
		FileLayout_OnItemRenamedEventHandler FileLayout_OnItemRenamedEvent {get; set;}
		FileLayout_OnItemImagePathChangedEventHandler FileLayout_OnItemImagePathChangedEvent {get; set;}
		FileLayout_OnItemEnumEventHandler FileLayout_OnItemEnumEvent {get; set;}
		FileLayout_OnItemReplaceFileEventHandler FileLayout_OnItemReplaceFileEnumEvent {get; set;}
		FileLayout_OnLayoutResetEventHandler FileLayout_OnLayoutResetEvent {get; set;}

		OnFileVerifyStartEventHandler OnFileVerifyStartEvent {get; set;}
		OnFileVerifyEventHandler OnFileVerifyEvent {get; set;}
		OnFileVerifyCompleteEventHandler OnFileVerifyCompleteEvent {get; set;}


		/// <summary>
		/// MarshalAs U1 makes each bool cross the interop boundary as one byte, instead of the
		/// four-byte Win32 BOOL that is used by default. Every bool in these interfaces carries the
		/// same attribute.
		/// </summary>
		bool DVDVideoMode {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		bool Mode2XA {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		bool UseLongJolietNames {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		/// <summary>
		/// The volume type is a bit combination of the eVolumeType values below, so a caller picks
		/// one of the listed combined members rather than assigning two properties.
		/// </summary>
		eVolumeType VolumeType {get; set;} 
		eISOLevel ISOLevel {get; set;}
		bool UseVersionDelimiter {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		bool UseFileDates {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		bool IsImported {[return: MarshalAs(UnmanagedType.U1)] get; }

		[return: MarshalAs(UnmanagedType.U1)] bool IsBootable();
		/// <summary>
		/// The request to turn booting on or off can fail, so the result comes back as a bool
		/// instead of through a plain property setter.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)] bool  SetBootable([MarshalAs(UnmanagedType.U1)] bool  enableBoot);
		IFileLayout GetFileLayout();
		IVolumeInfo GetVolumeInfo();
		IBootOptions GetBootOptions();

		/// <summary>
		/// The eDataWriteMode values have the same numbers as IDevice.eWriteMode: dmDAO and wmDAO
		/// are both 0xF8, and dmMS and wmTAO are both 0x02.
		/// </summary>
		eDataWriteMode DataWriteMode {get; set;}
		uint WriteSpeed {get; set;}
		bool CloseDisc {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		bool TestMode {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		bool BufferProtect {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		bool VerifyData {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}

		bool CacheMode {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		string CacheFolder {get; set;}
		uint ImageID {get; set;}

		/// <summary>
		/// The folder path is passed in as a string. When the call returns false, the reason is
		/// read through GetDVDLayoutError.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)] bool AddDVDVideoLayout(string videoTSFolder);
		
		IWriteError GetWriteError();
		IImportError GetImportError();
		IDVDLayoutError GetDVDLayoutError();

		uint GetBlockSize();
		uint GetImageSizeBlocks();
		/// <summary>
		/// The byte size is a ulong because a DVD-sized image is larger than uint's limit of
		/// 4,294,967,295, while the block count still fits in a uint.
		/// </summary>
		ulong GetImageSizeBytes();

		void CancelWrite();
		[return : MarshalAs(UnmanagedType.U1)] bool WriteDisc(IDevice device);
		[return : MarshalAs(UnmanagedType.U1)] bool WriteDiscFromImageFile(string imageFilePath, IDevice device);
		[return: MarshalAs(UnmanagedType.U1)] bool SaveImageFile(string outputPath);

		/// <summary>
		/// The session to import is chosen by an int number, and the volume type says which file
		/// system to read from that session.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)] bool ImportDiscSession(IDevice device, eVolumeType type, int session);
		[return: MarshalAs(UnmanagedType.U1)] bool ImportImageFile(string imageFilePath);

		[return: MarshalAs(UnmanagedType.U1)] bool ExtractFileItem(string outputPath, IDataItem file);

		/// <summary>
		/// Each basic file system takes one bit: ISO9660 is 1, Joliet is 2 and UDF is 4. The
		/// combined members are ORs of these, for example 1|2|4 = 0x07 for all three. There is no
		/// member for Joliet plus UDF alone (6).
		/// </summary>
		public enum eVolumeType : int
		{
			vtUnknown           = 0x00,
			vtISO9660           = 0x01,
			vtJoliet            = 0x02,
			vtISO9660_Joliet    = 0x03,
			vtUDF               = 0x04,
			vtISO9660_UDF       = 0x05,
			vtISO9660_Joliet_UDF= 0x07,
		}
		/// <summary>
		/// These are plain levels and not flags; iso9660_1999 is the third level, with value 3.
		/// </summary>
		public enum eISOLevel : int
		{
			isoLevel01			= 0x01,
			isoLevel02			= 0x02,
			iso9660_1999		= 0x03,		
		}
		/// <summary>
		/// dmDAO, 0xF8, is the OR of the eWriteMode bits 0x80, 0x40, 0x20, 0x10 and 0x08.
		/// </summary>
		public enum eDataWriteMode : int
		{
			dmMS			= 0x02,
			dmDAO			= 0xF8
		}
	}
}
