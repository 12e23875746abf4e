/*
 * Reports a drive failure as a context message, a sense message, a raw sense string and a typed
 * code. Most eDeviceErrorCode values pack SCSI sense data into one int. A few values well above
 * the sense range stand for failures that happen outside the drive, in the host I/O layer.
 */
namespace SelviTor.GarsaRio
{
	/// <summary>
	/// Summary description for IDeviceError.
	/// </summary>
	public interface IDeviceError
	{
		string GetErrorContextMsg();
		string GetSenseErrorMsg();
		eDeviceErrorCode GetDeviceErrorCode();
		string GetSenseString();

		/// <summary>
		/// Packing: bits 16–23 hold the sense key, bits 8–15 the additional sense code (ASC) and
		/// bits 0–7 the qualifier (ASCQ); the top byte is zero in every member. For example,
		/// 0x00023A01 splits into sense key 0x02 (not ready), ASC 0x3A and qualifier 0x01, which is
		/// medium not present with the tray closed.
		/// </summary>
		public enum eDeviceErrorCode : int
		{
			// 0 - no additional sense info
			devNoAdditionalSenseInfo				= (0),	

			// System Errors starts from 0x00fd0000
			devUnknownError							= (0x00fd0000),
			/// <summary>
			/// The system codes 0x00FD0000, 0x00FE0000 and 0x00FF0000 have 0xFD–0xFF in the key
			/// byte and zero in the low 16 bits. A SCSI sense key uses only 4 bits, at most 0x0F,
			/// so these values can never match a packed sense code.
			/// </summary>
			devASPI_IO_Error						= (0x00fe0000),
			devNTSPTI_IO_Error						= (0x00ff0000),
			/// <summary>
			/// Although it sits with the system errors, this value follows the sense layout: key
			/// 0x0B (aborted command), ASC 0x00 and qualifier 0x06.
			/// </summary>
			devIOProcessTerminated					= (0x000b0006),


			// =========================================================================
			// VIA Specific sense codes
			// =========================================================================
			devProgramMemoryAreaAlmostFull			= (0x00037306),
			/// <summary>
			/// The members with ASC 0x73 share that byte and differ only in the qualifier, 0x01 to
			/// 0x06. Qualifier 0x01 carries key 0x01 (recovered error), and the rest carry key 0x03
			/// (medium error), so a test on the key alone puts "almost full" in a different class.
			/// </summary>
			devProgramMemoryAreaFull				= (0x00037305),
			devProgramMemoryAreaUpdateFailure		= (0x00037304), 
			devPowerCalibrationError				= (0x00037303),
			devPowerCalibrationAreaFull				= (0x00037302), 
			devPowerCalibrationAreaAlmostFull		= (0x00017301),

			// =========================================================================
			// VIA CD Recording specific sense codes
			// =========================================================================

			// =========================================================================
			// CD Control Block 
			// =========================================================================
			devCDControlError						= (0x00037300),

			// Reservation Error - no track reservation allowed
			devNoTrackReservationsAllowed			= (0x00057205),
			
			// Reservation Error - empty or partial written reserved track
			devEmptyOrPartialWrittenReservedTrack	= (0x00057204), 

			// Session Fixation Error - incompleted track
			devSessionFixationError_IncompleteTrack = (0x00057203), 
			/// <summary>
			/// Within ASC 0x72, qualifiers 0x00–0x02 use key 0x03 and qualifiers 0x03–0x05 use key
			/// 0x05. The values 0x00057205 and 0x00057204 just above also belong to this ASC.
			/// </summary>
			devSessionFixationError_WritingLeadOut  = (0x00037202),
			devSessionFixationError_WritingLeadIn	= (0x00037201),
			devSessionFixationError_Generic			= (0x00037200),

			// Copy Protection Errors
			devUnitRegionCodePermanent				= (0x00056F05),
			/// <summary>
			/// The copy protection codes share ASC 0x6F with qualifiers 0x00–0x05, and every one of
			/// them uses key 0x05 (illegal request).
			/// </summary>
			devMediaRegionCodeNotMatchedToUnit		= (0x00056F04),
			devAttemptReadOfScrambledSector			= (0x00056F03),
			devCopyProtectKeyNotEstablished			= (0x00056F02),
			devCopyProtectKeyNotPresent				= (0x00056F01),
			devCopyProtectAuthenicationError		= (0x00056F00),

			// =========================================================================
			// Recored Packet Command Specific Errors
			// =========================================================================
			devVoltageFault							= (0x00046500),
			
