/*
 * Declares managed mirrors of Win32 file-search and file-attribute structures for interop, with
 * the FILETIME pair and an info-level enum.
 */
using System.IO;
using System.Runtime.InteropServices;

namespace dorriVan
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct WIN32_FIND_DATA
    {
        public FileAttributes dwFileAttributes;
        public FILETIME ftCreationTime;
        public FILETIME ftLastAccessTime;
        public FILETIME ftLastWriteTime;
        /// <summary>
        /// The file size is split into high and low 32-bit halves; FileXHelper.GetFileSize joins
        /// them.
        /// </summary>
        public int nFileSizeHigh;
        public int nFileSizeLow;
        public int dwOID;
        /// <summary>
        /// ByValTStr embeds fixed character buffers of 260 and 14 chars inline, so field order and
        /// these sizes set the marshaled layout.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string cFileName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
        public string cAlternateFileName;
    }

    public struct WIN32_FILE_ATTRIBUTE_DATA
    {

        public FileAttributes dwFileAttributes;
        public FILETIME ftCreationTime;
        public FILETIME ftLastAccessTime;
        public FILETIME ftLastWriteTime;
        public uint nFileSizeHigh;
        public uint nFileSizeLow;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct FILETIME
    {
        public uint dwLowDateTime;
        public uint dwHighDateTime;
    }


    public enum GET_FILEEX_INFO_LEVELS
    {
        GetFileExInfoStandard = 0, GetFileExMaxInfoLevel = 1
    }
}
