/*
 * Returns false without touching the disk when the archive is missing. Otherwise it creates the
 * target folder if needed and extracts with FastZip using no name filter; any exception is logged
 * with its message and also reported as false.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

/// <summary>
/// Unpacks a downloaded zip archive (firmware package) into a folder.
/// </summary>
public class ZipHelper
{
    public static bool UnZip(string zipFile, string targetDirectory)
    {
        if (!File.Exists(zipFile))
        {
            return false;
        }
        try
        {
            if (!Directory.Exists(targetDirectory))
            {
                Directory.CreateDirectory(targetDirectory);
            }
            new FastZip().ExtractZip(zipFile, targetDirectory, null);
            return true;
        }
        catch (Exception ex)
        {
            Debug.LogError("UnZip " + zipFile + " failed: " + ex.Message);
            return false;
        }
    }
}