			/// <summary>
			/// Packet and track-space errors use ASC 0x64 and ASC 0x63 with key 0x05, for example
			/// 0x00056301: ASC 0x63, qualifier 0x01.
			/// </summary>
			devInvalidPacketSize					= (0x00056401),
			devIllegalModeForTrack					= (0x00056400),
			devPacketDoesNotFitInAvalSpace			= (0x00056301),
			devEndOfUserAreaOnTrack					= (0x00056300),
			
			// =========================================================================
			// Power Condition - Activation by Command
			// =========================================================================
			devStandbyConditionActivatedByCommand	= (0x00065E04),
			/// <summary>
			/// Power conditions use ASC 0x5E with key 0x06 (unit attention). Qualifier 0x00 means
			/// low power is on, 0x01–0x02 mean a timer triggered it and 0x03–0x04 mean a command
			/// triggered it.
			/// </summary>
			devIdleConditionActivatedByCommand		= (0x00065E03),

			// =========================================================================
			// Power Condtion - Actiaviation by Timer
			// =========================================================================
			devStandbyConditionActivatedByTimer		= (0x00065E02),
			/// <summary>
			/// 0x00065E01 splits into key 0x06, ASC 0x5E and qualifier 0x01, the idle condition set
			/// by a timer.
			/// </summary>
			devIdleConditionActivatedByTimer		= (0x00065E01),

			// =========================================================================
			// Low Power Condition
			// =========================================================================
			devLowPowerConditionOn					= (0x00065E00),

			// =========================================================================
			// Failure Prediction Threshold Exceeded
			// =========================================================================
			// False - always returned to application for threshold clear
			devFalseFailurePredictThresholdExceeded = (0x00015DFF),

			// Sense codes sent with the threshold
			devSpareFailurePredicted				= (0x00015D03), 
			/// <summary>
			/// The failure prediction codes use key 0x01 with ASC 0x5D. The "false" member just
			/// above uses qualifier 0xFF, the largest a byte can hold, which keeps it apart from
			/// the predicted-failure qualifiers 0x01–0x03.
			/// </summary>
			devFailurePredictThresholdExceeded		= (0x00015D02),
			devMediaFailurePredicted				= (0x00015D01),

			// ==========================================================================
			// Warnings
			// ==========================================================================
			devLogListCodesExhausted				= (0x00065B03), 
			/// <summary>
			/// Log warnings share ASC 0x5B with qualifiers 0x00–0x03, all under key 0x06.
			/// </summary>
			devLogCounterAtMax						= (0x00065B02),
			devThresholdConditionMet				= (0x00065B01), 
			devLogException							= (0x00065B00), 

			// ==========================================================================
			// Operator Requests / State Changes
			// ==========================================================================
			devOperatorSelWritePermit				= (0x00065A03),
			/// <summary>
			/// Operator requests use ASC 0x5A with key 0x06. Qualifiers 0x02 and 0x03 separate
			/// write protect from write permit.
			/// </summary>
			devOperatorSelWriteProtect				= (0x00065A02),
			devOperatorMediumRemovalRequest			= (0x00065A01),
			devOperatorRequestStateChangeInput		= (0x00065A00),
			
			// =========================================================================
			// SCSI Buss Errors
			// =========================================================================
			devUnableToRecoverTOC					= (0x00035700),
			/// <summary>
			/// 0x00055500 splits into key 0x05 and ASC 0x55 with qualifier 0x00. The TOC code above
			/// it uses key 0x03 with ASC 0x57.
			/// </summary>
			devSystemResourceFailure				= (0x00055500),

			// =========================================================================
			// DRIVE / MECH errors
			// =========================================================================

			// drive/mech errors
			devMediaRemovalPrevented				= (0x00055302), 
			/// <summary>
			/// Load and eject share ASC 0x53 with the removal-prevented code, but use key 0x04
			/// where that code uses 0x05. Erase failures use ASC 0x51 under key 0x03.
			/// </summary>
			devMediaLoadEjectFailed					= (0x00045300),
			devEraseFailure_IncompleteOperation		= (0x00035101),
			devEraseFailure_Generic					= (0x00035100),

