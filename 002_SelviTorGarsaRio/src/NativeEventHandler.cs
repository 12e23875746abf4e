namespace SelviTor.GarsaRio
{
    /// <summary>
    /// The native sink of a ManagedEventHandler, handed to the native objects that raise events.
    /// Module1's Forward* functions read the GCHandle of the ManagedEventHandler from the slot of
    /// their callback group: audio/video at byte offset 4, erase 8, write 12, verify 16, layout 20.
    /// </summary>
    internal struct NativeEventHandler
    {
        public int m_nReserved;
        public int m_hAudioVideoSink;
        public int m_hEraseStatusSink;
        public int m_hWriteStatusSink;
        public int m_hDataVerifySink;
        public int m_hFileLayoutSink;
    }
}
