// Stand-in for the native engine (see Native.cs): the engine object, which owns the one drive.
using System;

namespace QUASAREN.BRADETOR
{
    internal unsafe struct IDVDEngine
    {
        private IntPtr m_hImpl;

        private class Impl : NativeObject
        {
            public IDevice* m_pDevice;
        }

        private Impl I
        {
            get { return NativeObject.Of<Impl>(m_hImpl); }
        }

        public static IDVDEngine* CreateInstance()
        {
            Impl impl = new Impl();
            impl.m_pDevice = IDevice.CreateInstance(new Disc());
            return NativeObject.Create<IDVDEngine>(impl);
        }

        public int GetDeviceCount()
        {
            return 1;
        }

        public IDevice* GetDevice(int index)
        {
            return index == 0 ? I.m_pDevice : null;
        }

        public IDataImage* CreateDataImage()
        {
            return IDataImage.CreateInstance();
        }

        public IDynamicDataImage* CreateDynamicDataImage()
        {
            return IDynamicDataImage.CreateInstance();
        }

        public IAudioCDImage* CreateAudioCDImage()
        {
            return IAudioCDImage.CreateInstance();
        }

        /// <summary>
        /// Releases the drive, deletes its disc's files, then the engine.
        /// </summary>
        public void Release()
        {
            Impl impl = I;
            impl.m_pDevice->Release();
            impl.Release();
        }
    }
}
