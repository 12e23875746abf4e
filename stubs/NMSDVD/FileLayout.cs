// Stand-in for the native engine (see Native.cs): the file layout of a data image, a tree of
// items addressed by their image path ("\folder\file"; '/' is read as '\' too).
using System;
using System.Collections.Generic;
using System.IO;
using DiscUtils.Iso9660;
using DiscUtils.Streams;
using SelviTor.GarsaRio;

namespace QUASAREN.BRADETOR
{
    internal unsafe struct IDataItem
    {
        private IntPtr m_hImpl;

        internal class Impl : NativeObject
        {
            public IDataItem* m_pThis;
            public Impl m_Parent;
            public List<Impl> m_Children = new List<Impl>();
            public string m_sName;
            public string m_sSource;
            public string m_sPrevious;
            public bool m_bFolder;
            public int m_bHidden;
            public int m_bImported;
            public long m_nFileTime;
            public ulong m_nSize;
            public void* m_pData;
            /// <summary>
            /// Where the data of an imported item lies: the first block and the byte runs within
            /// the volume that it was read from; m_Open reads it.
            /// </summary>
            public uint m_nBaseBlock;
            public List<StreamExtent> m_Extents = new List<StreamExtent>();
            public Func<Stream> m_Open;

            public string Path
            {
                get { return m_Parent == null ? "\\" : (m_Parent.m_Parent == null ? "" : m_Parent.Path) + "\\" + m_sName; }
            }

            /// <summary>
            /// The name that CDBuilder gives the item in the ISO 9660 directory.
            /// </summary>
            public string IsoName
            {
                get
                {
                    CDBuilder builder = new CDBuilder();
                    return m_bFolder ? builder.AddDirectory(m_sName).ShortName : builder.AddFile(m_sName, new byte[0]).ShortName;
                }
            }

            /// <summary>
            /// The path that a reader of the ISO 9660 directories (without versions) finds.
            /// </summary>
            public string IsoPath
            {
                get { return m_Parent == null ? "" : m_Parent.IsoPath + "\\" + IsoName.Split(';')[0]; }
            }

            /// <summary>
            /// Takes the source's size and time (an item without source gets the current time);
            /// the item's data then comes from the source.
            /// </summary>
            public void SetSource(string source)
            {
                m_sSource = source;
                m_bImported = 0;
                m_Extents = new List<StreamExtent>();
                m_Open = null;
                bool exists = File.Exists(source) || Directory.Exists(source);
                m_nSize = exists && !m_bFolder ? (ulong)new FileInfo(source).Length : 0;
                m_nFileTime = (exists ? File.GetLastWriteTime(source) : DateTime.Now).ToFileTime();
            }

            public Stream Open()
            {
                return m_Open != null ? m_Open() : File.OpenRead(m_sSource);
            }
        }

        internal Impl I
        {
            get { return NativeObject.Of<Impl>(m_hImpl); }
        }

        public int IsFolder() { return Native.Bool(I.m_bFolder); }

        public IDataItem* GetParentFolder()
        {
            return I.m_Parent == null ? null : I.m_Parent.m_pThis;
        }

        public long GetFileTime() { return I.m_nFileTime; }
        public void SetFileTime(long time) { I.m_nFileTime = time; }
        public int GetIsHidden() { return I.m_bHidden; }
        public void SetIsHidden(int hidden) { I.m_bHidden = hidden; }
        public char* GetSourceFilePath() { return I.Str(I.m_sSource); }
        public char* GetImagePath() { return I.Str(I.Path); }
        public char* GetImageName() { return I.Str(I.m_sName); }

        /// <summary>
        /// The ISO 9660 name with its version, as the written image carries it.
        /// </summary>
        public char* GetISOName() { return I.Str(I.IsoName); }

        /// <summary>
        /// Joliet and UDF carry the image name as it is.
        /// </summary>
        public char* GetJolietName() { return I.Str(I.m_sName); }
        public char* GetUDFName() { return I.Str(I.m_sName); }
        public char* GetPreviousImagePath() { return I.Str(I.m_sPrevious); }
        public void SetInstanceData(void* pData) { I.m_pData = pData; }
        public void* GetInstanceData() { return I.m_pData; }
        public ulong GetFileSize() { return I.m_nSize; }
        public int IsImported() { return I.m_bImported; }
        public int GetExtentCount() { return I.m_Extents.Count; }

        public void GetExtent(int index, uint* pFirstBlock, ulong* pLength)
        {
            *pFirstBlock = I.m_nBaseBlock + (uint)(I.m_Extents[index].Start / Disc.DataBlockSize);
            *pLength = (ulong)I.m_Extents[index].Length;
        }

        public uint GetSubItemCount() { return (uint)I.m_Children.Count; }

