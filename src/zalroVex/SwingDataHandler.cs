/*
 * Turns a loaded JSON swing record into SwingClubData with key-frame states and per-frame timing.
 * A record written under a different data version code is saved again in the current format. Key
 * points are then either recomputed and written back into the mapping or read from it, and are
 * turned into peak states. Finally every frame gets its index and time.
 */
using System.Collections.Generic;
using UnityEngine;
using Client.MiniJson.Extension;
using Client.Utils;
using System.IO;
using zalroVex.UI.Pad;
using System.IO.Compression;
using zalroVex.Data;




namespace zalroVex
{
    public class SwingDataHandler
    {

        public static SwingClubData HandleLoadData(string fname, object data, ref HitConfigData currentMapInfo)
        {

            // data must be a Dictionary<string, object>; the as-cast yields null for any other
            // type.
            var json = data as Dictionary<string, object>;


            int datacode = json.GetInteger("DataVersionCode");
            SwingClubData swingClubData = new SwingClubData(json, datacode);
            // On a version mismatch, the plain file named by the mapping is deleted and the
            // record, serialized with the current version code, is written to the encrypted file
            // name; the fname argument is replaced here.
            if (datacode != ClientConfig.DataVersionCode)
            {
                fname = currentMapInfo.GetSwingDataFileName();
                if (File.Exists(fname))
                {
                    File.Delete(fname);
                }
                fname = currentMapInfo.GetEncryptSwingDataFileName();
                MonoSingleton<FileManager>.Instance.AsyncWriteEncryptZipJsonObject(fname, swingClubData.Serialize(ClientConfig.DataVersionCode), null);
            }

            Debug.LogErrorFormat("3#################HandleLoadData grasp_ClubeStyle:{0}\thitter_Handedness:{1}\tpitcher_Handedness:{2}",
                swingClubData.userInfo.userBaseInfo.grasp_ClubeStyle, swingClubData.userInfo.userBaseInfo.hitter_Handedness, swingClubData.userInfo.userBaseInfo.pitcher_Handedness);

            bool isInsertFrame = false;
            OpenDataType openDataType = ((OpenDataType)currentMapInfo.currentSwingType);
            CalcMode calcMode = openDataType == OpenDataType.Swing ? CalcMode.LocalSwing : CalcMode.ProtoSwing;
            bool isCalcNewStatePoint = false;
            // Key points are recomputed when the mapping carries no version or carries exactly the
            // version string listed here.
            if (string.IsNullOrEmpty(currentMapInfo.version) || currentMapInfo.version == "3.0.1022") //不存在版本信息 则直接使用重新分析的方式
            {
                isCalcNewStatePoint = true;
            }
            Dictionary<HitState, int> peakData = new Dictionary<HitState, int>();
            // They are also recomputed when no state points are stored or the config forces it.
            // New points overwrite stored ones through UpdateStatePoint, and the version is
            // stamped only when the version check caused the recompute, before the mapping is
            // saved.
            if (currentMapInfo.statePoints.points.Count == 0 || Base.It.ConfigData.IsResetCalcStatePoint || isCalcNewStatePoint)
            {
                Dictionary<StatePointEnum, int> keyPointData = StatePointCalcUtils.CalcKeyStatePoint(openDataType, swingClubData, calcMode);
                //把新分析的关键帧数据 更新到文件记录中
                foreach (var item in keyPointData)
                {
                    StatePointObject point = new StatePointObject(item.Key, item.Value);
                    currentMapInfo.statePoints.UpdateStatePoint(point);
                }
                if (isCalcNewStatePoint)
                {
                    currentMapInfo.version = ClientConfig.DataVersion;
                }
                Singleton<DataManager>.Instance.WriteSwingMapping(currentMapInfo);
                peakData = StatePointCalcUtils.GetHitState(openDataType, keyPointData, isInsertFrame);
                //调试记录最新算法分析结果
                if (Base.It.ConfigData.enableExportKeyPointDebugData)
                {
                    //关键点调试
                    DebugStatePoint debugStatePoint = MonoSingleton<DebugStatePoint>.Instance;
                    StatePointCalcUtils.DebugCalcData(swingClubData);
                }

            }
            else
            {
                Dictionary<StatePointEnum, int> keyPointData = StatePointCalcUtils.GetKeyStatePoint(currentMapInfo);
                peakData = StatePointCalcUtils.GetHitState(openDataType, keyPointData, isInsertFrame);

            }

            // With frame insertion on, frames are densified to BaseFrameCountPerSecond *
            // insertFrameCount per second before indexing.
            if (isInsertFrame)
            {
                //将所有的数据Lerp插帧
                swingClubData = SwingCalculate.Interpolation(swingClubData, Base.It.ConfigData.BaseFrameCountPerSecond * Base.It.ConfigData.insertFrameCount);
            }

            //从时间线上获取数据
            for (int i = 0; i < swingClubData.hitData.Count; i++)
            {
                swingClubData.hitData[i].totalIndex = i;
                // Time is the frame index divided by frames per second: if that product were 480,
                // frame 240 would get 0.5 seconds. It is set after any insertion, so the indices
                // match the final list.
                swingClubData.hitData[i].time = (float)(i / (float)(Base.It.ConfigData.BaseFrameCountPerSecond * Base.It.ConfigData.insertFrameCount));
            }

            swingClubData.peakData = peakData;

            return swingClubData;
        }

    }
}
