/*
 * Tree of items inside an image, addressed by image path strings. Items can be added from source
 * paths, renamed, aliased, removed, looked up and enumerated, and the whole layout can be reset.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace SelviTor.GarsaRio
{
    public interface IFileLayout
    {
        IDataItem GetRoot();

        IDataItem AddItem(string sourcePath, string imagePath);

        IDataItem AddFolder(string sourceFolder, string imagePath);

        [return: MarshalAs(UnmanagedType.U1)]
        bool RenameFile(string fileImagePath, string newFileName);

        [return: MarshalAs(UnmanagedType.U1)]
        bool RenameFolder(string folderImagePath, string newFolderName);

        IDataItem InsertAliasFile(string exisitngFileImagePath, string aliasImagePath);

        [return: MarshalAs(UnmanagedType.U1)]
        bool RemoveItem(string imagePath);

        IDataItem GetItem(string imagePath);

        IDataItem GetLastItemAdded();

        uint GetFileCount();

        uint GetFolderCount();

        /// <summary>
        /// Depth is a signed Int32, while the file and folder counts are unsigned.
        /// </summary>
        Int32 GetFolderDepth();

        [return: MarshalAs(UnmanagedType.U1)]
        bool EnumerateItems(string imagePath);

        void ResetLayout();

    }
}
