// Stand-in for the native engine (see Native.cs): the disc's table of contents, as ReadToc fills it.
namespace QUASAREN.BRADETOR
{
    internal unsafe struct IToc
    {
        public int m_nFirstTrack;
        public int m_nLastTrack;

        public static IToc* CreateInstance()
        {
            return Native.Alloc<IToc>();
        }

        public int GetFirstTrack() { return m_nFirstTrack; }
        public int GetLastTrack() { return m_nLastTrack; }

        public void Release()
        {
            fixed (IToc* p = &this)
            {
                Native.Free(p);
            }
        }
    }
}
