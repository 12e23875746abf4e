// Stand-in for the native engine (see Native.cs): the sessions on the disc, as ReadSessionInfo
// fills them.
namespace QUASAREN.BRADETOR
{
    internal unsafe struct ISessionInfo
    {
        public int m_nFirstSession;
        public int m_nLastSession;

        public static ISessionInfo* CreateInstance()
        {
            return Native.Alloc<ISessionInfo>();
        }

        public int GetFirstSession() { return m_nFirstSession; }
        public int GetLastSession() { return m_nLastSession; }

        public void Release()
        {
            fixed (ISessionInfo* p = &this)
            {
                Native.Free(p);
            }
        }
    }
}
