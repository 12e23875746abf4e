/*
 * Wraps a native drive and exposes identity strings, feature and speed queries, tray, lock and
 * mount control, disc and track reads, erase and space queries. The constructor creates a
 * ManagedEventHandler and registers it with the device, and EraseDisc registers it again just
 * before erasing, so erase status and error callbacks reach the two delegate properties. Image
 * wrappers cast IDevice to this class and pass GetPointer's result to their native calls.
 */
using System;
using System.Runtime.InteropServices;

namespace SelviTor.GarsaRio
{
    internal class Device : IDevice
    {
        /// <summary>
        /// Set once by the constructor; every member dereferences it.
        /// </summary>
        private unsafe QUASAREN.BRADETOR.IDevice* m_pDevice;
        /// <summary>
        /// Holds the two erase delegates behind the properties below.
        /// </summary>
        private ManagedEventHandler m_ManagedHandler;

        public unsafe Device(QUASAREN.BRADETOR.IDevice* pDevice)
        {
            m_pDevice = pDevice;
            m_ManagedHandler = new ManagedEventHandler();
            // The first registration; delegates set later take effect without it being repeated.
            m_pDevice->SetEventHandler(m_ManagedHandler.GetNativeEventHandler());
        }

        public unsafe QUASAREN.BRADETOR.IDevice* GetPointer()
        {
            return m_pDevice;
        }

        /// <summary>
        /// Assigning replaces any earlier delegate; null makes the handler skip the event.
        /// Delegates receive the handler, not this Device, as sender.
        /// </summary>
        public virtual OnEraseStatusEventHandler OnEraseStatusEvent
        {
            get
            {
                return m_ManagedHandler.m_OnEraseStatusEventHandler;
            }
            set
            {
                m_ManagedHandler.m_OnEraseStatusEventHandler = value;
            }
        }

        public virtual OnEraseErrorEventHandler OnEraseErrorEvent
        {
            get
            {
                return m_ManagedHandler.m_OnEraseErrorEventHandler;
            }
            set
            {
                m_ManagedHandler.m_OnEraseErrorEventHandler = value;
            }
        }

        public virtual unsafe string GetDriveLetter()
        {
            // Each identity string is read with PtrToStringUni; a null native pointer gives null.
            return Marshal.PtrToStringUni(new IntPtr(m_pDevice->GetDriveLetter()));
        }

        public virtual unsafe string GetModel()
        {
            return Marshal.PtrToStringUni(new IntPtr(m_pDevice->GetModel()));
        }

        public virtual unsafe string GetVendor()
        {
            return Marshal.PtrToStringUni(new IntPtr(m_pDevice->GetVendor()));
        }

        public virtual unsafe string GetFirmwareVersion()
        {
            return Marshal.PtrToStringUni(new IntPtr(m_pDevice->GetFirmwareVersion()));
        }

        public virtual unsafe string GetDeviceString()
        {
            return Marshal.PtrToStringUni(new IntPtr(m_pDevice->GetDeviceString()));
        }

        public virtual unsafe int GetDeviceIndex()
        {
            return m_pDevice->GetDeviceIndex();
        }

