/*
 * Reports media being inserted into or removed from optical drives in two independent ways.
 * CDEventHandler runs a WMI watcher for modification events on logical disks of DriveType 5, the
 * compact-disc type, checked every second, and hands each event's drive letter to the insert or
 * remove callback given to its constructor. DeviceVolumeMonitor instead hooks an existing window
 * through the nested NativeWindow subclass and filters WM_DEVICECHANGE arrival and remove-complete
 * broadcasts down to media changes on volumes. It then raises its inserted or removed event with
 * the drive bit mask. The monitor hooks the window during construction and unhooks when Enabled is
 * set false or on Dispose.
 */
using System;
using System.Management;

namespace AlnoZa.MediaUtils
{
    public class CDEventHandler
    {
        /// <summary>
        /// Receives the drive letter alone, with no colon, taken from the first character of the
        /// disk's Name.
        /// </summary>
        public delegate void CDInsertRemoveEventHandler(string letter);
        /// <summary>
        /// aMask carries one bit per drive letter in the Windows volume broadcast form: bit 0 is
        /// A:, so 0x10 means E:.
        /// </summary>
        public delegate void DeviceVolumeAction(int aMask);
        /// <summary>
        /// These private events hold only the two constructor callbacks; outside code has no way to
        /// add or remove handlers.
        /// </summary>
        private event CDInsertRemoveEventHandler m_CDInsertEvent;
        private event CDInsertRemoveEventHandler m_CDRemoveEvent;
        private CDInsertRemoveEventHandler m_CDInsertEventHandler;
        private CDInsertRemoveEventHandler m_CDRemoveEventHandler;

