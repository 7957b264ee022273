using System;
using System.Collections.Generic;
using System.IO;
using Client.Language;
using Client.Utils;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using UnityEngine;
using zalroVex;
using zalroVex.Data;
using zalroVex.UI.Pad;

/// <summary>
/// Writes one recorded swing to an Excel 97 (.xls) workbook: who, when and which club, then one row
/// per frame with its time and every joint angle of AnatomyDataCounterStore.DataType in degrees.
/// </summary>
public class ExportDataManager
{
    public enum ResultCode
    {
        Success,
        Failed,
        IOSharingViolation,
    }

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
        if (string.IsNullOrEmpty(path) || config == null) return ResultCode.Failed;
        DataManager dataManager = Singleton<DataManager>.Instance;
        SwingClubData data = config.currentSwingType == OpenDataType.Blank ? dataManager.ReadBlankData(config) : dataManager.ReadSwingClubData(config);
        if (data == null || data.hitData == null) return ResultCode.Failed;

        HSSFWorkbook workbook = new HSSFWorkbook();
        ISheet sheet = workbook.CreateSheet("SwingData");
        UserInfo user = config.userInfo ?? data.userInfo;
        ClubInfo club = user == null || user.bagInfo == null ? null : user.bagInfo.GetCurrentClub();
        SetRow(sheet, 0, "Name", UsersUIUtils.getUserName(user));
        SetRow(sheet, 1, "Date", config.time.ToString("yyyy-MM-dd HH:mm:ss"));
        SetRow(sheet, 2, "Club", club == null ? string.Empty : club.ClubName);

        bool chinese = LocalLanguage.instance != null && LocalLanguage.instance.CurrentLanguage == EnumLanguage.Chinese;
        Array types = Enum.GetValues(typeof(AnatomyDataCounterStore.DataType));
        IRow header = sheet.CreateRow(4);
        header.CreateCell(0).SetCellValue("Frame");
        header.CreateCell(1).SetCellValue("Time(s)");
        for (int c = 0; c < types.Length; c++)
        {
            AnatomyDataCounterStore.DataType type = (AnatomyDataCounterStore.DataType)types.GetValue(c);
            header.CreateCell(c + 2).SetCellValue(chinese ? AnatomyDataCommon.GetCounterName(type) : AnatomyDataCommon.GetCounterEnglishName(type));
        }

        float framesPerSecond = Base.It.ConfigData.BaseFrameCountPerSecond * Base.It.ConfigData.insertFrameCount;
        Dictionary<SkeletonType, int> skeletonMap = new Dictionary<SkeletonType, int>();
        foreach (SkeletonType t in Enum.GetValues(typeof(SkeletonType)))
        {
            skeletonMap[t] = (int)t;
        }
        for (int i = 0; i < data.hitData.Count && i + 5 < MaxRows; i++)
        {
            IRow row = sheet.CreateRow(i + 5);
            row.CreateCell(0).SetCellValue(i);
            row.CreateCell(1).SetCellValue(Math.Round(i / framesPerSecond, 4));
            for (int c = 0; c < types.Length; c++)
            {
                float value = AnatomyDataCommon.GetCounterData((AnatomyDataCounterStore.DataType)types.GetValue(c), skeletonMap, data.hitData[i].skeletonsData);
                row.CreateCell(c + 2).SetCellValue(Math.Round(value, 3));
            }
        }

        string dir = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(dir))
        {
            Directory.CreateDirectory(dir);
        }
        using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
        {
            workbook.Write(stream);
        }
        return ResultCode.Success;
    }

    private static void SetRow(ISheet sheet, int index, string label, string value)
    {
        IRow row = sheet.CreateRow(index);
        row.CreateCell(0).SetCellValue(label);
        row.CreateCell(1).SetCellValue(value);
    }
}
