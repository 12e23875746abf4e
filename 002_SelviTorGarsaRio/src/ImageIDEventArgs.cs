using System;

namespace SelviTor.GarsaRio
{
    /// <summary>
    /// Carries the ID of the image that raised the event.
    /// </summary>
    public class ImageIDEventArgs : EventArgs
    {
        public uint imageID;
    }
}
