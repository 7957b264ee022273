/*
 * Maps family names to font files on disk for PDFsharp, which first asks ResolveTypeface for a
 * face name and later asks GetFont for that face's bytes. The face name is the file's full path,
 * so GetFont can read the file directly and cache the bytes under that path. FindFile builds a
 * file-name map of the font folders once, and GetFont reduces a collection to its first font
 * before caching it. One lock, on fontBytes, guards both caches because a single resolver serves
 * every document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Fonts;

namespace PritaTix.client
{
    /// <summary>
    /// Gives PDFsharp the faces the report names ("Arial", "等线"), or metric-compatible ones found
    /// among the installed fonts (Liberation Sans for Arial, a CJK face for DengXian). Other
    /// family names get the Arial face.
    /// </summary>
    public class PDFFontResolver : IFontResolver
    {
        private static readonly object installLock = new object();

        private static readonly string[] ArialRegular = { "arial.ttf", "LiberationSans-Regular.ttf" };
        private static readonly string[] ArialBold = { "arialbd.ttf", "LiberationSans-Bold.ttf" };
        private static readonly string[] DengXianRegular = { "Deng.ttf", "wqy-zenhei.ttc", "wqy-microhei.ttc", "DroidSansFallbackFull.ttf", "NotoSansCJK-Regular.ttc" };
        private static readonly string[] DengXianBold = { "Dengb.ttf" };

        private Dictionary<string, string> fontFiles;
        private readonly Dictionary<string, byte[]> fontBytes = new Dictionary<string, byte[]>();

        /// <summary>
        /// Sets the resolver once, before the first document; a resolver set earlier is kept.
        /// </summary>
        public static void Install()
        {
            lock (installLock)
            {
                if (GlobalFontSettings.FontResolver == null)
                {
                    GlobalFontSettings.FontResolver = new PDFFontResolver();
                }
            }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            // Matching ignores case and surrounding spaces; a null family counts as empty and so
            // gets the Arial files.
            string name = (familyName ?? string.Empty).Trim().ToLowerInvariant();
            bool cjk = name == "等线" || name == "dengxian";
            string regular = FindFile(cjk ? DengXianRegular : ArialRegular);
            // Bold falls back to the regular file when no bold file exists, and that face is not
            // bolded artificially because the second FontResolverInfo argument is always false.
            // Italic is always simulated when asked for, since no italic files are listed.
            string face = bold ? FindFile(cjk ? DengXianBold : ArialBold) ?? regular : regular;
            if (face == null)
            {
                return null;
            }
            return new FontResolverInfo(face, false, italic);
        }

        public byte[] GetFont(string faceName)
        {
            lock (fontBytes)
            {
                byte[] bytes;
                if (!fontBytes.TryGetValue(faceName, out bytes))
                {
                    bytes = File.ReadAllBytes(faceName);
                    // The first four bytes are read big-endian and compared with the collection
                    // tag; a file of 12 bytes or fewer is never treated as a collection.
                    if (bytes.Length > 12 && ReadInt32(bytes, 0) == 0x74746366)
                    {
                        bytes = FirstFaceOfCollection(bytes);
                    }
                    fontBytes[faceName] = bytes;
                }
                return bytes;
            }
        }

        private string FindFile(string[] names)
        {
            lock (fontBytes)
            {
                // The folder scan runs only on the first call, so fonts installed later are not
                // seen by this resolver.
                if (fontFiles == null)
                {
                    fontFiles = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    // Folder order sets priority: when two folders hold the same file name,
                    // compared without case, the path found first is kept.
                    string[] dirs = { Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "/usr/share/fonts",
                        "/usr/local/share/fonts", Path.Combine(home, ".fonts"), Path.Combine(home, ".local/share/fonts") };
                    foreach (string dir in dirs)
                    {
                        if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
                        {
                            continue;
                        }
                        foreach (string file in Directory.EnumerateFiles(dir, "*",
                            new EnumerationOptions { RecurseSubdirectories = true, IgnoreInaccessible = true }))
                        {
                            string fileName = Path.GetFileName(file);
                            if (!fontFiles.ContainsKey(fileName))
                            {
                                fontFiles.Add(fileName, file);
                            }
                        }
                    }
                }
                // Names are tried in array order, so arial.ttf is used over
                // LiberationSans-Regular.ttf when both exist.
                foreach (string name in names)
                {
                    string path;
                    if (fontFiles.TryGetValue(name, out path))
                    {
                        return path;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// PDFsharp reads single fonts only ("ttcf" collections fail): copies the first face of a
        /// collection into a stand-alone font (offset table, records with new offsets, tables
        /// 4-byte aligned).
        /// </summary>
        private static byte[] FirstFaceOfCollection(byte[] ttc)
        {
            // The collection header's fourth big-endian Int32 is the offset of the first face's
            // offset table, and numTables is the 16-bit value four bytes into that table.
            int start = ReadInt32(ttc, 12);
            int tableCount = (ttc[start + 4] << 8) | ttc[start + 5];
            int headerLength = 12 + 16 * tableCount;
            int length = headerLength;
            for (int i = 0; i < tableCount; i++)
            {
                // Each table record is 16 bytes, with the offset at +8 and the length at +12.
                // Lengths are rounded up to a multiple of 4; for example, two tables of 10 and 8
                // bytes give 44 + 12 + 8 = 64 bytes.
                length += (ReadInt32(ttc, start + 12 + 16 * i + 12) + 3) & ~3;
            }
            byte[] font = new byte[length];
            Buffer.BlockCopy(ttc, start, font, 0, headerLength);
            int position = headerLength;
            for (int i = 0; i < tableCount; i++)
            {
                int record = 12 + 16 * i;
                int offset = ReadInt32(ttc, start + record + 8);
                int tableLength = ReadInt32(ttc, start + record + 12);
                Buffer.BlockCopy(ttc, offset, font, position, tableLength);
                // Offsets in a collection count from the start of the collection file, so each
                // copied record is given the table's new position in the single font, written
                // big-endian.
                font[record + 8] = (byte)(position >> 24);
                font[record + 9] = (byte)(position >> 16);
                font[record + 10] = (byte)(position >> 8);
                font[record + 11] = (byte)position;
                position += (tableLength + 3) & ~3;
            }
            return font;
        }

        private static int ReadInt32(byte[] data, int offset)
        {
            return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
        }
    }
}
