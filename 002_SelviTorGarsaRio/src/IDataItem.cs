/*
 * A node in the image's file tree. A folder exposes its children through a uint count and an
 * index, and each node links back to its parent. Each item has a source path, an image path and
 * separate ISO, Joliet and UDF names.
 */
using System;
using System.Runtime.InteropServices;

namespace SelviTor.GarsaRio
{
	/// <summary>
	/// Summary description for IDataItem.
	/// </summary>
	public interface IDataItem
	{
		[return: MarshalAs(UnmanagedType.U1)] bool IsFolder();
		IDataItem GetParentFolder();

		ValueType GetFileTime();
		void SetFileTime(ValueType fileDateTime);

		void SetIsHidden([MarshalAs(UnmanagedType.U1)] bool  hidden);
		[return: MarshalAs(UnmanagedType.U1)] bool GetIsHidden();

		string GetSourceFilePath();
		string GetImagePath();
		string GetImageName();
		string GetISOName();
		string GetJolietName();
		string GetUDFName();

		string GetPreviousImagePath();

		/// <summary>
		/// The pointer is caller data that is attached to the item and can be read back later with
		/// GetInstanceData.
		/// </summary>
		void SetInstanceData(IntPtr pData);
		IntPtr GetInstanceData();

		ulong GetFileSize();

		[return: MarshalAs(UnmanagedType.U1)] bool IsImported();

		int GetExtentCount();
		Extent GetExtent(int index);

		uint GetSubItemCount();
		IDataItem GetSubItem(UInt32 index);
}
}
