// TEMPORARY placeholders, replaced by the real stand-in files.
using System;
namespace QUASAREN.BRADETOR
{
    internal unsafe struct IDiscInfo { IntPtr m_h; }
    internal unsafe struct ISessionInfo { IntPtr m_h; public static ISessionInfo* CreateInstance() { return null; } }
    internal unsafe struct ITrackInfo { IntPtr m_h; public static ITrackInfo* CreateInstance() { return null; } }
    internal unsafe struct IToc { IntPtr m_h; public static IToc* CreateInstance() { return null; } }
    internal unsafe struct IDataImage { IntPtr m_h; public static IDataImage* CreateInstance() { return null; } }
    internal unsafe struct IDynamicDataImage { IntPtr m_h; public static IDynamicDataImage* CreateInstance() { return null; } }
    internal unsafe struct IAudioCDImage { IntPtr m_h; public static IAudioCDImage* CreateInstance() { return null; } }
    internal unsafe struct IFileLayout { IntPtr m_h; }
    internal unsafe struct IDataItem { IntPtr m_h; }
    internal unsafe struct IVolumeInfo { IntPtr m_h; }
    internal unsafe struct IBootOptions { IntPtr m_h; }
    internal unsafe struct IImportError { IntPtr m_h; }
    internal unsafe struct IDVDLayoutError { IntPtr m_h; }
}
namespace SelviTor.GarsaRio { public class Extent {} public class Toc {} }