			// Unknown drive mechanism errors - unknown sense codes 
			devOverlappedCommandAttempted			= (0x000B4E00),
			/// <summary>
			/// These codes run down through ASC 0x4E to 0x3B, under several keys: 0x04 (hardware),
			/// 0x0B (aborted), 0x05 (illegal request), 0x06 (unit attention) and 0x02 (not ready).
			/// </summary>
			devUnitFailedSelfConfig					= (0x00044C00),
			devDataPhaseError						= (0x00044B00),
			devCommandPhaseError					= (0x00044A00),
			devInvalidMsgError						= (0x000B4900),
			devInitiatorDetectedErrMsgRcvd			= (0x000B4800),
			devSCSIParityError						= (0x00044700),
			devUnsuccessfulSoftReset				= (0x00044600),
			devSelectReselectFailure				= (0x000B4500),
			devInternalTargetFailure				= (0x00044400),
			/// <summary>
			/// 0x00054300 splits into key 0x05 and ASC 0x43. The ASC 0x3F members below all use key
			/// 0x06.
			/// </summary>
			devMsgError								= (0x00054300),	
			devInquiryDataChanged					= (0x00063F03),
			devChangedOperatingDefinition			= (0x00063F02),
			devMicrocodeHasBeenChanged				= (0x00063F01),
			devTargetOperatingConditionsChanged		= (0x00063F00),
			devLogicalUnitTimeout					= (0x00043E02),
			devLogicalUnitFailure					= (0x00043E01),
			devLogicalUnitNotSelfConfigured			= (0x00023E00),
			devInvalidBitsInIdentifyMsg				= (0x00053D00),
			/// <summary>
			/// ASC 0x3B is split across groups. Qualifier 0x16 is under key 0x04 as a mechanical
			/// error, while qualifiers 0x0D–0x0F and 0x11–0x15 follow under key 0x06 as medium
			/// events.
			/// </summary>
			devMechPositioningOrChangerError		= (0x00043B16),

			// =========================================================================
			// Medium Errors
			// =========================================================================
			devMediumMagazineUnlocked				= (0x00063B15),
			/// <summary>
			/// The magazine qualifiers are read in hexadecimal: 0x14 (locked) and 0x15 (unlocked)
			/// differ only in the last bit.
			/// </summary>
			devMediumMagazineLocked					= (0x00063B14),
			devMediumMagazineInserted				= (0x00063B13),
			devMediumMagazineRemoved				= (0x00063B12),
			devMediumMagazineNotAccessible			= (0x00063B11),
			devEndOfMediumReached					= (0x00063B0F),
			devMediumSourceElementEmpty				= (0x00063B0E),
			devMediumDestElementFull				= (0x00063B0D),
			devMediumNotPresent_TrayOpen			= (0x00023A02),
			devMediumNotPresent_TrayClosed			= (0x00023A01),
			/// <summary>
			/// Medium not present uses ASC 0x3A under key 0x02. Qualifier 0x00 is the general case,
			/// and 0x01 and 0x02 add whether the tray is closed or open.
			/// </summary>
			devMediumNotPresent						= (0x00023A00),
			devSavingParamsNotSupported				= (0x00053900),
			
			// =========================================================================
			// Encloser Errors
			// =========================================================================
			devEncloserServiceXferRefused			= (0x00003504),
			/// <summary>
			/// The enclosure codes have 0x00 in the key byte (no sense) and use only ASC 0x35 and
			/// 0x34, so their values are below 0x10000.
			/// </summary>
			devEncloserServiceXferFailure			= (0x00003503),
			devEncloserServicesNotAvailable			= (0x00003502),
			devUnsupportedEncloserFunction			= (0x00003501),
			devEncloserServicesFailure				= (0x00003500),
			devEncloserFailure						= (0x00003400),

			// =========================================================================
			// FILE Errors - Zoned Medium errors
			// =========================================================================
			devZonedFormatFailedDueToSpareLinking	= (0x00033102),
			/// <summary>
			/// Format failures use ASC 0x31 under key 0x03. ASC 0x30 starts here with qualifiers
			/// 0x08–0x10 under key 0x05; 0x10 is hexadecimal, so it comes after 0x09.
			/// </summary>
			devFormatCommandFailed					= (0x00033101),
			devMediumFormatCorrupted				= (0x00033100),
			devMediumNotFormatted					= (0x00053010),
			devCurrentSessionNotFixatedForAppend	= (0x00053009),
			devCannotWrite_AppCodeMismatch			= (0x00053008),
	
			// MECH - cleaning failure medium error
			devCleaningFailure						= (0x00023007),

			// =========================================================================
			// Unknown File errors - unknown sense codes 
			// =========================================================================
			devCannotFormatMedium_IncompatibleMedium= (0x00053006),
			/// <summary>
			/// The ASC 0x30 qualifiers 0x04–0x06 use key 0x05, while 0x00–0x03 and 0x07 elsewhere
			/// in the list use key 0x02.
			/// </summary>
			devCannotWriteMedium_IncompatibleFormat = (0x00053005),
			devCannotWriteMedium_UnknownFormat		= (0x00053004),

