/*
 * Carries the result of a finished verify: how many files were checked and how many matched.
 */
namespace SelviTor.GarsaRio
{
    public class DataImage_OnFileVerifyCompleteEventArgs : ImageIDEventArgs
    {
        public uint fileCount;
        public uint matchedFiles;
    }
}