        public CDEventHandler(CDInsertRemoveEventHandler cdInsertEventHandler, CDInsertRemoveEventHandler cdRemoveEventHandler)
        {
            ManagementEventWatcher watcher = null;
            try
            {
                // The connection is set up inside the try as well: where there is no WMI, setting
                // its options already throws.
                ManagementOperationObserver maga = new ManagementOperationObserver();

                ConnectionOptions ops = new ConnectionOptions();
                ops.EnablePrivileges = true;
                ManagementScope msc = new ManagementScope(@"root\CIMV2", ops);
                WqlEventQuery q = new WqlEventQuery();
                // A modification event fires when a property of an existing logical disk changes,
                // such as its volume name on insert or eject; WithinInterval sets the one-second
                // polling period.
                q.EventClassName = "__InstanceModificationEvent";
                q.WithinInterval = new TimeSpan(0, 0, 1);
                q.Condition = @"TargetInstance ISA 'Win32_LogicalDisk' and
            TargetInstance.DriveType = 5";
                watcher = new ManagementEventWatcher(msc, q);
                watcher.EventArrived += new EventArrivedEventHandler(CDREventArrived);
                m_CDInsertEventHandler = cdInsertEventHandler;
                m_CDRemoveEventHandler = cdRemoveEventHandler;
                m_CDInsertEvent += m_CDInsertEventHandler;
                m_CDRemoveEvent += m_CDRemoveEventHandler;
                // Start comes after both events are wired, so an event arriving at once finds its
                // callbacks in place.
                watcher.Start();
            }
            catch (Exception e)
            {
                // Any failure is only written to the console; the object is still created, but
                // neither callback will ever run.
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Raised by the watcher on a worker thread, not the UI thread, so callbacks that touch
        /// forms must marshal back themselves.
        /// </summary>
        public void CDREventArrived(object sender, EventArrivedEventArgs e)
        {
            PropertyData pd = e.NewEvent.Properties["TargetInstance"];
            if (pd != null)
            {
                ManagementBaseObject mbo = pd.Value as ManagementBaseObject;

                // A non-null VolumeName means a disc is present; an emptied drive is reported with
                // VolumeName null, which counts as removal.
                if (mbo.Properties["VolumeName"].Value != null)
                {
                    // Name looks like "E:", so the first character yields "E".
                    m_CDInsertEvent(mbo.Properties["Name"].Value.ToString().Substring(0, 1));
                }
                else
                {
                    m_CDRemoveEvent(mbo.Properties["Name"].Value.ToString().Substring(0, 1));
                }
            }
        }

        public class DeviceVolumeMonitorException : ApplicationException
        {
            public DeviceVolumeMonitorException(string aMessage)
                : base(aMessage)
            {
            }
        }

        /// <summary>
        /// Subclasses an existing window handle to see its messages; it holds no handle of its own
        /// until DeviceVolumeMonitor assigns one.
        /// </summary>
        internal class _DeviceVolumeMonitor : System.Windows.Forms.NativeWindow
        {
            private const int WM_DEVICECHANGE = 0x0219;
            public struct BroadcastHeader
            {
                public int Size;
                public DeviceType Type;
                private int Reserved;
            }

            /// <summary>
            /// Mirrors the volume broadcast structure: the header fields in the same order, then
            /// the drive mask and flags, so the field order must not change.
            /// </summary>
            public struct Volume
            {
                public int Size;
                public DeviceType Type;
                private int Reserved;
                public int Mask;
                public int Flags;
            }

            public enum DeviceType
            {
                OEM = 0x00000000,
                DeviceNode = 0x00000001,
                Volume = 0x00000002,
                Port = 0x00000003,
                Net = 0x00000004,
            }

            public enum DeviceEvent
            {
                Arrival = 0x8000,
                QueryRemove = 0x8001,
                QueryRemoveFailed = 0x8002,
                RemovePending = 0x8003,
                RemoveComplete = 0x8004,
                Specific = 0x8005,
                Custom = 0x8006,
            }

            /// <summary>
            /// Media marks a change of media in an existing drive rather than a drive appearing;
            /// only such broadcasts are passed on.
            /// </summary>
            public enum VolumeFlags
            {
                Media = 0x0001,
                Net = 0x0002,
            }

            private DeviceVolumeMonitor fMonitor;

            public _DeviceVolumeMonitor(DeviceVolumeMonitor aMonitor)
            {
                fMonitor = aMonitor;
            }

            protected override void WndProc(ref System.Windows.Forms.Message aMessage)
            {
                base.WndProc(ref aMessage);
                if (aMessage.Msg == WM_DEVICECHANGE)
                {
                    if (fMonitor.Enabled)
                    {
                        DeviceEvent lEvent = (DeviceEvent)(aMessage.WParam.ToInt32());
                        if ((lEvent == DeviceEvent.Arrival) || (lEvent == DeviceEvent.RemoveComplete))
                        {
                            // LParam is read as the small header first, because the layout beyond
                            // the header depends on the device type.
                            BroadcastHeader lHeader = (BroadcastHeader)System.Runtime.InteropServices.Marshal.PtrToStructure(aMessage.LParam, typeof(BroadcastHeader));
                            if (lHeader.Type == DeviceType.Volume)
                            {
                                Volume lData = (Volume)System.Runtime.InteropServices.Marshal.PtrToStructure(aMessage.LParam, typeof(Volume));
                                if ((lData.Flags & (int)VolumeFlags.Media) != 0)
                                {
                                    fMonitor.TriggerEvents(lEvent == DeviceEvent.Arrival, lData.Mask);
                                }
                            }
                        }
                    }
                }
            }
        }

        public class DeviceVolumeMonitor : IDisposable
        {
            private _DeviceVolumeMonitor fInternal;
            private IntPtr fHandle;
            private bool fDisposed;
            private bool fEnabled;

            private event DeviceVolumeAction fVolumeInserted;
            private event DeviceVolumeAction fVolumeRemoved;

            public event DeviceVolumeAction OnVolumeInserted
            {
                add
                {
                    fVolumeInserted += value;
                }
                remove
                {
                    fVolumeInserted -= value;
                }
            }

            public event DeviceVolumeAction OnVolumeRemoved
            {
                add
                {
                    fVolumeRemoved += value;
                }
                remove
                {
                    fVolumeRemoved -= value;
                }
            }

            /// <summary>
            /// Enabling assigns the window handle to the subclass and disabling releases it;
            /// setting the current value again does nothing.
            /// </summary>
            public bool Enabled
            {
                get
                {
                    return fEnabled;
                }
                set
                {
                    if (!fEnabled)
                    {
                        if (value)
                        {
                            if (fInternal.Handle == IntPtr.Zero)
                            {
                                fInternal.AssignHandle(fHandle);
                            }
                            fEnabled = true;
                        }
                    };
                    if (fEnabled && !value)
                    {
                        if (fInternal.Handle != IntPtr.Zero)
                        {
                            fInternal.ReleaseHandle();
                        }
                        fEnabled = false;
                    }
                }
            }

            /// <summary>
            /// Hooks whichever form is active at construction and throws
            /// DeviceVolumeMonitorException when none is.
            /// </summary>
            public DeviceVolumeMonitor()
            {
                if (System.Windows.Forms.Form.ActiveForm != null)
                {
                    fHandle = System.Windows.Forms.Form.ActiveForm.Handle;
                }
                else
                {
                    throw new DeviceVolumeMonitorException("There is no active form!");
                }
                Initialize();
            }

            public DeviceVolumeMonitor(IntPtr aHandle)
            {
                if (aHandle != IntPtr.Zero)
                {
                    fHandle = aHandle;
                }
                else
                {
                    throw new DeviceVolumeMonitorException("Invalid handle!");
                }
                Initialize();
            }

            private void Initialize()
            {
                fInternal = new _DeviceVolumeMonitor(this);
                fDisposed = false;
                fEnabled = false;

                // Goes through the property, not the field, so the window is hooked at
                // construction; fEnabled must be false first for the enable branch to run.
                Enabled = true;
            }

            /// <summary>
            /// Called from the subclass's WndProc, so handlers run on the hooked window's thread;
            /// with no subscribers it does nothing.
            /// </summary>
            internal void TriggerEvents(bool aInserted, int aMask)
            {
                if (aInserted)
                {
                    if (fVolumeInserted != null)
                        fVolumeInserted(aMask);
                }
                else
                {
                    if (fVolumeRemoved != null)
                        fVolumeRemoved(aMask);
                }
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Releases the window hook once, whether called from Dispose or the finalizer; later
            /// calls only set fDisposed again.
            /// </summary>
            protected virtual void Dispose(bool aDisposing)
            {
                if (!fDisposed)
                {
                    if (fInternal != null && fInternal.Handle != IntPtr.Zero)
                    {
                        fInternal.ReleaseHandle();
                        fInternal = null;
                    }
                }
                fDisposed = true;
            }

            ~DeviceVolumeMonitor()
            {
                Dispose(false);
            }
        }
    }
}