			// =========================================================================
			// MECH - usage warning, cleaning cart installed
			// =========================================================================
			devCleaningCartInstalled				= (0x00023003),

			// =========================================================================
			// Unsupported Medium
			// =========================================================================
			devCannotReadMedium_IncompatibleFormat	= (0x00023002),
			/// <summary>
			/// 0x00023001 splits into key 0x02, ASC 0x30 and qualifier 0x01, a medium in an unknown
			/// format that cannot be read.
			/// </summary>
			devCannotReadMedium_UnknownFormat		= (0x00023001),
			devIncompatibleMediumInstalled			= (0x00023000),

			// =========================================================================
			// Unknown Media Errors - unknown sense codes 
			// =========================================================================
			devCommandsClearedByDiffInitiator		= (0x00062F00),
			/// <summary>
			/// Most of this block uses key 0x06, with ASC 0x28, 0x29, 0x2A, 0x2E and 0x2F. The ASC
			/// 0x2C members use key 0x05.
			/// </summary>
			devInsufficientTimeForOperation			= (0x00062E00),	
			devCurrentProgramAreaIsEmpty			= (0x00052C04),
			devCurrentProgramAreaNotEmpty			= (0x00052C03),
			devCommandSequenceError					= (0x00052C00),	
			devReservationsPreempted				= (0x00062A03),
			devLogParamsChanged						= (0x00062A02),
			devModeParamsChanged					= (0x00062A01),
			devParamsChanged						= (0x00062A00),
			/// <summary>
			/// The reset codes share ASC 0x29, and the qualifiers 0x00–0x04 tell the cause apart.
			/// </summary>
			devDeviceInternalReset					= (0x00062904),	
			devBusDeviceResetOccurred				= (0x00062903),
			devSCSIBusResetOccurred					= (0x00062902),	
			devPowerOnOccurred						= (0x00062901),
			devPowerOnResetOccurred					= (0x00062900),
			devImportExportElementAccessed			= (0x00062801),
			devNotReadyToChange						= (0x00062800),
			
			// =========================================================================
			// Data Protection
			// =========================================================================
			devConditionalWriteProtect				= (0x00072706),
			/// <summary>
			/// Write protection uses ASC 0x27 with qualifiers 0x00–0x06. Qualifier 0x06,
			/// conditional, uses key 0x07 (data protect) and the rest use key 0x05.
			/// </summary>
			devPermanentWriteProtect				= (0x00052705),
			devPersistentWriteProtect				= (0x00052704),
			devAssociatedWriteProtect				= (0x00052703),
			devUnitSoftwareWriteProtected			= (0x00052702),
			devHardwareWriteProtected				= (0x00052701),
			devWriteProtected						= (0x00052700),

			// =========================================================================
			// Incompatible Command
			// =========================================================================
			devInvalidReleaseOfReservation			= (0x00052604),
			devThreshholdParamsNotSupported			= (0x00052603),
			devParamValueInvalid					= (0x00052602),
			devParamNotSupported					= (0x00052601),
			devInvalidFieldInParmList				= (0x00052600),
			devLogicalUnitNotSupported				= (0x00052500),
			/// <summary>
			/// The command and parameter errors all fall under key 0x05. ASC 0x26 is parameters,
			/// 0x24 is a field in the CDB, 0x21 is addressing and 0x20 is the opcode.
			/// </summary>
			devInvalidFieldInCDB					= (0x00052400),	
			devInvalidAddressForWrite				= (0x00052102),
			devInvalidElementAddr					= (0x00052101),
			devLBAOutOfRange						= (0x00052100),	
			devInvalidCommandOpCode					= (0x00052000),
			
			/// <summary>
			/// 0x000A1D00 uses key 0x0A (miscompare) with ASC 0x1D. The next two codes use key 0x04
			/// with ASC 0x1B and key 0x05 with ASC 0x1A.
			/// </summary>
			devMiscompareDuringVerifyOp				= (0x000A1D00),
			devSynchDataTransferError				= (0x00041B00),	
			devParamListLengthError					= (0x00051A00),

			// =========================================================================
			// R/W Errors
			// =========================================================================
			devPositioningErrorByMediaRead			= (0x00031502),
			/// <summary>
			/// Positioning errors share ASC 0x15 under key 0x03, with qualifiers 0x00–0x02.
			/// </summary>
			devMechanicalPositioningError			= (0x00031501),
			devRandomPositioningError				= (0x00031500),
						
