/*
 * Write failure report combining a typed code, a message, a system code and nested device and file
 * error objects for deeper detail.
 */
using Microsoft.Win32;

namespace SelviTor.GarsaRio
{
    public interface IWriteError
    {
        public enum eWriteErrorCode
        {
            weInvalidDeviceParams = 0x17,
            weThreadInitFailure = 0x16,
            weBadLBA = 0x15,
            weIncorrectBlockSize = 0x14,
            weVolumeUpdateFailure = 0x13,
            weInvalidTrackType = 0x12,
            weSubChannelEncoderFailed = 0x11,
            weSubChannelInitFailed = 0x10,
            weCDTextEncoderFailed = 0x0F,
            weDeviceBufferFailure = 0x0E,
            weNoTracksToWrite = 0x0D,
            weNoMedia = 0x0C,
            weImageExceedsFreeSpace = 0x0B,
            weInvalidMediaFileSystem = 0x0A,
            weUnsupportedWriteMode = 0x09,
            weInvalidMediaWriteMode = 0x08,
            weInvalidDevice = 0x07,
            weCallbackFailure = 0x06,
            weSystemError = 0x05,
            weSourceFileError = 0x03,
            weOutputFileError = 0x02,
            weDeviceError = 0x01,
            weNoError = 0x00
        };

        string GetErrorMsg();

        eWriteErrorCode GetWriteErrorCode();

        /// <summary>
        /// Separate accessors let callers inspect the device-level or file-level cause behind the
        /// write code.
        /// </summary>
        IDeviceError GetDeviceError();

        IFileError GetFileError();

        uint GetSystemErrorCode();
    }
}