        public IDataItem* GetSubItem(uint index)
        {
            return I.m_Children[(int)index].m_pThis;
        }
    }

    internal unsafe struct IFileLayout
    {
        private IntPtr m_hImpl;

        internal class Impl : NativeObject
        {
            /// <summary>
            /// The image whose handler gets the layout events; none for a layout that only reads an
            /// image file.
            /// </summary>
            public ImageCore m_Image;
            public IDataItem.Impl m_Root;
            public IDataItem.Impl m_Last;
            /// <summary>
            /// Every item made, removed ones too: wrappers may still hold them.
            /// </summary>
            public List<IDataItem.Impl> m_Items = new List<IDataItem.Impl>();

            public void Raise(delegate*<NativeEventHandler*, uint, IDataItem*, void> forward, IDataItem.Impl item)
            {
                if (m_Image != null)
                {
                    forward(m_Image.m_pHandler, m_Image.m_nImageID, item.m_pThis);
                }
            }

            public IDataItem.Impl NewItem(IDataItem.Impl parent, string name, bool folder, string source)
            {
                IDataItem.Impl item = new IDataItem.Impl();
                item.m_pThis = NativeObject.Create<IDataItem>(item);
                item.m_Parent = parent;
                item.m_sName = name;
                item.m_bFolder = folder;
                item.SetSource(source);
                m_Items.Add(item);
                if (parent != null)
                {
                    parent.m_Children.Add(item);
                    m_Last = item;
                    Raise(&Module1.ForwardItemAdded, item);
                }
                return item;
            }

            public static string[] Split(string path)
            {
                return path.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            }

            public static IDataItem.Impl Child(IDataItem.Impl folder, string name)
            {
                return folder.m_Children.Find(i => string.Equals(i.m_sName, name, StringComparison.OrdinalIgnoreCase));
            }

            public IDataItem.Impl Find(string path)
            {
                IDataItem.Impl item = m_Root;
                foreach (string name in Split(path))
                {
                    item = item == null ? null : Child(item, name);
                }
                return item;
            }

            /// <summary>
            /// Adds a file or folder at the path, making the folders above it. A folder that is
            /// there (the root too) takes the new folder's contents; a file that is there asks the handler
            /// whether the new source replaces its own; an item of the other kind there, or a
            /// file on the way, leaves nothing added (null).
            /// </summary>
            public IDataItem.Impl Add(string path, string source, bool folder)
            {
                string[] names = Split(path);
                IDataItem.Impl parent = m_Root;
                for (int i = 0; i < names.Length - 1 && parent != null; i++)
                {
                    parent = Child(parent, names[i]) ?? NewItem(parent, names[i], true, null);
                    parent = parent.m_bFolder ? parent : null;
                }
                if (parent == null || names.Length == 0)
                {
                    return names.Length == 0 && folder ? m_Root : null;
                }
                IDataItem.Impl item = Child(parent, names[names.Length - 1]);
                if (item == null)
                {
                    return NewItem(parent, names[names.Length - 1], folder, source);
                }
                if (item.m_bFolder != folder)
                {
                    return null;
                }
                if (!folder)
                {
                    int bReplace = 1;
                    if (m_Image != null)
                    {
                        fixed (char* pSource = source)
                        {
                            Module1.ForwardItemReplaceFile(m_Image.m_pHandler, m_Image.m_nImageID, item.m_pThis, pSource, &bReplace);
                        }
                    }
                    if (bReplace == 1)
                    {
                        item.SetSource(source);
                    }
                }
                return item;
            }

            public IDataItem.Impl AddFolder(string source, string path)
            {
                IDataItem.Impl folder = Add(path, source, true);
                if (folder != null)
                {
                    foreach (string sub in Directory.GetDirectories(source))
                    {
                        AddFolder(sub, folder.Path + "\\" + System.IO.Path.GetFileName(sub));
                    }
                    foreach (string file in Directory.GetFiles(source))
                    {
                        Add(folder.Path + "\\" + System.IO.Path.GetFileName(file), file, false);
                    }
                }
                return folder;
            }

            /// <summary>
            /// The item and all items below it, each folder before its contents.
            /// </summary>
            public List<IDataItem.Impl> Tree(IDataItem.Impl item)
            {
                List<IDataItem.Impl> items = new List<IDataItem.Impl> { item };
                foreach (IDataItem.Impl child in item.m_Children)
                {
                    items.AddRange(Tree(child));
                }
                return items;
            }

            public bool Rename(string path, string name, bool folder)
            {
                IDataItem.Impl item = Find(path);
                if (item == null || item.m_Parent == null || item.m_bFolder != folder || Child(item.m_Parent, name) != null)
                {
                    return false;
                }
                List<IDataItem.Impl> moved = Tree(item);
                foreach (IDataItem.Impl i in moved)
                {
                    i.m_sPrevious = i.Path;
                }
                item.m_sName = name;
                Raise(&Module1.ForwardItemRenamed, item);
                foreach (IDataItem.Impl i in moved)
                {
                    Raise(&Module1.ForwardItemImagePathChanged, i);
                }
                return true;
            }

