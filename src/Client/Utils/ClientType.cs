/*
 * Names two client variants, WinPC (0) and WinPad (1).
 */
namespace Client.Utils
{
    public enum ClientType
    {
        WinPC,
        WinPad,
    }
}
