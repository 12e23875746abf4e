/*
 * Error report from importing an existing disc session, giving a message and a typed code.
 */
using Microsoft.Win32;

namespace SelviTor.GarsaRio
{
    public interface IImportError
    {
        public enum eImportErrorCode
        {
            impNoSessions = 0x0D,
            impTOCError = 0x0C,
            impInvalidUDFTag = 0x0B,
            impInvalidDevice = 0x0A,
            impInvalidParameters = 0x09,
            impNoError = 0x08,
            impInvalidFormatError = 0x07,
            impDeviceError = 0x06,
            impFileReadError = 0x05,
            impBufferError = 0x04,
            impFileOpenError = 0x03,
            impDirectoryReadError = 0x02,
            impNoPathTableError = 0x01,
            impReadingVolumeError = 0x00
        };

        string GetErrorMsg();

        eImportErrorCode GetImportErrorCode();
    }
}
