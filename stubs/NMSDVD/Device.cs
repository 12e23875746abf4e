// Stand-in for the native engine (see Native.cs): the one drive, a DVD writer, and its disc.
using System;
using SelviTor.GarsaRio;

namespace QUASAREN.BRADETOR
{
    internal unsafe struct IDevice
    {
        private IntPtr m_hImpl;

        private class Impl : NativeObject
        {
            public Disc m_Disc;
            public NativeEventHandler* m_pEventHandler;
        }

        private Impl I
        {
            get { return NativeObject.Of<Impl>(m_hImpl); }
        }

        public static IDevice* CreateInstance(Disc disc)
        {
            Impl impl = new Impl();
            impl.m_Disc = disc;
            return NativeObject.Create<IDevice>(impl);
        }

        /// <summary>
        /// The disc that the images write to.
        /// </summary>
        public Disc GetDisc()
        {
            return I.m_Disc;
        }

        public void SetEventHandler(NativeEventHandler* pHandler)
        {
            I.m_pEventHandler = pHandler;
        }

        public void Release()
        {
            Impl impl = I;
            impl.m_Disc.Delete();
            impl.Release();
        }
    }
}
