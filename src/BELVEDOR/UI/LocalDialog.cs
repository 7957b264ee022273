using System.Runtime.InteropServices;

namespace BELVEDOR.UI
{
    /// <summary>
    /// Win32 open-file dialog (Comdlg32, Windows only).
    /// </summary>
    public class LocalDialog
    {
        [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
        public static extern bool GetOpenFileName([In, Out] OpenFileName ofn);
    }
}
