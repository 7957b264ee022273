/*
 * Resizes a debug player's skeleton to a person's measured body lengths. PNStduioModelLength holds
 * the model's reference length for each segment. SetScale first sets every skeleton bone to scale
 * one, except bones named Iron or Wood. It then gives each bone its measured-to-reference ratio
 * divided by the scales already given to the bones before it in the chain. Next it raises the hips
 * to leg-plus-heel height and moves the mass center onto the hips. Reset moves the parent to the
 * origin and sets every bone back to scale one.
 */
using UnityEngine;

namespace zalroVex.Example_DebugDeviceData
{
    public class PNStduioModelLength
    {
        public PNStduioModelLength()
        {
        }

        /// <summary>
        /// SetScale divides each measured length by these reference lengths, so a measured value
        /// equal to its entry gives a ratio of 1. The fields are static and not readonly, so
        /// changing one affects every later SetScale call.
        /// </summary>
        public static float HeadLength = 19.12f;
        public static float NeckLength = 8.5f;
        public static float BodyLength = 58f;
        public static float ShoulderWidth = 38f;
        public static float UpperAramLength = 28f;
        public static float ForAarmLength = 26f;
        public static float PlamLength = 18.4f;
        public static float HipWidth = 22f;
        public static float UpperlegLength = 45.062f;
        public static float LowerLegLength = 42.058f;
        public static float HellHeight = 10f;
        public static float FootLength = 27f;
    }

    public class SkelectonScaleUtils
    {
        public SkelectonScaleUtils()
        {
        }

