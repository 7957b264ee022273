/*
 * Resizes a character's skeleton to the body measurements in a BodyInfo, and can put it back to
 * unit scale. SetScale first sets bone scales to one, then turns each ratio of target length to
 * the configured base length into a local scale by dividing out the scales the code treats as that
 * bone's ancestors, since Unity multiplies localScale down the hierarchy. It then lifts the Hips
 * bone by the leg and heel length and moves the People's mass-centre object onto the Hips. Reset
 * zeroes the parent position and returns every bone to unit scale.
 */
using System;
using zalroVex.Data;
using UnityEngine;

/// <summary>
/// 角色比例变化
/// </summary>
public class SkelectonScale
{
    /// <summary>
    /// 设置人物的比例
    /// </summary>
    /// <param name="_people"></param>
    /// <param name="_bodyInfo"></param>
    public static void SetScale(People _people, BodyInfo _bodyInfo)
    {
        if (_people == null || _bodyInfo == null) return;
        //将所有的骨骼的scale变为1
        foreach (Transform tf in _people.SkeletonList)
        {
            // Bones named Iron or Wood keep whatever scale they had; every other bone in
            // SkeletonList is reset so the scales set below start from one rather than compounding
            // on a previous call.
            if (tf.name.Equals("Iron") || tf.name.Equals("Wood")) continue;
            tf.localScale = Vector3.one;
        }

        // Base lengths of the reference model; each of these and each BodyInfo value below must be
        // non-zero, because the chain of divisions turns a zero into an infinite or NaN scale
        // further down.
        float bHead = SkeletonLenghtConfig.HeadLength;
        float bNeck = SkeletonLenghtConfig.NeckLength;
        float bBody = SkeletonLenghtConfig.BodyLength;
        float bShoulderWidth = SkeletonLenghtConfig.ShoulderWidth;
        float bUpperArm = SkeletonLenghtConfig.UpperAramLength;
        float bForeArm = SkeletonLenghtConfig.ForAarmLength;
        float bPalm = SkeletonLenghtConfig.PlamLength;
        float bHipWidth = SkeletonLenghtConfig.HipWidth;
        float bUpperLeg = SkeletonLenghtConfig.UpperlegLength;
        float bLowerLeg = SkeletonLenghtConfig.LowerLegLength;
        float bHellHeight = SkeletonLenghtConfig.HellHeight;
        float bFootLength = SkeletonLenghtConfig.FootLength;

        float cHead = _bodyInfo.head;
        float cNeck = _bodyInfo.neck;
        float cBody = _bodyInfo.body;
        float cShoulderWidth = _bodyInfo.shoulderWidth;
        float cUpperArm = _bodyInfo.upperArm;
        float cForeArm = _bodyInfo.foreArm;
        float cPalm = _bodyInfo.palm;
        float cHipWidth = _bodyInfo.hipWidth;
        float cUpperLeg = _bodyInfo.upperLeg;
        float cLowerLeg = _bodyInfo.lowerLeg;
        float cHellHeight = _bodyInfo.heelHeight;
        float cFootLength = _bodyInfo.footLength;

        // Each scale is the wanted ratio divided by the local scales already applied above that
        // bone, so the product along the chain equals the ratio. Example: hip 30 over base 25
        // gives scaleHip 1.2; upper leg 48 over base 40 is also 1.2, so scaleUpperLeg is 1.2 / 1.2
        // = 1 and the thigh inherits exactly the 1.2 it needs.
        float scaleHip = cHipWidth / bHipWidth;
        float scaleUpperLeg = cUpperLeg / bUpperLeg / scaleHip;
        float scaleLowerLeg = cLowerLeg / bLowerLeg / scaleUpperLeg / scaleHip;
        // Heel height and foot length both divide out the whole leg chain, but they end up on
        // different axes of the foot further down.
        float scaleHell = cHellHeight / bHellHeight / scaleLowerLeg / scaleUpperLeg / scaleHip;
        float scaleFootLength = cFootLength / bFootLength / scaleLowerLeg / scaleUpperLeg / scaleHip;
        // The body ratio is placed wholly on one spine bone while scaleSpine1 and scaleSpine stay
        // at 1, so the shoulder, arm, neck and head chains divide by scaleSpine2 and scaleHip
        // only.
        float scaleSpine2 = cBody / bBody / scaleHip;
        float scaleSpine1 = 1;
        float scaleSpine = 1;
        float scaleShoulderWidth = cShoulderWidth / bShoulderWidth / scaleSpine2 / scaleHip;
        float scaleUpperArm = cUpperArm / bUpperArm / scaleShoulderWidth / scaleSpine2 / scaleHip;
        float scaleForeArm = cForeArm / bForeArm / scaleUpperArm / scaleShoulderWidth / scaleSpine2 / scaleHip;
        float scalePalm = cPalm / bPalm / scaleForeArm / scaleUpperArm / scaleShoulderWidth / scaleSpine2 / scaleHip;
        float scaleNeck = cNeck / bNeck / scaleSpine2 / scaleHip;
        float scaleHead = cHead / bHead / scaleNeck / scaleSpine2 / scaleHip;

        //设置髋部比例(对应的是人物模型的外包大小的功能)
        Transform bip01 = _people.GetSkeletonListByType(SkeletonType.Hips);
        if (bip01 != null)
        {
            bip01.localScale = Vector3.one * scaleHip;
        }
        Transform tfPelvis = _people.GetSkeletonListByType(SkeletonType.Hips);
        if (tfPelvis != null)
        {
            tfPelvis.localScale = Vector3.one * scaleHip;
        }
        //设置大腿骨骼比例
        Transform LeftThigh = _people.GetSkeletonListByType(SkeletonType.LeftUpLeg);
        if (LeftThigh != null)
        {
            LeftThigh.localScale = Vector3.one * scaleUpperLeg;
        } 
        Transform RightThigh = _people.GetSkeletonListByType(SkeletonType.RightUpLeg);
        if (RightThigh != null)
        {
            RightThigh.localScale = Vector3.one * scaleUpperLeg;
        }
        //设置小腿骨骼比例
        Transform LeftShin = _people.GetSkeletonListByType(SkeletonType.LeftLeg);
        if (LeftShin != null)
        {
            LeftShin.localScale = Vector3.one * scaleLowerLeg;
        }
        Transform RightShin = _people.GetSkeletonListByType(SkeletonType.RightLeg);
        if (RightShin != null)
        {
            RightShin.localScale = Vector3.one * scaleLowerLeg;
        }
        //设置脚骨骼比例
        Transform LeftFoot = _people.GetSkeletonListByType(SkeletonType.LeftFoot);
        if (LeftFoot != null)
        {
            // Foot length goes to the local x and z axes and heel height to y, so the foot can
            // lengthen and rise independently.
            LeftFoot.localScale = new Vector3(scaleFootLength, scaleHell, scaleFootLength);
        }
        Transform RightFoot = _people.GetSkeletonListByType(SkeletonType.RightFoot);
        if (RightFoot != null)
        {
            RightFoot.localScale = new Vector3(scaleFootLength, scaleHell, scaleFootLength);
        }
        //设置左右锁骨比例
        Transform LeftShoulder = _people.GetSkeletonListByType(SkeletonType.LeftShoulder);
        if (LeftShoulder != null)
        {
            LeftShoulder.localScale = Vector3.one * scaleShoulderWidth;
        }
        Transform RightShoulder = _people.GetSkeletonListByType(SkeletonType.RightShoulder);
        if (RightShoulder != null)
        {
            RightShoulder.localScale = Vector3.one * scaleShoulderWidth;
        }
        //设置上臂骨骼比例
        Transform LeftArm = _people.GetSkeletonListByType(SkeletonType.LeftArm);
        if (LeftArm != null)
        {
            LeftArm.localScale = Vector3.one * scaleUpperArm;
        }
        Transform RightArm = _people.GetSkeletonListByType(SkeletonType.RightArm);
        if (RightArm != null)
        {
            RightArm.localScale = Vector3.one * scaleUpperArm;
        }
        //设置小臂骨骼比例
        Transform LeftWrist = _people.GetSkeletonListByType(SkeletonType.LeftForeArm);
        if (LeftWrist != null)
        {
            LeftWrist.localScale = Vector3.one * scaleForeArm;
        }
        Transform RightWrist = _people.GetSkeletonListByType(SkeletonType.RightForeArm);
        if (RightWrist != null)
        {
            RightWrist.localScale = Vector3.one * scaleForeArm;
        }
        //设置手掌骨骼比例
        Transform LeftHand = _people.GetSkeletonListByType(SkeletonType.LeftHand);
        if (LeftHand != null)
        {
            LeftHand.localScale = Vector3.one * scalePalm;
        }
        Transform RightHand = _people.GetSkeletonListByType(SkeletonType.RightHand);
        if (RightHand != null)
        {
            RightHand.localScale = Vector3.one * scalePalm;
        }
        //设置头部骨骼比例
        Transform tfHead = _people.GetSkeletonListByType(SkeletonType.Head);
        if (tfHead != null)
        {
            tfHead.localScale = Vector3.one * scaleHead;
        } 
        Transform tfNeck = _people.GetSkeletonListByType(SkeletonType.Neck);
        if (tfNeck != null)
        {
            tfNeck.localScale = Vector3.one * scaleNeck;
        } 
        // The Spine2 bone receives scaleSpine, which is 1, and the Spine bone below receives
        // scaleSpine2; the shoulder and neck scales computed above assume this placement.
        Transform tfSpine = _people.GetSkeletonListByType(SkeletonType.Spine2);
        if (tfSpine != null)
        {
            tfSpine.localScale = Vector3.one * scaleSpine;
        } 
        Transform tfSpine1 = _people.GetSkeletonListByType(SkeletonType.Spine1);
        if (tfSpine1 != null)
        {
            tfSpine1.localScale = Vector3.one * scaleSpine1;
        } 
        Transform tfSpine0 = _people.GetSkeletonListByType(SkeletonType.Spine);
        if (tfSpine0 != null)
        {
            tfSpine0.localScale = Vector3.one * scaleSpine2;
        }
        // The Hips bone is raised by upper leg plus lower leg plus heel, divided by 100: for 45,
        // 42 and 3 it sits at local y 0.9.
        float height = _bodyInfo.upperLeg + _bodyInfo.lowerLeg + _bodyInfo.heelHeight;
        Transform tfRoot = _people.GetSkeletonListByType(SkeletonType.Hips);
        tfRoot.localPosition = new Vector3(0, height / 100, 0);
        // Runs after the Hips move so the mass-centre object lands on the pelvis's new world
        // position.
        _people.MassCenterObj.transform.position = tfPelvis.transform.position;
    }
    /// <summary>
    /// 人物恢复到默认大小
    /// </summary>
    /// <param name="_people"></param>
    public static void Reset(People _people)
    {
        if (_people == null) return;
        // Unlike SetScale, this also moves the parent back to the origin and resets the Iron and
        // Wood bones too.
        _people.Parents.position = Vector3.zero;
        foreach (Transform tf in _people.SkeletonList)
        {
            tf.localScale = Vector3.one;
        }
    }
}
