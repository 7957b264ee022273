using System.Collections.Generic;
using System.Text;

namespace Com.Torvafen.Utils
{
    public static class ByteUtils
    {
        /// <summary>
        /// Parity byte of a serial frame: XOR of the first len bytes (start byte included).
        /// </summary>
        public static byte GetParity(byte[] data, int len)
        {
            byte parity = 0;
            for (int i = 0; i < len; i++)
            {
                parity ^= data[i];
            }
            return parity;
        }

        public static byte GetParity(List<byte> data, int start, int len)
        {
            byte parity = 0;
            for (int i = start; i < start + len; i++)
            {
                parity ^= data[i];
            }
            return parity;
        }

        /// <summary>
        /// "FD 01 0A ..." (upper case, one space between bytes), the form the recorded serial
        /// files hold and hexStringToBytes reads back once the spaces are removed.
        /// </summary>
        public static string bytesToHexString(byte[] data, int offset, int len)
        {
            if (data == null || len <= 0) return string.Empty;
            StringBuilder sb = new StringBuilder(len * 3);
            for (int i = offset; i < offset + len; i++)
            {
                if (i > offset) sb.Append(' ');
                sb.Append(data[i].ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Two hex digits per byte, no separators; null for an odd length or a non-hex digit.
        /// </summary>
        public static byte[] hexStringToBytes(string hex)
        {
            if (hex == null || hex.Length % 2 != 0) return null;
            byte[] result = new byte[hex.Length / 2];
            for (int i = 0; i < result.Length; i++)
            {
                int hi = HexValue(hex[2 * i]);
                int lo = HexValue(hex[2 * i + 1]);
                if (hi < 0 || lo < 0) return null;
                result[i] = (byte)((hi << 4) | lo);
            }
            return result;
        }

        private static int HexValue(char c)
        {
            if (c >= '0' && c <= '9') return c - '0';
            if (c >= 'a' && c <= 'f') return c - 'a' + 10;
            if (c >= 'A' && c <= 'F') return c - 'A' + 10;
            return -1;
        }
    }
}
