/*
 * Drives a rigged hand from stored poses. Start loads the init, grip and test poses for this
 * hand's side from JSON text files and applies the init pose. SetJointEuler then copies each
 * stored joint's local Euler angles onto the Transform in jointList with the same name. Because
 * the poses load in Start, calling SetJointEuler earlier finds them unset.
 */
using zalroVex.Data;
using UnityEngine;
using Client.MiniJson.Extension;
using Client.Utils;
using System.Collections.Generic;

public class PlayerHand : MonoBehaviour
{
    public HandEnum handType;
    public HandMode handMode;

    public PlayerHandData initData;
    public PlayerHandData gripData;
    public PlayerHandData testData;

    public List<Transform> jointList = new List<Transform>();
    public void Start()
    {
        initData = LoadHandDataFile(handType == HandEnum.RightHand ? CommonVariable.RightHandInit : CommonVariable.LeftHandInit);
        gripData = LoadHandDataFile(handType == HandEnum.RightHand ? CommonVariable.RightHandGrip : CommonVariable.LeftHandGrip);
        testData = LoadHandDataFile(handType == HandEnum.RightHand ? CommonVariable.RightHandTest : CommonVariable.LeftHandTest);
        SetJointEuler(HandMode.Init);
    }

    private PlayerHandData LoadHandDataFile(string loadFileName)
    {
        // Pose files live in HandConfigDataPath as "<name>.txt".
        string handFilepath = CommonVariable.HandConfigDataPath + "/" + loadFileName + ".txt";
        System.Collections.Generic.Dictionary<string, object> jsonDic = null;
        // A missing file does not stop loading; a null dictionary is passed on to JsonHelper and
        // PlayerHandData.
        if (System.IO.File.Exists(handFilepath))
        {
            jsonDic = FileHelper.ReadJsonFromFile(handFilepath) as System.Collections.Generic.Dictionary<string, object>;
        }
        // The data version is read from the same dictionary and passed along, so PlayerHandData
        // can read the file according to that version.
        int DataVersionCode = JsonHelper.GetInteger(jsonDic, "DataVersionCode");
        PlayerHandData data = new PlayerHandData(jsonDic, DataVersionCode);
        return data;
    }


    /// <summary>
    /// 主要通过调用此方法改变关节各个关节的旋转度数
    /// </summary>
    /// <param name="_handMode">手势模式</param>
    public void SetJointEuler(HandMode _handMode)
    {
        handMode = _handMode;
        PlayerHandData handData = null;
        if (handMode == HandMode.Init)
        {
            handData = initData;
        }
        else if (handMode == HandMode.Grip)
        {
            handData = gripData;
        }
        else if (handMode == HandMode.Test)
        {
            handData = testData;
        }
        // A mode other than the three above leaves handData null, and this loop then throws.
        foreach (HandJointData data in handData.jointDataList)
        {
            foreach (Transform jointTrans in jointList)
            {
                if (jointTrans.name.Equals(data.jointName))
                {
                    // The two hand root joints keep their current rotation; continue moves on to
                    // the next transform instead of stopping the search.
                    if (jointTrans.name.Equals("Robot_LeftHand"))
                    {
                        continue;
                    }
                    if (jointTrans.name.Equals("Robot_RightHand"))
                    {
                        continue;
                    }

                    jointTrans.localEulerAngles = data.localEuler;
                    // Only the first transform with a matching name is rotated; duplicates later
                    // in jointList are left alone.
                    break;
                }
            }

        }
    }
}
