/*
 * Carries the device error reported for an erase.
 */
using System;

namespace SelviTor.GarsaRio
{
    public class OnEraseErrorEventArgs : EventArgs
    {
        public IDeviceError error;
    }
}
