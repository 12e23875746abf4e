// Stand-in for the native engine (see Native.cs): one track on the disc, as ReadTrackInfo fills it.
namespace QUASAREN.BRADETOR
{
    internal unsafe struct ITrackInfo
    {
        public int m_nTrackNumber;
        public int m_nSessionNumber;
        public uint m_nAddress;
        public uint m_nSize;

        public static ITrackInfo* CreateInstance()
        {
            return Native.Alloc<ITrackInfo>();
        }

        public int GetTrackNumber() { return m_nTrackNumber; }
        public int GetSessionNumber() { return m_nSessionNumber; }
        public uint GetAddress() { return m_nAddress; }
        public uint GetSize() { return m_nSize; }

        public void Release()
        {
            fixed (ITrackInfo* p = &this)
            {
                Native.Free(p);
            }
        }
    }
}
