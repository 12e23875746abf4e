/*
 * Carries the error that writing the image reported.
 */
namespace SelviTor.GarsaRio
{
    public class OnWriteErrorEventArgs : ImageIDEventArgs
    {
        public IWriteError error;
    }
}
