/*
 * Gives the state of the disc in the drive: media type, media family checks, whether it can be
 * erased, session, disc and format status, the number of sessions, and the range of track numbers.
 * The first and last track numbers mark the tracks a caller can pass to IDevice.ReadTrackInfo.
 */
using System.Runtime.InteropServices;

namespace SelviTor.GarsaRio
{
	/// <summary>
	/// Summary description for IDiscInfo.
	/// </summary>
	public interface IDiscInfo
	{
		[return: MarshalAs(UnmanagedType.U1)] bool IsOpen();

		eMediaType GetMediaType();

		[return: MarshalAs(UnmanagedType.U1)] bool IsCDMediaType();
		[return: MarshalAs(UnmanagedType.U1)] bool IsDVDMediaType();
		[return: MarshalAs(UnmanagedType.U1)] bool IsBDMediaType();
		[return: MarshalAs(UnmanagedType.U1)] bool IsErasable();

		eSessionStatus GetLastSessionStatus();		
		eDiscStatus GetDiscStatus();
		eCDDiscType GetCDDiscType();
		eBkFormatStatus GetFormatStatus();
		int GetSessionCount();
		int GetFirstTrackNumber();
		int GetLastTrackNumber();


		/// <summary>
		/// Value zero means no disc is loaded, so a default value never names real media. mtCDROM
		/// sits at 0xFF, apart from the run 0x00–0x10.
		/// </summary>
		public enum eMediaType : int
		{
			mtNOT_LOADED			= 0x00,
			mtDVDROM				= 0x01,
			mtDVDRAM				= 0x02,
			mtDVDR					= 0x03,
			mtDVDRW					= 0x04,
			mtDVDPRW				= 0x05,
			mtDVDPR					= 0x06,
			mtDVDR_DUAL				= 0x07,
			mtDVDPR_DUAL			= 0x08,
			mtCDRW					= 0x09,
			mtCDR					= 0x0A,
			mtHDDVDR				= 0x0B,
			mtHDDVDRAM				= 0x0C,
			mtHDDVDROM				= 0x0D,
			mtBDR					= 0x0E,
			mtBDRE					= 0x0F,
			mtBDROM					= 0x10,
			mtCDROM					= 0xFF
		}

		public enum eSessionStatus : int
		{
			ssEmpty					= 0x00,
			ssIncomplete			= 0x01,
			ssReserved				= 0x02,
			ssComplete				= 0x03
		}

		public enum eDiscStatus : int
		{
			dsEmpty					= 0x00,		//blank
			dsIncomplete			= 0x01,		//incomplete
			dsComplete				= 0x02,		//complete
			dsUnknown				= 0x03
		}

		/// <summary>
		/// The values 0x00, 0x10 and 0x20 differ in the high nibble, and 0xFF is kept for an
		/// unknown type.
		/// </summary>
		public enum eCDDiscType : int
		{
			dtCddaCDRom				= 0x00,
			dtCDI					= 0x10,
			dtCDRomXA				= 0x20,
			dtUnknown				= 0xFF
		}

		public enum eBkFormatStatus : int
		{
			bfsNotFormatted			= 0x00,
			bfsFormatStarted		= 0x01,
			bfsFormatInProgress		= 0x02,
			bfsFormatComplete		= 0x03
		}
	}
}
