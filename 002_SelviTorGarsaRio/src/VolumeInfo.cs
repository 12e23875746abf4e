namespace SelviTor.GarsaRio
{
    /// <summary>
    /// Provides access to volume information for an IDataImage instance.
    /// </summary>
    internal class VolumeInfo : IVolumeInfo
    {
        /// <summary>
        /// Native volume-info pointer; it may be null if the caller passed null, because no check
        /// is made.
        /// </summary>
        private unsafe QUASAREN.BRADETOR.IVolumeInfo* m_pInfo;

        /// <summary>
        /// Creates a new IVolumeInfo managed wrapper
        /// </summary>
        /// <param name="pInfo">A pointer to an existing IVolumeInfo</param>
        public unsafe VolumeInfo(QUASAREN.BRADETOR.IVolumeInfo * pInfo)
        {
            m_pInfo = pInfo;
        }

        public unsafe QUASAREN.BRADETOR.IVolumeInfo* GetPointer()
        {
            return m_pInfo;
        }
    }
}
