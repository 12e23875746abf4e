/*
 * Error report for a single file: a message, a typed code, the file name and an unsigned system
 * error code.
 */
using Microsoft.Win32;

namespace SelviTor.GarsaRio
{
    public interface IFileError
    {
        public enum eFileErrorCode
        {
            feUnknownError = 0x0A,
            feInvalidAVFormat = 0x09,
            feDecodeError = 0x08,
            feEncodeError = 0x07,
            feCallbackError = 0x06,
            feSystemError = 0x05,
            feSeekError = 0x04,
            feLogicalError = 0x03,
            feReadError = 0x02,
            feImageError = 0x01,
            feNoError = 0x00
        };
        string GetErrorMsg();

        eFileErrorCode GetFileErrorCode();

        string GetFileName();

        uint GetSystemErrorCode();
    }
}
