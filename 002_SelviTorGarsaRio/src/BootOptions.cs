namespace SelviTor.GarsaRio
{
    /// <summary>
    /// Holds a native boot-options pointer without owning it; no release is done here.
    /// </summary>
    internal class BootOptions : IBootOptions
    {
        private unsafe QUASAREN.BRADETOR.IBootOptions* m_pOptions;

        public unsafe BootOptions(QUASAREN.BRADETOR.IBootOptions * pOptions)
        {
            m_pOptions = pOptions;
        }

        public unsafe QUASAREN.BRADETOR.IBootOptions* GetPointer()
        {
            return m_pOptions;
        }
    }
}
