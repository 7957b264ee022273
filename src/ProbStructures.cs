using UnityEngine;

[System.Serializable]
public class BoneDimension
{
	public double Head = 20; //头骨长度
	public double Neck = 7;//颈骨厚度 指header之前无意义的节点杆长
	public double Body = 60;//脊柱长度
	public double ShoulderWidth = 41;//双肩宽度
	public double UpperArm = 25.75;//上手臂长度
	public double Forearm = 28.5;//前手臂长度
	public double Palm = 20;//手部长度
	public double HipWidth = 26; //髋骨宽度
	public double UpperLeg = 51;//大腿长度
    public double LowerLeg = 46;//小腿长度
    public double HeelHeight = 5;//脚跟高度
	public double FootLength = 14;   //脚长
    /// <summary>
    /// Only the left-side and central types are mapped; every other type returns 0. Hips and Pelvis
    /// both return HipWidth, and LeftShoulder returns the full shoulder width.
    /// </summary>
    public double getValue(SkeletonTypeUI type)
    {
        if (type == SkeletonTypeUI.Head) return Head;
        else if (type == SkeletonTypeUI.Neck) return Neck;
        else if (type == SkeletonTypeUI.Spine) return Body;
        else if (type == SkeletonTypeUI.LeftShoulder) return ShoulderWidth;
        else if (type == SkeletonTypeUI.Hips) return HipWidth; 
        else if (type == SkeletonTypeUI.Pelvis) return HipWidth;
        else if (type == SkeletonTypeUI.LeftForeArm) return Forearm;
        else if (type == SkeletonTypeUI.LeftArm) return UpperArm;
        else if (type == SkeletonTypeUI.LeftHand) return Palm;
        else if (type == SkeletonTypeUI.LeftUpLeg) return UpperLeg;
        else if (type == SkeletonTypeUI.LeftLeg) return LowerLeg;
        else if (type == SkeletonTypeUI.HeelHeight) return HeelHeight;
        else if (type == SkeletonTypeUI.LeftFoot) return FootLength;
        return 0;
    }
}

/// <summary>
/// bodyDimension and probParameters start null when the object is created with new.
/// </summary>
[System.Serializable]
public class ProbParameters
{
	public int avatarIndex = 0;
	public int commandID = 1;
	public BoneDimension bodyDimension;
	public SwingParameters probParameters;
}
/// <summary>
/// Carries a command id, an avatar index and a payload whose type is chosen by the caller.
/// </summary>
public class CommandData<T>
{
    public CommandType commandID;
    public int avatarIndex;
    public T body;
}
[System.Serializable]
public class SwingParameters
{
	public int sensorId = 18;            //which sensor (joint)
	public int parentId = 14 ;            //the parentId of the sensor
	public double length = 0.2;                //bone length between the sensor and its parent
	public double offsetX = 0.05;                 //the offset beween the pelvis and the spine bone
	public double offsetY = 0;
	public double offsetZ = 0;
	public bool isEnableGrasp = true;        
    public bool ForcedGrasped = true;        
	public double handGraspDistance = 0.1;      //the distance spacing between two hands
	public double kHandGrasp = 0.3;             //threshold coefficient of speed of the hand when grasping
	public double permittedHandOff = 0.15;      //threshold of the hand offset distance from the origin grasped place
	public double graspJudgeDistance = 0.15;    //threshold of distance from the hand to the origin grasped place
}
public class PeopleDirection
{
    public double x = 0.3;
    public double y = 0.15;
    public double z = 0.15;
}
