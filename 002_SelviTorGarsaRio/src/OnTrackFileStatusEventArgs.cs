/*
 * Carries the status of one file written into a track.
 */
namespace SelviTor.GarsaRio
{
    public class OnTrackFileStatusEventArgs : ImageIDEventArgs
    {
        public ITrackFileStatus status;
    }
}
