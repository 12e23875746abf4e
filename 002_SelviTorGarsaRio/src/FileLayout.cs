namespace SelviTor.GarsaRio
{
    /// <summary>
    /// Holds a native file-layout pointer without owning it; nothing here releases it.
    /// </summary>
    internal class FileLayout : IFileLayout
    {
        private unsafe QUASAREN.BRADETOR.IFileLayout* m_pLayout;

        public unsafe FileLayout(QUASAREN.BRADETOR.IFileLayout* pLayout)
        {
            m_pLayout = pLayout;
        }

        public unsafe QUASAREN.BRADETOR.IFileLayout* GetPointer()
        {
            return m_pLayout;
        }
    }
}
