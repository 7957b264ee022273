/*
 * Export runs Write and turns whatever it throws into a ResultCode, then reports that code to the
 * callback, so a caller gets one result whether the write worked or not. Write loads the swing
 * through DataManager, choosing blank or club data from the config. It then streams an XML
 * spreadsheet straight to the file: three label/value rows, a header row placed at row 5, and one
 * numeric row per frame. The WriteCell overloads share one element shape, a Cell holding a Data
 * with an ss:Type, and differ only in how they turn the value into text.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Client.Language;
using Client.Utils;
using UnityEngine;
using zalroVex;
using zalroVex.Data;
using zalroVex.UI.Pad;

/// <summary>
/// Writes one recorded swing as an Excel workbook (Excel 2003 XML spreadsheet, which Excel opens
/// from an .xls file): who, when and which club, then one row per frame with its time and every
/// joint angle of AnatomyDataCounterStore.DataType in degrees.
/// </summary>
public class ExportDataManager
{
    /// <summary>
    /// Passed to the Export callback; IOSharingViolation lets the caller tell a locked file apart
    /// from other failures.
    /// </summary>
    public enum ResultCode
    {
        Success,
        Failed,
        IOSharingViolation,
    }

    private const string SpreadsheetNs = "urn:schemas-microsoft-com:office:spreadsheet";
    /// <summary>
    /// The row loop stops here: the header sits on row 5 and frame i on row i + 6, so with i + 5
    /// &lt; 65536 the last frame written is i = 65530 on row 65536, and later frames are dropped.
    /// </summary>
    private const int MaxRows = 65536;

    public void Export(string path, HitConfigData config, Action<ResultCode> callback)
    {
        ResultCode code;
        try
        {
            code = Write(path, config);
        }
        catch (IOException e)
        {
            // For IO errors raised from Win32 failures, the low 16 bits of HResult hold the Win32
            // error code.
            int win32 = e.HResult & 0xFFFF;
            // ERROR_SHARING_VIOLATION / ERROR_LOCK_VIOLATION: the file is open in another program.
            code = win32 == 32 || win32 == 33 ? ResultCode.IOSharingViolation : ResultCode.Failed;
            Debug.LogError("Export failed: " + e.Message);
        }
        catch (Exception e)
        {
            code = ResultCode.Failed;
            Debug.LogError("Export failed: " + e);
        }
        if (callback != null)
        {
            callback(code);
        }
    }

    private ResultCode Write(string path, HitConfigData config)
    {
        // A missing path or config fails before anything touches the disk.
        if (string.IsNullOrEmpty(path) || config == null) return ResultCode.Failed;
        DataManager dataManager = Singleton<DataManager>.Instance;
        SwingClubData data = config.currentSwingType == OpenDataType.Blank ? dataManager.ReadBlankData(config) : dataManager.ReadSwingClubData(config);
        if (data == null || data.hitData == null) return ResultCode.Failed;

        // The config's user wins over the user saved with the data; if both are null, the name
        // comes from getUserName(null) and the club cell stays empty.
        UserInfo user = config.userInfo ?? data.userInfo;
        ClubInfo club = user == null || user.bagInfo == null ? null : user.bagInfo.GetCurrentClub();
        // The header names are in Chinese only when that is the current language; otherwise they
        // are in English.
        bool chinese = LocalLanguage.instance != null && LocalLanguage.instance.CurrentLanguage == EnumLanguage.Chinese;
        Array types = Enum.GetValues(typeof(AnatomyDataCounterStore.DataType));
        // Frame rate after interpolation, e.g. 30 base frames per second times 4 gives 120, so
        // frame 6 is written as 6 / 120 = 0.05 s.
        float framesPerSecond = Base.It.ConfigData.BaseFrameCountPerSecond * Base.It.ConfigData.insertFrameCount;

        string dir = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(dir))
        {
            // Creates any missing parent folders and does nothing if they already exist.
            Directory.CreateDirectory(dir);
        }
        XmlWriterSettings settings = new XmlWriterSettings();
        // UTF-8 without a byte order mark.
        settings.Encoding = new UTF8Encoding(false);
        // FileMode.Create truncates an existing file; if another program holds it open, this
        // constructor throws the IOException that Export maps to IOSharingViolation.
        using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
        using (XmlWriter xml = XmlWriter.Create(stream, settings))
        {
            xml.WriteStartDocument();
            xml.WriteProcessingInstruction("mso-application", "progid=\"Excel.Sheet\"");
            xml.WriteStartElement("", "Workbook", SpreadsheetNs);
            // Binds the ss prefix to the spreadsheet namespace, so the attributes written with
            // SpreadsheetNs come out as ss:Name, ss:Index and ss:Type.
            xml.WriteAttributeString("xmlns", "ss", null, SpreadsheetNs);
            xml.WriteStartElement("", "Worksheet", SpreadsheetNs);
            xml.WriteAttributeString("ss", "Name", SpreadsheetNs, "SwingData");
            xml.WriteStartElement("", "Table", SpreadsheetNs);

            WriteRow(xml, "Name", UsersUIUtils.getUserName(user));
            WriteRow(xml, "Date", config.time.ToString("yyyy-MM-dd HH:mm:ss"));
            WriteRow(xml, "Club", club == null ? string.Empty : club.ClubName);
            xml.WriteStartElement("", "Row", SpreadsheetNs);
            // Jumping to row 5 leaves row 4 blank between the info rows and the table.
            xml.WriteAttributeString("ss", "Index", SpreadsheetNs, "5");
            WriteCell(xml, "Frame");
            WriteCell(xml, "Time(s)");
            foreach (AnatomyDataCounterStore.DataType type in types)
            {
                WriteCell(xml, chinese ? AnatomyDataCommon.GetCounterName(type) : AnatomyDataCommon.GetCounterEnglishName(type));
            }
            xml.WriteEndElement();

            for (int i = 0; i < data.hitData.Count && i + 5 < MaxRows; i++)
            {
                xml.WriteStartElement("", "Row", SpreadsheetNs);
                WriteCell(xml, i);
                // Time rounded to 4 decimals.
                WriteCell(xml, Math.Round(i / framesPerSecond, 4));
                foreach (AnatomyDataCounterStore.DataType type in types)
                {
                    // Each angle is computed from this frame's skeleton data and rounded to 3
                    // decimals.
                    WriteCell(xml, Math.Round(AnatomyDataCommon.GetCounterData(type, SkeletonMap.SkeletonIndex, data.hitData[i].skeletonsData), 3));
                }
                xml.WriteEndElement();
            }
            // Closes Table, Worksheet and Workbook, the reverse of their opening order.
            xml.WriteEndElement();
            xml.WriteEndElement();
            xml.WriteEndElement();
            xml.WriteEndDocument();
        }
        return ResultCode.Success;
    }

    private static void WriteRow(XmlWriter xml, string label, string value)
    {
        xml.WriteStartElement("", "Row", SpreadsheetNs);
        WriteCell(xml, label);
        WriteCell(xml, value);
        xml.WriteEndElement();
    }

    private static void WriteCell(XmlWriter xml, string text)
    {
        WriteCell(xml, "String", text ?? string.Empty);
    }

    private static void WriteCell(XmlWriter xml, double value)
    {
        // NaN and infinity have no Number form, so they become empty string cells.
        if (double.IsNaN(value) || double.IsInfinity(value))
        {
            WriteCell(xml, "String", string.Empty);
            return;
        }
        // The comparison turns -0 into 0 so it is not printed as "-0"; "R" with the invariant
        // culture gives round-trip digits with a dot decimal separator.
        WriteCell(xml, "Number", (value == 0 ? 0 : value).ToString("R", CultureInfo.InvariantCulture));
    }

    private static void WriteCell(XmlWriter xml, string type, string text)
    {
        xml.WriteStartElement("", "Cell", SpreadsheetNs);
        xml.WriteStartElement("", "Data", SpreadsheetNs);
        xml.WriteAttributeString("ss", "Type", SpreadsheetNs, type);
        // WriteString escapes markup characters in the text.
        xml.WriteString(text);
        xml.WriteEndElement();
        xml.WriteEndElement();
    }
}
