/*
 * Managed mirror of the Win32 OPENFILENAME structure, passed to the common file-dialog functions
 * through platform invoke. Sequential layout keeps the fields in native order, and the automatic
 * character set marshals strings at the platform's width. The trailing comments give each field's
 * native type. Field order must not change, and structSize must hold the marshaled size before a
 * call.
 */
using System;
using System.Runtime.InteropServices;
namespace BELVEDOR.UI
{
    [StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class OpenFileName
    {
        public int structSize = 0;	// DWORD
        public IntPtr dlgOwner = IntPtr.Zero;	//HWND
        public IntPtr instance = IntPtr.Zero;	// HANDLE
        public String filter = null;	// LPCTSTR
        public String customFilter = null;	// LPTSTR
        public int maxCustFilter = 0;	// DWORD
        public int filterIndex = 0;	// DWORD
        /// <summary>
        /// The file and maxFile fields together describe the buffer the dialog writes the chosen
        /// path into, and maxFile is its length in characters.
        /// </summary>
        public String file = null;	// LPTSTR
        public int maxFile = 0;	// DWORD
        public String fileTitle = null; 	// LPTSTR
        public int maxFileTitle = 0;	// DWORD
        public String initialDir = null;	// LPCTSTR
        public String title = null; 	// LPCTSTR
        public int flags = 0;	// DWORD
        public short fileOffset = 0;	// WORD
        public short fileExtension = 0;	// WORD
        public String defExt = null;	// LPCTSTR
        public IntPtr custData = IntPtr.Zero;	// LPARAM
        public IntPtr hook = IntPtr.Zero;	// LPOFNHOOKPROC
        public String templateName = null;	// LPCTSTR
        public IntPtr reservedPtr = IntPtr.Zero;	// LPVOID
        public int reservedInt = 0;	// DWORD
        public int flagsEx = 0;	// DWORD
    }
}
