using UnityEngine;
using UnityEngine.UI;
using zalroVex.Data;
using System;
using zalroVex.UI.Pad;
using Client.Utils;

namespace zalroVex.UI.Pad
{
/// <summary>
/// Serializable lets Unity store this plain class inside a component field, so its references can
/// be assigned in the Inspector.
/// </summary>
[System.Serializable]
public class BaseInfoUI
{
    public Text BaseInfoTitle = null;
    public InputField LastNameIpt = null;
    public InputField FirstNameIpt = null;
    public InputField EmailNameIpt = null;
    public Text LastnameTxt = null;
    public Text FirstNameTxt = null;
    public Text EmailNameTxt = null;
    public GameObject ModeTog;
    public GameObject UnitTog;
    public GameObject SunshineGa;
    public GameObject ModelTog;
    public Toggle MetricTog;
    public Toggle ImperialTog;
    public Toggle BaseballTog;
    public Toggle SoftballTog;
    public Toggle SunshineTog;
    public Toggle NormalColorTog;
    public Toggle FullBodyTog;
    public Toggle UpperBodyTog;
    public Toggle KinematicSequenceTog;
    public Toggle ZendevelTog;
    public Toggle ZendevelTogNo;

    /// <summary>
    /// Each ToggleGroup holds the choices for one Zendevel category, so one toggle per category
    /// stays on.
    /// </summary>
    public ToggleGroup BioPelvicPivotAxisTogg;
    public ToggleGroup BioTrailActionTogg;
    public ToggleGroup BioPosturalReleaseTogg;
    public ToggleGroup BioLeverDeliveryActionTogg;
    public ToggleGroup BioDownswingPlaneTogg;
    public ToggleGroup BioHipDifferentialTogg;
    public GameObject ZendevelDynamicsCertified;
}

[System.Serializable]
public class PersonalInfoUI
{
    public Toggle genderMaleTog;
    public Toggle genderFemalTog;

    public Toggle hitterHandRightTog;
    public Toggle hitterHandLeftTog;

    public Toggle pitcherHandRightTog;
    public Toggle pitcherHandLeftTog;

    public GameObject agelist;
    public GameObject weightList;
    public GameObject HeightList;
    public GameObject HDCPList;
}
[System.Serializable]
public class ZendevelUI
{
    public Toggle PelvicPivotAxisTog;
}
/// <summary>
/// Profile editor of the user page; its UI groups are the classes above.
/// </summary>
public class UserInfoEditorVB : MonoBehaviour { }
}
