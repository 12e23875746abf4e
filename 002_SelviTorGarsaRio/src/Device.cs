namespace SelviTor.GarsaRio
{
    /// <summary>
    /// Wraps a native device pointer and gives it its own event handler, so erase handlers are
    /// stored per device.
    /// </summary>
    internal class Device : IDevice
    {
        private unsafe QUASAREN.BRADETOR.IDevice* m_pDevice;
        private ManagedEventHandler m_ManagedHandler;

        public unsafe Device(QUASAREN.BRADETOR.IDevice* pDevice)
        {
            m_pDevice = pDevice;
            m_ManagedHandler = new ManagedEventHandler();
        }

        public unsafe QUASAREN.BRADETOR.IDevice* GetPointer()
        {
            return m_pDevice;
        }

        /// <summary>
        /// Setting the property replaces any earlier handler rather than adding to it; setting null
        /// turns the event off.
        /// </summary>
        public virtual OnEraseStatusEventHandler OnEraseStatusEvent
        {
            get
            {
                return m_ManagedHandler.m_OnEraseStatusEventHandler;
            }
            set
            {
                m_ManagedHandler.m_OnEraseStatusEventHandler = value;
            }
        }

        public virtual OnEraseErrorEventHandler OnEraseErrorEvent
        {
            get
            {
                return m_ManagedHandler.m_OnEraseErrorEventHandler;
            }
            set
            {
                m_ManagedHandler.m_OnEraseErrorEventHandler = value;
            }
        }
    }
}
