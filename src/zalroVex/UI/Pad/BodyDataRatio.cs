/*
 * Holds one public static float per named body segment, shared without an instance and writable
 * from anywhere; the class has no other members.
 */
using UnityEngine;

namespace zalroVex.UI.Pad
{
public class BodyDataRatio {

    public static float head = 0.089f;
    public static float Neck = 0.063f;
    public static float Body = 0.318f;
    public static float Thigh = 0.245f;
    public static float shin = 0.246f;
    public static float HeelHeight = 0.039f;
    public static float Shoulder = 0.175f;
    public static float UpperArm = 0.15f;
    public static float Forearm = 0.145f;
    public static float Palm = 0.105f;
    public static float Pelvis = 0.127f;

}
}
