/*
 * Announces that a verify is starting and how many files it will check.
 */
namespace SelviTor.GarsaRio
{
    public class DataImage_OnFileVerifyStartEventArgs : ImageIDEventArgs
    {
        public uint fileCount;
    }
}
