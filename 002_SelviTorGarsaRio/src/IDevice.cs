/*
 * A single optical drive. It offers identity strings, feature and speed queries, tray and lock
 * control, mount and unmount, erasing and reads of disc, session, TOC and track data. Most actions
 * return a bool, and GetDeviceError gives the details of a failure. Progress and errors during an
 * erase arrive through the two delegate properties, which pair with EraseDisc.
 */
using System.Runtime.InteropServices;

namespace SelviTor.GarsaRio
{
	/// <summary>
	/// Describes the interface of a device object.
	/// </summary>
	public interface IDevice
	{
		OnEraseStatusEventHandler OnEraseStatusEvent
		{
			get;
			set;
		}
		OnEraseErrorEventHandler OnEraseErrorEvent
		{
			get;
			set;
		}

		//methods
		string GetDriveLetter();
		string GetModel();
		string GetVendor();
		string GetFirmwareVersion();
		string GetDeviceString();
		int GetDeviceIndex();
		IDeviceError GetDeviceError();

		[return: MarshalAs(UnmanagedType.U1)] bool IsFeatureSupported(eFeatures value);
		[return: MarshalAs(UnmanagedType.U1)] bool IsWriter();
		[return: MarshalAs(UnmanagedType.U1)] bool IsCDWriter();

		uint GetCacheSize();
		uint GetCurrentReadSpeed();
		uint GetMaxReadSpeed();
		uint GetMaxWriteSpeed();

		/// <summary>
		/// Write speeds are listed by index: valid indexes run from 0 up to GetWriteSpeedCount()
		/// minus one, and each one is passed to GetWriteSpeedValue.
		/// </summary>
		int GetWriteSpeedCount();
		uint GetWriteSpeedValue(int index);

		/// <summary>
		/// The input is a speed in KB/s, the same unit that EraseDisc takes as writeSpeedKbs; the
		/// result is a double that can be shown to the user.
		/// </summary>
		double CalculateDisplaySpeed(uint speedKBS);

		eMechType GetMechanismType();

		[return: MarshalAs(UnmanagedType.U1)] bool Eject([MarshalAs(UnmanagedType.U1)] bool  immediate);
		[return: MarshalAs(UnmanagedType.U1)] bool Load([MarshalAs(UnmanagedType.U1)] bool  immediate);

		[return: MarshalAs(UnmanagedType.U1)] bool Lock();
		[return: MarshalAs(UnmanagedType.U1)] bool Unlock();
		[return: MarshalAs(UnmanagedType.U1)] bool Mount();
		[return: MarshalAs(UnmanagedType.U1)] bool UnMount();

		/// <summary>
		/// quickErase picks a quick erase or a full erase, and the speed is given in KB/s. Progress
		/// is reported through OnEraseStatusEvent and failures through OnEraseErrorEvent.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)] bool EraseDisc([MarshalAs(UnmanagedType.U1)] bool quickErase, uint writeSpeedKbs);
		[return: MarshalAs(UnmanagedType.U1)] bool  Refresh([MarshalAs(UnmanagedType.U1)] bool refreshLogicalSpace);

		IDiscInfo GetDiscInfo();
		[return: MarshalAs(UnmanagedType.U1)] bool ReadSessionInfo(SessionInfo info);
		[return: MarshalAs(UnmanagedType.U1)] bool ReadToc(Toc toc);
		[return: MarshalAs(UnmanagedType.U1)] bool ReadTrackInfo(TrackInfo info, int track);

		/// <summary>
		/// Each space query takes a logical flag that picks between a logical and a non-logical
		/// block count; Refresh can also update the logical space.
		/// </summary>
		uint GetFreeSpaceBlocks([MarshalAs(UnmanagedType.U1)] bool logical);
		uint GetCapacityBlocks([MarshalAs(UnmanagedType.U1)] bool logical);
		uint GetUsedSpaceBlocks([MarshalAs(UnmanagedType.U1)] bool logical);

		uint GetLogicalVolumeTypes(int track);

		/// <summary>
		/// The feature codes run without gaps from 0x00 to 0x44. Read features take 0x00–0x0F and
		/// write features 0x10–0x1D, followed by capability flags and then write-mode support.
		/// </summary>
		public enum eFeatures : int
		{ 
			dfReadCDR			= 0x00,
			dfReadCDRW			= 0x01,
			dfReadDVDROM		= 0x02,
			dfReadDVDR			= 0x03,
			dfReadDVDRW			= 0x04,
			dfReadDVDRDual		= 0x05,
			dfReadDVDRam		= 0x06,
			dfReadDVDPRW		= 0x07,
			dfReadDVDPR			= 0x08,
			dfReadDVDPRDual		= 0x09,

