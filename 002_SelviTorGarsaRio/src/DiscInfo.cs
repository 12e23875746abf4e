namespace SelviTor.GarsaRio
{
    /// <summary>
    /// Holds a native disc-info pointer without owning it; nothing here releases it.
    /// </summary>
    internal class DiscInfo : IDiscInfo
    {
        private unsafe QUASAREN.BRADETOR.IDiscInfo* m_pDiscInfo;

        public unsafe DiscInfo(QUASAREN.BRADETOR.IDiscInfo * pDiscInfo)
        {
            m_pDiscInfo = pDiscInfo;
        }

        public unsafe QUASAREN.BRADETOR.IDiscInfo* GetPointer()
        {
            return m_pDiscInfo;
        }
    }
}
