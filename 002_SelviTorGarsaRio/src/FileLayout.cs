/*
 * Wraps a native file layout, the item tree of a data image, and adds, renames, aliases, removes,
 * looks up and enumerates items by image path. Every item result goes through DataItem.Wrap, so a
 * missing native item comes back as null. Strings are pinned only for each call. Counts and depth
 * are read from the native layout on each call.
 */
using System;
using System.Runtime.InteropServices;

namespace SelviTor.GarsaRio
{
    internal class FileLayout : IFileLayout
    {
        /// <summary>
        /// Set once by the constructor; every method dereferences it.
        /// </summary>
        private unsafe QUASAREN.BRADETOR.IFileLayout* m_pLayout;

        public unsafe FileLayout(QUASAREN.BRADETOR.IFileLayout* pLayout)
        {
            m_pLayout = pLayout;
        }

        public unsafe QUASAREN.BRADETOR.IFileLayout* GetPointer()
        {
            return m_pLayout;
        }

        public virtual unsafe IDataItem GetRoot()
        {
            // Null when the native layout returns no root.
            return DataItem.Wrap(m_pLayout->GetRoot());
        }

        /// <summary>
        /// The items returned below are null where the native layout found no item.
        /// </summary>
        public virtual unsafe IDataItem AddItem(string sourcePath, string imagePath)
        {
            // Both strings are pinned in one fixed statement for this call only; a null string
            // passes a null pointer.
            fixed (char* pSource = sourcePath, pImage = imagePath)
            {
                return DataItem.Wrap(m_pLayout->AddItem(pSource, pImage));
            }
        }

        public virtual unsafe IDataItem AddFolder(string sourceFolder, string imagePath)
        {
            fixed (char* pSource = sourceFolder, pImage = imagePath)
            {
                return DataItem.Wrap(m_pLayout->AddFolder(pSource, pImage));
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool RenameFile(string fileImagePath, string newFileName)
        {
            fixed (char* pImage = fileImagePath, pName = newFileName)
            {
                // Any nonzero native result means true.
                return m_pLayout->RenameFile(pImage, pName) != 0;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool RenameFolder(string folderImagePath, string newFolderName)
        {
            fixed (char* pImage = folderImagePath, pName = newFolderName)
            {
                return m_pLayout->RenameFolder(pImage, pName) != 0;
            }
        }

        public virtual unsafe IDataItem InsertAliasFile(string exisitngFileImagePath, string aliasImagePath)
        {
            fixed (char* pExisting = exisitngFileImagePath, pAlias = aliasImagePath)
            {
                // Pins the existing item's path and the alias path together; the new item comes
                // back through Wrap.
                return DataItem.Wrap(m_pLayout->InsertAliasFile(pExisting, pAlias));
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool RemoveItem(string imagePath)
        {
            fixed (char* pImage = imagePath)
            {
                // Any nonzero native result means true.
                return m_pLayout->RemoveItem(pImage) != 0;
            }
        }

        public virtual unsafe IDataItem GetItem(string imagePath)
        {
            fixed (char* pImage = imagePath)
            {
                return DataItem.Wrap(m_pLayout->GetItem(pImage));
            }
        }

        public virtual unsafe IDataItem GetLastItemAdded()
        {
            return DataItem.Wrap(m_pLayout->GetLastItemAdded());
        }

        public virtual unsafe uint GetFileCount()
        {
            return m_pLayout->GetFileCount();
        }

        public virtual unsafe uint GetFolderCount()
        {
            return m_pLayout->GetFolderCount();
        }

        public virtual unsafe Int32 GetFolderDepth()
        {
            // Returned as the native int, unchanged.
            return m_pLayout->GetFolderDepth();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool EnumerateItems(string imagePath)
        {
            fixed (char* pImage = imagePath)
            {
                // The start path is pinned for the call; any nonzero native result means true.
                return m_pLayout->EnumerateItems(pImage) != 0;
            }
        }

        public virtual unsafe void ResetLayout()
        {
            m_pLayout->ResetLayout();
        }
    }
}
