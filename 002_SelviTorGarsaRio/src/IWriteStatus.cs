/*
 * Progress snapshot for a write: image-wide and per-track progress, blocks written against totals,
 * track position and a status code.
 */
using System;
using Microsoft.Win32;


namespace SelviTor.GarsaRio
{
    public interface IWriteStatus
    {
        public enum eWriteStatusCode
        {
            wsWriteError = 0x0B,
            wsWriteCancelled = 0x0A,
            wsWriteSuccess = 0x09,
            wsUpdatingVolume = 0x08,
            wsVerifying = 0x07,
            wsWritingLeadOut = 0x06,
            wsWritingLeadIn = 0x05,
            wsClosingTrack = 0x04,
            wsWriting = 0x03,
            wsCachingTrack = 0x02,
            wsCachingImage = 0x01,
            wsPreparingImage = 0x00
        };

        /// <summary>
        /// Progress values are signed Int32, while block counts are unsigned.
        /// </summary>
        Int32 GetImageProgress();

        uint GetImageBlocksWritten();

        uint GetImageTotalBlocks();

        Int32 GetCurrentTrack();

        Int32 GetTrackCount();

        Int32 GetTrackProgress();

        uint GetTrackBlocksWritten();

        uint GetTrackTotalBlocks();

        eWriteStatusCode GetWriteStatusCode();
    }
}