			dfReadBDR			= 0x0A,
			dfReadBDROM			= 0x0B,
			dfReadBDRE			= 0x0C,

			dfReadHDDVDR		= 0x0D,
			dfReadHDDVDROM		= 0x0E,
			dfReadHDDVDRAM		= 0x0F,

			dfWriteCDR			= 0x10,
			dfWriteCDRW			= 0x11,
			dfWriteDVDR			= 0x12,
			dfWriteDVDRW		= 0x13,
			dfWriteDVDRDual		= 0x14,
			dfWriteDVDRDualLJ	= 0x15,
			dfWriteDVDRam		= 0x16,
			dfWriteDVDPRW		= 0x17,
			dfWriteDVDPR		= 0x18,
			dfWriteDVDPRDual	= 0x19,

			dfWriteBDR			= 0x1A,
			dfWriteBDRE			= 0x1B,

			dfWriteHDDVDR		= 0x1C,
			dfWriteHDDVDRAM		= 0x1D,
	
			dfSimulateWrite		= 0x1E,

			dfReadsMode2Form1	= 0x1F,	
			dfReadsMode2Form2	= 0x20,	
			dfReadsMultiSession	= 0x21,	
			dfReadsFPMethod2	= 0x22,	
			dfReadsRW			= 0x23,	
			dfReadsISRC			= 0x24,	
			dfReadsUPC			= 0x25,	
			dfReadsBarCode		= 0x26,	
			dfReadsRWSubDeint	= 0x27,	
			dfReadsPWLeadIn		= 0x28,	
			dfSupportsC2Pointers= 0x29,	
			dfPlaysAudio		= 0x2A,	
			dfDeliversComposite	= 0x2B,	
			dfSupportsDigitalPort1 = 0x2C,	
			dfSupportsDigitalPort2 = 0x2D,	
			dfUsesCDDACmd		= 0x2E,	
			dfAccurateCDDA		= 0x2F,	
			dfLockSupported		= 0x30,	
			dfLockState			= 0x31,	
			dfPreventAllowJumper= 0x32,	
			dfEjectSupported	= 0x33,	
			dfSupportsSeparateVolume = 0x34,	
			dfSupportsMuteSeparate  = 0x35,	
			dfSupportsDiscPresent = 0x36,	
			dfSWSlotSelect		= 0x37,	
			dfSupportsSideChange= 0x38,	
			dfBufferProtection	= 0x39,	

			dfDAOWrite			= 0x3A,	
			/// <summary>
			/// The members are listed out of numeric order here, with 0x3C before 0x3B. Callers
			/// should compare values, not position in the list.
			/// </summary>
			dfDAO96RWWrite		= 0x3C,	
			dfDAO96PWWrite		= 0x3B,	
			dfDAO16Write		= 0x3D,	
			dfDAORawWrite		= 0x3E,	
			dfDAOCDText			= 0x3F,	
			dfSAOWrite			= 0x40,	
			dfTAOWrite			= 0x41,	
			dfPacketWrite		= 0x42,	
			dfWritesCDText		= 0x43,
			dfReadsCDText		= 0x44
		}

		//mechanism types
		public enum eMechType : int
		{
			mCaddy					= 0x00,
			mTray					= 0x01,
			mPopup					= 0x02,
			mUnknown				= 0x03,
			mTopChanger				= 0x04,
			mMagazine				= 0x05
		}
		/// <summary>
		/// These are bit masks. wmDAO, 0xF8, is the OR of the DAO96PW, DAO96RW, DAO16PQ, DAODVD and
		/// SAO bits. wmCDDAOAny, 0xE8, leaves out DAODVD (0x10), and wmCDTextAny, 0xC0, holds only
		/// the two 96-byte subchannel bits.
		/// </summary>
		public enum eWriteMode : int
		{
			wmDAO					= 0xF8,
			wmCDTextAny				= 0xC0,
			wmCDDAOAny				= 0xE8,
			wmDAO96RAW				= 0x100,
			wmDAO96PW				= 0x80,
			wmDAO96RW				= 0x40,																	  
			wmDAO16PQ				= 0x20,
			wmDAODVD				= 0x10,
			wmSAO					= 0x08,
			wmTAOPlus				= 0x04,
			wmTAO					= 0x02,
			wmPacket				= 0x01
		}
	}
}
