/*
 * Twelve body segment sizes held as public static fields that are not readonly, so any assignment
 * changes them for the whole program.
 */
using UnityEngine;
public class SkeletonLenghtConfig
{
    public static float HeadLength=15.1f;
    public static float NeckLength=10.7f;
    public static float BodyLength=54.1f;
    public static float ShoulderWidth=29.8f;
    public static float UpperAramLength=25.5f;
    public static float ForAarmLength=24.7f;
    public static float PlamLength=17.9f;
    public static float HipWidth=21.6f;
    public static float UpperlegLength=41.7f;
    public static float LowerLegLength=41.8f;
    public static float HellHeight=6.6f;
    public static float FootLength=25f;
}