			// =========================================================================
			// CD SUB CHANNEL ERRORS
			// =========================================================================
			devReadError_LossOfStreaming			= (0x000B1111),	
			/// <summary>
			/// ASC 0x11 covers read errors under key 0x03. Only the loss-of-streaming value just
			/// above uses key 0x0B, with qualifier 0x11.
			/// </summary>
			devErrorReadingISRC						= (0x00031110),
			devErrorReadingUPCEAN					= (0x0003110F),
			devCIRCUnrecovered						= (0x00031106),
			devLECUncorrectable						= (0x00031105),
			devErrorTooLongToCorrect				= (0x00031102),
			devReadRetriesExhausted					= (0x00031101),
			devUnrecoveredReadError					= (0x00031100),
			
			// =========================================================================
			// Client Selectable User Terminable Write Errors
			// =========================================================================
			devWriteError_PadBlocksAdded			= (0x00030C0A),	
			/// <summary>
			/// Write errors use ASC 0x0C under key 0x03, with qualifier 0x00 for the general case
			/// and 0x07–0x0A for specific ones.
			/// </summary>
			devWriteError_LossOfStreming			= (0x00030C09),	
			devWriteError_RecoveryFailed			= (0x00030C08),
			devWriteError_RecoveryNeeded			= (0x00030C07),
			devWriteError_Generic					= (0x00030C00),

			// =========================================================================
			// Warnings
			// =========================================================================
			devWarning_EnclosureDegraded			= (0x00010B02),
			/// <summary>
			/// Warnings use key 0x01 with ASC 0x0B and qualifiers 0x00–0x02.
			/// </summary>
			devWarning_TemperatureExceeded			= (0x00010B01),
			devWarning_Generic						= (0x00010B00),

			/// <summary>
			/// 0x00060A00 splits into key 0x06 and ASC 0x0A, with qualifier 0x00.
			/// </summary>
			devErrorLogOverflow						= (0x00060A00),	

			// =========================================================================
			// Drive / Mech Hardware Failure
			// =========================================================================
			devHeadSelectFault						= (0x00040904),
			/// <summary>
			/// Servo and head faults share ASC 0x09 under key 0x04. The communication codes below
			/// use ASC 0x08, also under key 0x04.
			/// </summary>
			devSpindleServoFailure					= (0x00040903),
			devFocusServoFailure					= (0x00040902),
			devTrackingServoFailure					= (0x00040901),
			devTrackFollowingError					= (0x00040900),	
			devUnitCommunicationCRCError			= (0x00040803),
			devUnitCommunicationParityError			= (0x00040802),
			devUnitCommunicationTimeOut				= (0x00040801),
			devUnitCommunicationError				= (0x00040800),	
			/// <summary>
			/// The two codes after the communication errors change key: 0x00050700 uses key 0x05
			/// with ASC 0x07, and 0x00030600 uses key 0x03 with ASC 0x06.
			/// </summary>
			devMultipleDevicesSelected				= (0x00050700),
			devNoRefPositionFound					= (0x00030600),

			// =========================================================================
			// Non-Recoverable Hardware Error
			// =========================================================================
			devNotResponding						= (0x00040500),	

			// =========================================================================
			// Unknown Not Ready Errors 
			// =========================================================================
			devNotReady_LongWriteInProgress			= (0x00020408),
			/// <summary>
			/// Not-ready states use ASC 0x04 under key 0x02. The qualifiers 0x00–0x08 in the list
			/// skip 0x05 and 0x06.
			/// </summary>
			devNotReady_OpInProgress				= (0x00020407),
			devNotReady_FormatInProgress			= (0x00020404),
			devNotReady_InterventionRequired		= (0x00020403),
			devNotReady_InitRequired				= (0x00020402),
			devNotReady_WaitingForReady				= (0x00020401),
			/// <summary>
			/// The last members use low ASCs. 0x00030200 has ASC 0x02, and 0x00040017 and
			/// 0x00050014 have ASC 0x00 with qualifiers 0x17 and 0x14, under keys 0x04 and 0x05.
			/// </summary>
			devNotReady_Unknown						= (0x00020400),

			// =========================================================================
			// Positionoining Error
			// =========================================================================
			devNoSeekComplete						= (0x00030200),

			// =========================================================================
			// Unit Attention
			// =========================================================================
			devCleaningRequested					= (0x00040017),	

			// =========================================================================
			// CD Audio Status
			// =========================================================================
			devPlayStoppedDueToError				= (0x00050014)
		}
	}
}