        public virtual unsafe IDeviceError GetDeviceError()
        {
            // Builds a new DeviceError wrapper on each call.
            return new DeviceError(m_pDevice->GetDeviceError());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsFeatureSupported(IDevice.eFeatures value)
        {
            // The feature is sent as its enum number.
            return m_pDevice->IsFeatureSupported((int)value) != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsWriter()
        {
            return m_pDevice->IsWriter() != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsCDWriter()
        {
            return m_pDevice->IsCDWriter() != 0;
        }

        public virtual unsafe uint GetCacheSize()
        {
            return m_pDevice->GetCacheSize();
        }

        public virtual unsafe uint GetCurrentReadSpeed()
        {
            return m_pDevice->GetCurrentReadSpeed();
        }

        public virtual unsafe uint GetMaxReadSpeed()
        {
            return m_pDevice->GetMaxReadSpeed();
        }

        public virtual unsafe uint GetMaxWriteSpeed()
        {
            return m_pDevice->GetMaxWriteSpeed();
        }

        public virtual unsafe int GetWriteSpeedCount()
        {
            return m_pDevice->GetWriteSpeedCount();
        }

        public virtual unsafe uint GetWriteSpeedValue(int index)
        {
            // The index is passed unchecked; GetWriteSpeedCount gives the count the native device
            // reports.
            return m_pDevice->GetWriteSpeedValue(index);
        }

        public virtual unsafe double CalculateDisplaySpeed(uint speedKBS)
        {
            // The conversion is done natively; this wrapper only passes the KB/s value through.
            return m_pDevice->CalculateDisplaySpeed(speedKBS);
        }

        public virtual unsafe IDevice.eMechType GetMechanismType()
        {
            // Cast by value; an unnamed native number comes back as an unnamed eMechType value.
            return (IDevice.eMechType)m_pDevice->GetMechanismType();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool Eject([MarshalAs(UnmanagedType.U1)] bool immediate)
        {
            // The flag goes as 1 or 0; any nonzero native result means true.
            return m_pDevice->Eject(immediate ? 1 : 0) != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool Load([MarshalAs(UnmanagedType.U1)] bool immediate)
        {
            return m_pDevice->Load(immediate ? 1 : 0) != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool Lock()
        {
            return m_pDevice->Lock() != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool Unlock()
        {
            return m_pDevice->Unlock() != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool Mount()
        {
            return m_pDevice->Mount() != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool UnMount()
        {
            return m_pDevice->UnMount() != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool EraseDisc([MarshalAs(UnmanagedType.U1)] bool quickErase, uint writeSpeedKbs)
        {
            // Registers the same native handler again before erasing; erase events then reach the
            // erase delegates set on this wrapper at that moment.
            m_pDevice->SetEventHandler(m_ManagedHandler.GetNativeEventHandler());
            // The quick flag goes as 1 or 0 and the speed in KB/s unchanged.
            return m_pDevice->EraseDisc(quickErase ? 1 : 0, writeSpeedKbs) != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool Refresh([MarshalAs(UnmanagedType.U1)] bool refreshLogicalSpace)
        {
            return m_pDevice->Refresh(refreshLogicalSpace ? 1 : 0) != 0;
        }

        public virtual unsafe IDiscInfo GetDiscInfo()
        {
            // Builds a new DiscInfo wrapper on each call.
            return new DiscInfo(m_pDevice->GetDiscInfo());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool ReadSessionInfo(SessionInfo info)
        {
            // The caller supplies the SessionInfo object and the native call gets its pointer; a
            // null info throws NullReferenceException first.
            return m_pDevice->ReadSessionInfo(info.GetPointer()) != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool ReadToc(Toc toc)
        {
            return m_pDevice->ReadToc(toc.GetPointer()) != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool ReadTrackInfo(TrackInfo info, int track)
        {
            // The track number passes through unchanged, with the same null rule for info.
            return m_pDevice->ReadTrackInfo(info.GetPointer(), track) != 0;
        }

        public virtual unsafe uint GetFreeSpaceBlocks([MarshalAs(UnmanagedType.U1)] bool logical)
        {
            // The logical flag goes as 1 or 0; the count comes back as the native uint.
            return m_pDevice->GetFreeSpaceBlocks(logical ? 1 : 0);
        }

        public virtual unsafe uint GetCapacityBlocks([MarshalAs(UnmanagedType.U1)] bool logical)
        {
            return m_pDevice->GetCapacityBlocks(logical ? 1 : 0);
        }

        public virtual unsafe uint GetUsedSpaceBlocks([MarshalAs(UnmanagedType.U1)] bool logical)
        {
            return m_pDevice->GetUsedSpaceBlocks(logical ? 1 : 0);
        }

        public virtual unsafe uint GetLogicalVolumeTypes(int track)
        {
            return m_pDevice->GetLogicalVolumeTypes(track);
        }
    }
}
