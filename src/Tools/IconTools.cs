/*
 * Gets small or large shell icons for file names and folders through SHGetFileInfo. Each icon is
 * copied into a managed Icon, and the native handle is then destroyed. Two static dictionaries,
 * one per size, cache icons by key. The static constructor seeds each dictionary with folder,
 * open-folder and disk icons under keys starting with "__". GetPixel1616Icon and GetPixel3232Icon
 * return cached icons and, on a miss, fetch one by file name through GetFileIcon.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows;

namespace Taltanix.Windows.Controls.Tools
{
    public class IconTools
    {
        /// <summary>
        /// Passed as dwFileAttributes: together with SHGFI_USEFILEATTRIBUTES, the shell uses these
        /// attributes instead of reading the path.
        /// </summary>
        public enum FileAttributeFlags : uint
        {
            FILE_ATTRIBUTE_READONLY = 0x00000001,
            FILE_ATTRIBUTE_HIDDEN = 0x00000002,
            FILE_ATTRIBUTE_SYSTEM = 0x00000004,
            FILE_ATTRIBUTE_DIRECTORY = 0x00000010,
            FILE_ATTRIBUTE_ARCHIVE = 0x00000020,
            FILE_ATTRIBUTE_DEVICE = 0x00000040,
            FILE_ATTRIBUTE_NORMAL = 0x00000080,
            FILE_ATTRIBUTE_TEMPORARY = 0x00000100,
            FILE_ATTRIBUTE_SPARSE_FILE = 0x00000200,
            FILE_ATTRIBUTE_REPARSE_POINT = 0x00000400,
            FILE_ATTRIBUTE_COMPRESSED = 0x00000800,
            FILE_ATTRIBUTE_OFFLINE = 0x00001000,
            FILE_ATTRIBUTE_NOT_CONTENT_INDEXED = 0x00002000,
            FILE_ATTRIBUTE_ENCRYPTED = 0x00004000
        }
        /// <summary>
        /// Its fixed-length inline strings of 260 and 80 characters make Marshal.SizeOf return the
        /// full native size, which is passed as cbFileInfo.
        /// </summary>
        public struct SHFILEINFO
        {
            public const int NAMESIZE = 80;
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = NAMESIZE)]
            public string szTypeName;
        };
        /// <summary>
        /// Values are combined into uFlags. SHGFI_LARGEICON is zero, so adding it changes nothing:
        /// the large icon is what the shell returns when SHGFI_SMALLICON is absent.
        /// </summary>
        public enum GetFileInfoFlags : uint
        {
            SHGFI_ICON = 0x000000100,     // get icon
            SHGFI_DISPLAYNAME = 0x000000200,     // get display name
            SHGFI_TYPENAME = 0x000000400,     // get type name
            SHGFI_ATTRIBUTES = 0x000000800,     // get attributes
            SHGFI_ICONLOCATION = 0x000001000,     // get icon location
            SHGFI_EXETYPE = 0x000002000,     // return exe type
            SHGFI_SYSICONINDEX = 0x000004000,     // get system icon index
            SHGFI_LINKOVERLAY = 0x000008000,     // put a link overlay on icon
            SHGFI_SELECTED = 0x000010000,     // show icon in selected state
            SHGFI_ATTR_SPECIFIED = 0x000020000,     // get only specified attributes
            SHGFI_LARGEICON = 0x000000000,     // get large icon
            SHGFI_SMALLICON = 0x000000001,     // get small icon
            SHGFI_OPENICON = 0x000000002,     // get open icon
            SHGFI_SHELLICONSIZE = 0x000000004,     // get shell size icon
            SHGFI_PIDL = 0x000000008,     // pszPath is a pidl
            SHGFI_USEFILEATTRIBUTES = 0x000000010,     // use passed dwFileAttribute
            SHGFI_ADDOVERLAYS = 0x000000020,     // apply the appropriate overlays
            SHGFI_OVERLAYINDEX = 0x000000040      // Get the index of the overlay
        }

        /// <summary>
        /// Fills psfi; callers here ignore the return value and read only hIcon.
        /// </summary>
        [DllImport("Shell32.dll")]
        public static extern IntPtr SHGetFileInfo(
            string pszPath,
            uint dwFileAttributes,
            ref SHFILEINFO psfi,
            uint cbFileInfo,
            uint uFlags
            );

        /// <summary>
        /// Releases the native icon handle that SHGetFileInfo creates when SHGFI_ICON is set.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// Pixel1616 selects SHGFI_SMALLICON; any other value falls to the large-icon branch.
        /// </summary>
        public enum IconSize
        {
            Pixel1616 = 0,
            Pixel3232 = 1
        }
        /// <summary>
        /// Keys are the names given to GetPixel1616Icon plus the "__" keys seeded by the static
        /// constructor.
        /// </summary>
        private static Dictionary<string, Icon> pixel1616Icons;

        public static Dictionary<string, Icon> Pixel1616Icons
        {
            get { return pixel1616Icons; }
            set { pixel1616Icons = value; }
        }
        private static Dictionary<string, Icon> pixel3232Icons;

        public static Dictionary<string, Icon> Pixel3232Icons
        {
            get { return pixel3232Icons; }
            set { pixel3232Icons = value; }
        }
        /// <summary>
        /// Runs before the class is first used and makes six shell calls. The "__" keys keep the
        /// seeded entries apart from ordinary file names, which rarely start that way.
        /// </summary>
        static IconTools()
        {
            Pixel1616Icons = new Dictionary<string, Icon>();
            Pixel3232Icons = new Dictionary<string, Icon>();
            Pixel1616Icons.Add("__OpenFolder", GetFolderIcon("c:\\windows", IconSize.Pixel1616, false, true));
            Pixel1616Icons.Add("__Folder", GetFolderIcon("c:\\windows", IconSize.Pixel1616, false, false));
            Pixel1616Icons.Add("__Disk", GetFolderIcon("c:\\", IconSize.Pixel1616, false, false));


            Pixel3232Icons.Add("__OpenFolder", GetFolderIcon("c:\\windows", IconSize.Pixel3232, false, true));
            Pixel3232Icons.Add("__Folder", GetFolderIcon("c:\\windows", IconSize.Pixel3232, false, false));
            Pixel3232Icons.Add("__Disk", GetFolderIcon("c:\\", IconSize.Pixel3232, false, false));
        }
        /// <summary>
        /// Builds flags by addition, which equals OR because every bit is distinct. For example, a
        /// small icon with an overlay gives 0x100 + 0x10 + 0x8000 + 0x1 = 0x8111. Because of
        /// SHGFI_USEFILEATTRIBUTES with the normal attribute, the name need not exist, and the icon
        /// follows its extension.
        /// </summary>
        public static System.Drawing.Icon GetFileIcon(string name, IconSize size, bool linkOverlay)
        {
            uint flags = (uint)(GetFileInfoFlags.SHGFI_ICON | GetFileInfoFlags.SHGFI_USEFILEATTRIBUTES);
            if (linkOverlay) flags += (uint)GetFileInfoFlags.SHGFI_LINKOVERLAY;

            /* Check the size specified for return. */
            if (IconSize.Pixel1616 == size)
            {
                flags += (uint)GetFileInfoFlags.SHGFI_SMALLICON; // include the small icon flag
            }
            else
            {
                flags = flags + (uint)GetFileInfoFlags.SHGFI_LARGEICON;  // include the large icon flag
            }

            SHFILEINFO shellinfo = new SHFILEINFO();
            SHGetFileInfo(name, (uint)FileAttributeFlags.FILE_ATTRIBUTE_NORMAL, ref shellinfo,
                (uint)System.Runtime.InteropServices.Marshal.SizeOf(shellinfo),
                flags);
            // Icon.FromHandle does not own the handle, so the clone keeps its own copy and the
            // handle can then be destroyed.
            Icon icon =(Icon)System.Drawing.Icon.FromHandle(shellinfo.hIcon).Clone();
            DestroyIcon(shellinfo.hIcon);
            return icon;
        }
        /// <summary>
        /// 获取文件夹图标
        /// </summary>
        public static Icon GetFolderIcon(string name, IconSize size, bool linkOverlay, bool isOpen)
        {
            uint flags = (uint)(GetFileInfoFlags.SHGFI_ICON | GetFileInfoFlags.SHGFI_USEFILEATTRIBUTES);
            if (linkOverlay) flags += (uint)GetFileInfoFlags.SHGFI_LINKOVERLAY;

            /* Check the size specified for return. */
            if (IconSize.Pixel1616 == size)
            {
                flags += (uint)GetFileInfoFlags.SHGFI_SMALLICON; // include the small icon flag
            }
            else
            {
                flags = flags + (uint)GetFileInfoFlags.SHGFI_LARGEICON;  // include the large icon flag
            }
            if (isOpen)
            {
                flags += (uint)GetFileInfoFlags.SHGFI_OPENICON;
            }
            SHFILEINFO shellinfo = new SHFILEINFO();
            SHGetFileInfo(name, (uint)FileAttributeFlags.FILE_ATTRIBUTE_DIRECTORY, ref shellinfo,
                (uint)System.Runtime.InteropServices.Marshal.SizeOf(shellinfo),
                flags);

            Icon icon = (Icon)System.Drawing.Icon.FromHandle(shellinfo.hIcon).Clone();
            DestroyIcon(shellinfo.hIcon);
            return icon;
        }
        /// <summary>
        /// On a miss, fetches the small icon for the key without an overlay and stores it. Every
        /// later call returns that same Icon instance, so callers share it.
        /// </summary>
        public static Icon GetPixel1616Icon(string key)
        {
            if (!Pixel1616Icons.ContainsKey(key))
            {
                Icon icon = GetFileIcon(key, IconSize.Pixel1616, false);
                Pixel1616Icons.Add(key, icon);
            }
            return Pixel1616Icons[key];
        }
        /// <summary>
        /// Large-icon counterpart of GetPixel1616Icon, with its own dictionary, so one name can be
        /// cached once at each size.
        /// </summary>
        public static Icon GetPixel3232Icon(string key)
        {
            if (!Pixel3232Icons.ContainsKey(key))
            {
                Icon icon = GetFileIcon(key, IconSize.Pixel3232, false);
                Pixel3232Icons.Add(key, icon);
            }
            return Pixel3232Icons[key];
        }
    }
}