        public static void SetScale( DebugPlayer _people, zalroVex.Data.BodyInfo _bodyInfo )
        {
            // A null player or null body info returns without touching any transform.
            if(_people == null || _bodyInfo == null)
            {
                return;
            }

            foreach(Transform child in _people.SkeletonList)
            {
                // Iron and Wood keep whatever scale they had before this call; Reset, unlike this
                // loop, also sets them to one.
                if(child.name.Equals("Iron") || child.name.Equals("Wood"))
                {
                    continue;
                }
                child.localScale = Vector3.one;
            }

            float orgHeadLength = PNStduioModelLength.HeadLength;
            float orgNeckLength = PNStduioModelLength.NeckLength;
            float orgBodyLength = PNStduioModelLength.BodyLength;
            float orgShoulderWidth = PNStduioModelLength.ShoulderWidth;
            float orgUpperAramLength = PNStduioModelLength.UpperAramLength;
            float orgForAarmLength = PNStduioModelLength.ForAarmLength;
            float orgPlamLength = PNStduioModelLength.PlamLength;
            float orgHipWidth = PNStduioModelLength.HipWidth;
            float orgUpperlegLength = PNStduioModelLength.UpperlegLength;
            float orgLowerLegLength = PNStduioModelLength.LowerLegLength;
            float orgHellHeight = PNStduioModelLength.HellHeight;
            float orgFootLength = PNStduioModelLength.FootLength;

            float headLength = _bodyInfo.head;
            float neckLength = _bodyInfo.neck;
            float bodyLength = _bodyInfo.body;
            float shoulderWidth = _bodyInfo.shoulderWidth;
            float upperArmLength = _bodyInfo.upperArm;
            float forArmLength = _bodyInfo.foreArm;
            float plamLength = _bodyInfo.palm;
            float hipWidth = _bodyInfo.hipWidth;
            float upperLegLength = _bodyInfo.upperLeg;
            float lowerLegLength = _bodyInfo.lowerLeg;
            float heelHeight = _bodyInfo.heelHeight;
            float footLength = _bodyInfo.footLength;

            // Hip width sets a uniform scale for the whole skeleton root: 33 / 22 gives 1.5. A
            // hipWidth of 0 makes this infinite, and the scales divided by it become 0 or NaN.
            float littBone_lenth = (hipWidth / orgHipWidth);
            // Unity multiplies a child's local scale by its parents' scales, so each bone divides
            // out the scales before it in its chain. With hips at 1.5 and a reference upper leg,
            // this is 1 / 1.5 = 0.667, and 1.5 × 0.667 brings the thigh back to 1.
            float upperLeg_Scale = (upperLegLength / orgUpperlegLength) / littBone_lenth;
            float lowerLeg_Scale = (lowerLegLength / orgLowerLegLength) / upperLeg_Scale / littBone_lenth;
            //可能會出現foot 太寬
            float heelHeight_Scale = (heelHeight / orgHellHeight) / lowerLeg_Scale / upperLeg_Scale / littBone_lenth;
            // The foot and heel values cancel the same three leg scales; together they size the
            // foot along x and z (length) and y (heel height).
            float foot_Scale = (footLength / orgFootLength) / lowerLeg_Scale / upperLeg_Scale / littBone_lenth;
            //可能會出現身體太瘦long or 胖short
            float bodyLength_NormalScale = (bodyLength / orgBodyLength) / littBone_lenth;
            //可能會出現身體太瘦long or 胖short
            float spineLength_NormalScale = 1;
            float spine1Length_Scale = 1;
            float spine2Length_Scale = 1;

            // With every value at its reference except hipWidth 33: hips 1.5, body 1 / 1.5 =
            // 0.667, then shoulder 1 / 0.667 / 1.5 = 1, and the arm and hand scales are 1 as well.
            // The result matches the measured ratios only while Spine and Hips are the ancestors
            // these divisions cancel.
            float shoulder_Scale = (shoulderWidth / orgShoulderWidth) / bodyLength_NormalScale / littBone_lenth;
            float upperArm_Scale = (upperArmLength / orgUpperAramLength) / shoulder_Scale / bodyLength_NormalScale / littBone_lenth;
            float foreArm_Scale = (forArmLength / orgForAarmLength) / upperArm_Scale / shoulder_Scale / bodyLength_NormalScale / littBone_lenth;
            float hand_Scale = (plamLength / orgPlamLength) / foreArm_Scale / upperArm_Scale / shoulder_Scale / bodyLength_NormalScale / littBone_lenth;

            float neckLength_Scale = (neckLength / orgNeckLength) / bodyLength_NormalScale / littBone_lenth;
            // Head also divides out the neck scale. With a neck of 17 (twice 8.5) and every other
            // value at its reference, the neck scale is 2 and the head scale is 0.5.
            float headLength_Scale = (headLength / orgHeadLength) / neckLength_Scale / bodyLength_NormalScale / littBone_lenth;

            // 1基本皆算hipWidth，所以可以等比例扩大/縮小，再调比例
            Transform tHips = _people.GetSkeletonListByType(SkeletonType.Hips);
            if(tHips != null)
            {
                tHips.localScale = Vector3.one * littBone_lenth;
            }

            // This second Hips lookup is the one used at the end to place the mass center.
            Transform tHips1 = _people.GetSkeletonListByType(SkeletonType.Hips);
            if( tHips1 != null )
            {
                tHips1.localScale = Vector3.one * littBone_lenth;
            }

            // 2 upperLeg 左右一起做
            Transform tLeftUpperLeg = _people.GetSkeletonListByType(SkeletonType.LeftUpLeg);
            if(tLeftUpperLeg != null)
            {
                tLeftUpperLeg.localScale = Vector3.one * upperLeg_Scale;
            }

            Transform tRightUpperLeg = _people.GetSkeletonListByType(SkeletonType.RightUpLeg);
            if(tRightUpperLeg != null)
            {
                tRightUpperLeg.localScale = Vector3.one * upperLeg_Scale;
            }

            // 3 lowerLeg 左右一起做lowerLeg
            Transform tLeftLoeerLeg = _people.GetSkeletonListByType(SkeletonType.LeftLeg);
            if(tLeftLoeerLeg != null)
            {
                tLeftLoeerLeg.localScale = Vector3.one * lowerLeg_Scale;
            }

            Transform tRightLoeerLeg = _people.GetSkeletonListByType(SkeletonType.RightLeg);
            if (tRightLoeerLeg != null)
            {
                tRightLoeerLeg.localScale = Vector3.one * lowerLeg_Scale;
            }

            // 4 facol左右一起做
            Transform tLeftfoot = _people.GetSkeletonListByType(SkeletonType.LeftFoot);
            if(tLeftfoot != null)
            {
                // Heel height drives only y. A heel of 12 against 10, with reference legs and
                // hips, gives y 1.2 while x and z stay 1.
                tLeftfoot.localScale = new Vector3(foot_Scale, heelHeight_Scale, foot_Scale);
            }

            Transform tRightFoot = _people.GetSkeletonListByType(SkeletonType.RightFoot);
            if (tRightFoot != null)
            {
                tRightFoot.localScale = new Vector3(foot_Scale, heelHeight_Scale, foot_Scale);
            }


            //5 shoulder左右一起做
            Transform tShoulderTL = _people.GetSkeletonListByType(SkeletonType.LeftShoulder);
            if(tShoulderTL != null)
            {
                tShoulderTL.localScale = Vector3.one * shoulder_Scale;
            }

            Transform tShoulderR = _people.GetSkeletonListByType(SkeletonType.RightShoulder);
            if (tShoulderR != null)
            {
                tShoulderR.localScale = Vector3.one * shoulder_Scale;
            }

            //6 upperArm 左右一起做
            Transform tUperArmTL = _people.GetSkeletonListByType(SkeletonType.LeftArm);
            if( tUperArmTL != null )
            {
                tUperArmTL.localScale = Vector3.one * upperArm_Scale;
            }

            Transform tUperArmR = _people.GetSkeletonListByType(SkeletonType.RightArm);
            if (tUperArmR != null)
            {
                tUperArmR.localScale = Vector3.one * upperArm_Scale;
            }
            //7 forarm 左右一起做
            Transform tForarmTL = _people.GetSkeletonListByType(SkeletonType.LeftForeArm);
            if( tForarmTL != null )
            {
                tForarmTL.localScale = Vector3.one * foreArm_Scale;
            }

            Transform tForarmR = _people.GetSkeletonListByType(SkeletonType.RightForeArm);
            if (tForarmR != null)
            {
                tForarmR.localScale = Vector3.one * foreArm_Scale;
            }
            //8 hand 左右一起做
            Transform tHandTL = _people.GetSkeletonListByType(SkeletonType.LeftHand);
            if( tHandTL != null )
            {
                tHandTL.localScale = Vector3.one * hand_Scale;
            }

            Transform tHandR = _people.GetSkeletonListByType(SkeletonType.RightHand);
            if (tHandR != null)
            {
                tHandR.localScale = Vector3.one * hand_Scale;
            }


            // SkeletonType.Head gets the head scale and SkeletonType.Neck the neck scale; Neck1 is
            // not scaled here.
            Transform tneck1 = _people.GetSkeletonListByType(SkeletonType.Head);
            if(tneck1 != null)
            {
                tneck1.localScale = Vector3.one * headLength_Scale;
            }

            Transform tneck = _people.GetSkeletonListByType(SkeletonType.Neck);
            if(tneck != null)
            {
                tneck.localScale = Vector3.one * neckLength_Scale;
            }

            Transform tSpine2 = _people.GetSkeletonListByType(SkeletonType.Spine2);
            if( tSpine2 != null )
            {
                // Spine2 and Spine1 are set to a fixed 1, so the torso's length comes only from
                // the Spine scale below.
                tSpine2.localScale = Vector3.one * spine2Length_Scale;
            }

            Transform tSpine1 = _people.GetSkeletonListByType(SkeletonType.Spine1);
            if(tSpine1 != null)
            {
                tSpine1.localScale = Vector3.one * spine1Length_Scale;
            }

            Transform tSpine = _people.GetSkeletonListByType(SkeletonType.Spine);
            if (tSpine != null)
            {
                // Spine carries the body ratio that the shoulder, neck and head scales above were
                // divided by.
                tSpine.localScale = Vector3.one * bodyLength_NormalScale;
            }

            //根节点移动位置
            float _hipsHeight = _bodyInfo.upperLeg + _bodyInfo.lowerLeg + _bodyInfo.heelHeight;
            Transform tHipsOri = _people.GetSkeletonListByType(SkeletonType.Hips);
            tHipsOri.localPosition = new Vector3(0, _hipsHeight / 100f, 0);


            // 重调质心位置
            _people.massCenterObj.transform.position = tHips1.transform.position;//质心与Hips文里同位置
        }

        /// <summary>
        /// 还原骨架位置和胖瘦
        /// </summary>
        public static void Reset( DebugPlayer _people )
        {
            if( _people == null )
            {
                return;
            }

            // 还原位置
            _people.Parents.position = Vector3.zero;

            // 还原胖瘦
            foreach(Transform child in _people.SkeletonList)
            {
                child.localScale = Vector3.one;
            }            
        }
    }
}