            public void Reset()
            {
                m_Root.m_Children.Clear();
                m_Last = null;
                if (m_Image != null)
                {
                    Module1.ForwardLayoutReset(m_Image.m_pHandler, m_Image.m_nImageID);
                }
            }

            public override void Release()
            {
                foreach (IDataItem.Impl item in m_Items)
                {
                    item.Release();
                }
                base.Release();
            }
        }

        internal Impl I
        {
            get { return NativeObject.Of<Impl>(m_hImpl); }
        }

        public static IFileLayout* CreateInstance(ImageCore image)
        {
            Impl impl = new Impl();
            impl.m_Image = image;
            impl.m_Root = impl.NewItem(null, "", true, null);
            return NativeObject.Create<IFileLayout>(impl);
        }

        public IDataItem* GetRoot() { return I.m_Root.m_pThis; }

        private static IDataItem* Pointer(IDataItem.Impl item)
        {
            return item == null ? null : item.m_pThis;
        }

        public IDataItem* AddItem(char* sSourcePath, char* sImagePath)
        {
            return Pointer(I.Add(Native.String(sImagePath), Native.String(sSourcePath), false));
        }

        public IDataItem* AddFolder(char* sSourceFolder, char* sImagePath)
        {
            return Pointer(I.AddFolder(Native.String(sSourceFolder), Native.String(sImagePath)));
        }

        public int RenameFile(char* sImagePath, char* sNewName)
        {
            return Native.Bool(I.Rename(Native.String(sImagePath), Native.String(sNewName), false));
        }

        public int RenameFolder(char* sImagePath, char* sNewName)
        {
            return Native.Bool(I.Rename(Native.String(sImagePath), Native.String(sNewName), true));
        }

        /// <summary>
        /// A second entry for a file's data: the alias reads what the file reads.
        /// </summary>
        public IDataItem* InsertAliasFile(char* sExistingPath, char* sAliasPath)
        {
            IDataItem.Impl existing = I.Find(Native.String(sExistingPath));
            if (existing == null || existing.m_bFolder)
            {
                return null;
            }
            IDataItem.Impl alias = I.Add(Native.String(sAliasPath), existing.m_sSource, false);
            if (alias != null)
            {
                alias.m_nSize = existing.m_nSize;
                alias.m_nFileTime = existing.m_nFileTime;
                alias.m_bImported = existing.m_bImported;
                alias.m_nBaseBlock = existing.m_nBaseBlock;
                alias.m_Extents = existing.m_Extents;
                alias.m_Open = existing.m_Open;
            }
            return Pointer(alias);
        }

        public int RemoveItem(char* sImagePath)
        {
            IDataItem.Impl item = I.Find(Native.String(sImagePath));
            if (item == null || item.m_Parent == null)
            {
                return 0;
            }
            item.m_Parent.m_Children.Remove(item);
            I.Raise(&Module1.ForwardItemRemoved, item);
            return 1;
        }

        public IDataItem* GetItem(char* sImagePath)
        {
            return Pointer(I.Find(Native.String(sImagePath)));
        }

        public IDataItem* GetLastItemAdded() { return Pointer(I.m_Last); }

        public uint GetFileCount()
        {
            return (uint)I.Tree(I.m_Root).FindAll(i => !i.m_bFolder).Count;
        }

        /// <summary>
        /// The folders below the root.
        /// </summary>
        public uint GetFolderCount()
        {
            return (uint)I.Tree(I.m_Root).FindAll(i => i.m_bFolder).Count - 1;
        }

        /// <summary>
        /// The deepest folder's level: 0 for the root, 1 for a folder in it, and so on.
        /// </summary>
        public int GetFolderDepth()
        {
            int depth = 0;
            foreach (IDataItem.Impl item in I.Tree(I.m_Root))
            {
                depth = item.m_bFolder ? Math.Max(depth, Impl.Split(item.Path).Length) : depth;
            }
            return depth;
        }

        /// <summary>
        /// One enum event per item below a folder, or for the file itself.
        /// </summary>
        public int EnumerateItems(char* sImagePath)
        {
            IDataItem.Impl item = I.Find(Native.String(sImagePath));
            if (item == null)
            {
                return 0;
            }
            foreach (IDataItem.Impl i in I.Tree(item))
            {
                if (i != item || !item.m_bFolder)
                {
                    I.Raise(&Module1.ForwardItemEnum, i);
                }
            }
            return 1;
        }

        public void ResetLayout() { I.Reset(); }

        public void Release() { I.Release(); }
    }
}
