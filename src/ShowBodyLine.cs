/*
 * Draws pose guides over the skeleton of a People model every frame: bars between joints, tilt
 * triangles, angle arcs, stride lines and the model's transparent planes and head cube. LateUpdate
 * passes people.CurrentHitData to one render method per guide in a fixed order. Most render
 * methods create their objects lazily from ResourceManager, parent them under this transform and
 * pose them from joints returned by people.GetSkeleton. They hide those objects when their flag is
 * off or the hit data is null, so the objects stay in fields between frames and are toggled with
 * SetActive rather than destroyed. The shoulder, hip and ribcage tilt methods read the transforms
 * of bars that other methods posed earlier in the same frame. The colour helpers switch materials
 * to alarm colours while training playback reports an out-of-range pose.
 */
using UnityEngine;
using Client.Utils;
using zalroVex.Data;
using zalroVex.UI.Pad;

public class ShowBodyLine : MonoBehaviour
{
    /// <summary>
    /// These visibility switches are read again on every LateUpdate, so changing one from outside
    /// shows or hides its guide on the next frame. Objects hidden this way are kept and reused when
    /// the flag is turned back on. Only the shoulder line and the back-swing hand arrow start
    /// enabled.
    /// </summary>
    public bool isShowShoulderLine = true;
    public bool isShowHipLine;
    public bool isShowKneesLine;
    public bool isShowArmsLine;
    public bool isShowArmsForeLine;
    public bool isShowRibcageLine;
    public bool isShowUpLegCenterLine;
    public bool isShowForwardTiltLine;
    /// <summary>
    /// Drives the spine side-tilt set drawn by RenderSpineSideTiltLine: the tilted spine line, the
    /// upright reference, the shadow triangle and the vertical marker.
    /// </summary>
    public bool isShowSideTitle;
    public bool isShowLeadWrist;
    public bool isShowLeadArmAdduction;
    public bool isShowHeadLine;
    /// <summary>
    /// Besides the hip tilt guide, this flag also makes RenderHipLine draw the hip bar, because
    /// RenderHipTiltLine builds its horizontal line and arc from that bar's transform.
    /// </summary>
    public bool isShowHipSideTiltLine;
    /// <summary>
    /// Also makes RenderRibcageLine draw the ribcage bar, which RenderRibcageTiltLine measures its
    /// tilt from.
    /// </summary>
    public bool isShowRibcageSideTiltLine;
    /// <summary>
    /// Also makes RenderShoulderLine draw the shoulder bar, which RenderShoulderTiltLine uses as
    /// its base.
    /// </summary>
    public bool isShowShoulderTiltLine;
    /// <summary>
    /// The elbow and knee angle flags each control two line objects and one arc. Turning a flag off
    /// hides all three objects together.
    /// </summary>
    public bool isShowLeadElbowAngle;
    public bool isShowTrailElbowAngle;
    public bool isShowLeadKneeAnlge;
    public bool isShowTrailKneeAnlge;
    public bool isShowTrailWirst;
    public bool isShowTrailArmAdduction;
    public bool isShowRibcageForwardTiltLine;
    public bool isShowHipForwardTiltLine;
    public bool isShowHeadForwardTiltLine;
    /// <summary>
    /// Also makes RenderHeadLine draw the head bar. No tilt guide in this class reads that bar.
    /// </summary>
    public bool isShowHeadSideTiltLine;
    /// <summary>
    /// Takes effect only when the page, data-type and model-type checks in LateUpdate allow the
    /// head cube at all. Otherwise the cube stays hidden whatever this flag holds.
    /// </summary>
    public bool isShowHeadTransparentCube;
    public bool isShowStride;
    /// <summary>
    /// The five plane flags are read only by RenderBodyPlane. They toggle planes owned by people
    /// instead of objects created here.
    /// </summary>
    public bool isShowTushPlane;
    public bool isShowShaftPlane;
    public bool isShowElbowPlane;
    public bool isShowSquaredShoulderPlane;
    public bool isShowTurnedShoulderPlane;
    /// <summary>
    /// Starts true, and SetAllLines does not change it, so the hand arrow keeps showing after
    /// SetAllLines(false) until this flag is cleared on its own.
    /// </summary>
    public bool isShowTestBackSwingRightHandLine = true;

    /// <summary>
    /// Source of joints, the current hit data, swing user info and the plane and cube objects.
    /// Every render call dereferences it, so it must be assigned through init or the inspector
    /// before the first LateUpdate.
    /// </summary>
    public People people;
    /// <summary>
    /// The guide objects below start null and are instantiated the first time their guide is drawn
    /// while hit data is present. A value already assigned here is used as it is, which skips
    /// creation and the layer loop.
    /// </summary>
    public GameObject backSwingHandLineRightHandLineObj;
    public GameObject shoulderLineObj;
    public GameObject hipLineObj;
    public GameObject forwardSpineLineObj;
    public GameObject forwardSpineYLineObj;
    public GameObject forwardBodyVerticalLineObj;
    /// <summary>
    /// Shadow triangle for the forward tilt angle. Its child named Triangle is also read to place
    /// forwardBodyVerticalLineObj, so that marker follows the triangle's size.
    /// </summary>
    public TrangleModel forwardTiltShadowModel;
    public GameObject spineSideTiltLineObj;
    public GameObject spineSideYLineObj;
    public GameObject spineBodyVerticalLineObj;
    /// <summary>
    /// Side-tilt counterpart of forwardTiltShadowModel. Its Triangle child places
    /// spineBodyVerticalLineObj in the same way.
    /// </summary>
    public TrangleModel spineSideTiltShadowModel;
    public GameObject spineLineObj;
    public GameObject kneesLineObj;
    public GameObject armsLineObj;
    public GameObject armsForeLineObj;
    public GameObject ribcageLineObj;
    public GameObject headLineObj;
    public GameObject clubLineObj;
    /// <summary>
    /// SurfaceModel fields hold angle arcs. Each gets init() once right after instantiation, then
    /// SetAngle on every frame it is visible. SetSurfaceColor walks its panelArray to colour it.
    /// </summary>
    public SurfaceModel leadWristSurfaceModel;
    public GameObject foreArmXLineObj;
    public GameObject armXLineObj;
    public GameObject spine3XLineObj;
    public SurfaceModel leadArmAdductionModel;
    public GameObject handLineObj;
    public SurfaceModel trailWristSurfaceModel;
    public GameObject foreArmLineObj;
    public GameObject armLineObj;
    public GameObject spine3LineObj;
    public SurfaceModel trailArmAdductionModel;
    /// <summary>
    /// Elbow guides are one forearm line, one upper-arm line and one arc per side. Both lines start
    /// from the same forearm anchor, so they meet there.
    /// </summary>
    public GameObject LeadForearmLineObj;
    public GameObject LeadArmLineObj;
    public SurfaceModel leadElbowAngleModel;
    public GameObject TrailForearmLineObj;
    public GameObject TrailArmLineObj;
    public SurfaceModel TrailElbowAngleModel;
    /// <summary>
    /// Knee guides are one thigh line, one shin line and one arc per side. All three are anchored
    /// at a point set beside the lower-leg joint.
    /// </summary>
    public GameObject LeadUpLegLineObj;
    public GameObject LeadDownLegLineObj;
    public SurfaceModel LeadKneeAngleModel;
    public GameObject TrailUpLegLineObj;
    public GameObject TrailDownLegLineObj;
    public SurfaceModel TrailKneeAngleModel;
    /// <summary>
    /// One bar spanning the midpoints of the two thigh segments, posed by RenderUpLegCenterLine.
    /// </summary>
    public GameObject upLegCenterLineObj;
    public GameObject ribcageForwardLineObj;
    public GameObject hipForwardLineObj;
    public GameObject headForwardLineObj;
    /// <summary>
    /// stride_BaseLineObj is stretched to 100 along X once at creation and is posed only from the
    /// Idle frame. stride_ChangeLineObj is rebuilt from the current foot positions on every frame.
    /// </summary>
    public GameObject stride_BaseLineObj;
    public GameObject stride_ChangeLineObj;
    /// <summary>
    /// Each tilt pair is an arc plus a horizontal reference line. Both are anchored on the matching
    /// body bar (shoulder, hip or ribcage) and are skipped while that bar is hidden.
    /// </summary>
    public SurfaceModel shoulderTiltSurfaceModel;
    public GameObject horizontalShoulderTiltLineObj;
    public SurfaceModel hipTiltSurfaceModel;
    public GameObject horizontalHipTiltLineObj;
    public SurfaceModel ribcageTiltSurfaceModel;
    public GameObject horizontalRibcageTiltLineObj;

    /// <summary>
    /// Default colour for body lines. The components are divided by 255 to fit Color's 0 to 1
    /// range, so (0, 81, 166) becomes about (0, 0.318, 0.651).
    /// </summary>
    private Color originBodyLineColor = new Color(0f,81f/255f,166f/255f);
    /// <summary>
    /// Default triangle colour. Its alpha is 35/255, about 0.137, so shadow triangles stay
    /// see-through.
    /// </summary>
    private Color originTriangleColor = new Color(2f / 255f, 213f / 255f, 1f, 35f / 255f);
    /// <summary>
    /// Triangle colour used while training playback reports an out-of-range pose. It keeps the
    /// default triangle's alpha of 35/255 but turns red.
    /// </summary>
    private Color alarmTriangleColor = new Color(1f, 0f, 0f, 35f / 255f);
    /// <summary>
    /// Default arc panel colour. Its alpha of 132/255, about 0.518, is more opaque than the alarm
    /// surface colour, whose alpha is 35/255.
    /// </summary>
    private Color originSurfaceColor = new Color(41f / 255f, 140f / 255f, 137f / 255f, 132f / 255f);
    private Color alarmSurfaceColor = new Color(1f,0f,0f,35f/255f);

    /// <summary>
    /// Binds this renderer to one People instance. No objects are created here; each guide is
    /// created on the first frame that needs it, and the layer chosen then comes from
    /// people.IsMain.
    /// </summary>
    public void init(People _people)
    {
        people = _people;
    }

    /// <summary>
    /// Sets the flags listed below in one go, for example SetAllLines(false) to clear the view.
    /// Flags that are not assigned here keep their current values: isShowTrailWirst,
    /// isShowTrailArmAdduction, the two head tilt flags, isShowStride, the five plane flags and
    /// isShowTestBackSwingRightHandLine.
    /// </summary>
    public void SetAllLines(bool isShow)
    {
        isShowShoulderLine = isShow;
        isShowHipLine = isShow;
        isShowKneesLine = isShow;
        isShowArmsLine = isShow;
        isShowArmsForeLine = isShow;
        isShowRibcageLine = isShow;
        isShowUpLegCenterLine = isShow;
        isShowForwardTiltLine = isShow;
        isShowSideTitle = isShow;
        isShowLeadWrist = isShow;
        isShowLeadArmAdduction = isShow;
        isShowHeadLine = isShow;
        isShowHipSideTiltLine = isShow;
        isShowRibcageSideTiltLine = isShow;
        isShowShoulderTiltLine = isShow;
        isShowLeadElbowAngle = isShow;
        isShowTrailElbowAngle = isShow;
        isShowLeadKneeAnlge = isShow;
        isShowTrailKneeAnlge = isShow;
        isShowRibcageForwardTiltLine = isShow;
        isShowHipForwardTiltLine = isShow;
        isShowHeadTransparentCube = isShow;
    }

    /// <summary>
    /// LateUpdate runs after every Update and after animation, so joints read through
    /// people.GetSkeleton already hold this frame's pose. Order matters here: the shoulder, hip and
    /// ribcage bar methods run before the tilt methods near the end, and those tilt methods read
    /// the bars' transforms. A null CurrentHitData hides each guide that checks it.
    /// </summary>
    void LateUpdate()
    {
        //肩膀线
        RenderShoulderLine(people.CurrentHitData);
        //胯骨线
        RenderHipLine(people.CurrentHitData);
        //脊柱线
        RenderSpineLine(people.CurrentHitData);
        //膝盖线
        RenderKneesLine(people.CurrentHitData);
        //手臂线
        RenderArmsLine(people.CurrentHitData);
        //前臂线
        RenderArmsForeLine(people.CurrentHitData);
        //胸廓线
        RenderRibcageLine(people.CurrentHitData);
        //大腿中线
        RenderUpLegCenterLine(people.CurrentHitData);
        //脊椎前倾线
        RenderForwardTiltLine(people.CurrentHitData);
        //脊椎侧倾线
        RenderSpineSideTiltLine(people.CurrentHitData);
        //前手角度
        RenderLeadWrist(people.CurrentHitData);
        //Lead arm 内收外展
        RenderLeadArmAdduction(people.CurrentHitData);
        //后手角度
        RenderTrailWrist(people.CurrentHitData);
        //Trail arm 内收外展
        RenderTrailArmAdduction(people.CurrentHitData);
        //球杆和右手线
        RenderbackSwingHandLineRightHandLine(people.CurrentHitData);
        //头部线
        RenderHeadLine(people.CurrentHitData);
        //头部前倾角
        RenderHeadForwardLine(people.CurrentHitData);
        //前臂角度
        RenderLeadElbowAngle(people.CurrentHitData);
        //后臂角度
        RenderTrailElbowAngle(people.CurrentHitData);
        //左膝角度
        RenderLeadKneeAngle(people.CurrentHitData);
        //右膝角度
        RenderTrailKneeAngle(people.CurrentHitData);
        //胸廓前倾角
        RenderRibcageForwardLine(people.CurrentHitData);
        //骨盆前倾角
        RenderHipForwardLine(people.CurrentHitData);
        //跨度
        RenderStrideLine(people.CurrentHitData);
        //肩膀倾斜
        RenderShoulderTiltLine(people.CurrentHitData);
        //胯骨倾斜
        RenderHipTiltLine(people.CurrentHitData);
        //胸廓倾斜
        RenderRibcageTiltLine(people.CurrentHitData);
        //各个围度
        RenderBodyPlane();

        //是否显示头部立方体
        if (MainUIContext.Instance.currentPage == PageType.Swing ||
                MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Screens ||
                MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball ||
                MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball ||
                MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Blank)
        {
            // The head cube is hidden on the Swing page and for the Screens, Swing_Softball,
            // Screen_Softball and Blank data types, whatever isShowHeadTransparentCube holds.
            people.HeadCubeTransparent.SetActive(false);
        }
        else
        {
            // When a KinematicSequence model is loaded the cube also stays hidden. A null
            // CurrentSwingClubData skips this check and leaves the choice to the flag.
            if (people.CurrentSwingClubData != null && people.CurrentSwingClubData.modelType == EnumModelType.KinematicSequence)
            {
                people.HeadCubeTransparent.SetActive(false);
            }
            else
            {
                // Only in the remaining cases does the flag decide whether the cube shows.
                people.HeadCubeTransparent.SetActive(this.isShowHeadTransparentCube);
            }
        }
    }

    //平面显示
    void RenderBodyPlane()
    {
        // The page and data-type checks match the head cube's except that Swing_Softball is not
        // listed here. With that data type the planes still follow their flags once club data is
        // present.
        if (MainUIContext.Instance.currentPage == PageType.Swing ||
                MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Screens ||
                MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball ||
                MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Blank)
        {
            people.TushPlaneTransparent.SetActive(false);
            people.ShaftPlaneTransparent.SetActive(false);
            people.ElbowPlaneTransparent.SetActive(false);
            people.SquaredShoulderPlaneTransparent.SetActive(false);
            people.TurnedShoulderPlaneTransparent.SetActive(false);
        }
        else
        {
            if (people.CurrentSwingClubData==null)
            {
                // With no club data loaded, all five planes are hidden, whatever their flags hold.
                people.TushPlaneTransparent.SetActive(false);
                people.ShaftPlaneTransparent.SetActive(false);
                people.ElbowPlaneTransparent.SetActive(false);
                people.SquaredShoulderPlaneTransparent.SetActive(false);
                people.TurnedShoulderPlaneTransparent.SetActive(false);
            }
            else if (people.CurrentSwingClubData != null && people.CurrentSwingClubData.modelType == EnumModelType.KinematicSequence)
            {
                // KinematicSequence models hide every plane too, as they do the head cube.
                people.TushPlaneTransparent.SetActive(false);
                people.ShaftPlaneTransparent.SetActive(false);
                people.ElbowPlaneTransparent.SetActive(false);
                people.SquaredShoulderPlaneTransparent.SetActive(false);
                people.TurnedShoulderPlaneTransparent.SetActive(false);
            }
            else
            {
                // Otherwise each plane follows its own flag, so any one plane can be shown without
                // the others.
                people.TushPlaneTransparent.SetActive(isShowTushPlane);
                people.ShaftPlaneTransparent.SetActive(isShowShaftPlane);
                people.ElbowPlaneTransparent.SetActive(isShowElbowPlane);
                people.SquaredShoulderPlaneTransparent.SetActive(isShowSquaredShoulderPlane);
                people.TurnedShoulderPlaneTransparent.SetActive(isShowTurnedShoulderPlane);
            }
        }
    }

    /// <summary>
    /// Draws an arrow at a hand joint, aimed along that joint's local down axis and moved 0.05
    /// units sideways. The joint is read from hitData.skeletonsData, not from people.GetSkeleton,
    /// so the arrow follows the hit data frame that is passed in.
    /// </summary>
    public void RenderbackSwingHandLineRightHandLine(HitData hitData)
    {
        if (isShowTestBackSwingRightHandLine)
        {
            if (hitData != null)
            {
                if (backSwingHandLineRightHandLineObj == null)
                {
                    // Created once from the IP_ARROWLINE resource, parented under this transform
                    // and kept for later frames.
                    backSwingHandLineRightHandLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_ARROWLINE);
                    Common.AddChild(this.transform, backSwingHandLineRightHandLineObj.transform);
                    // GetComponentsInChildren includes the root but skips inactive children, so
                    // the root and every active descendant get layer 10 when people.IsMain is true
                    // and 9 otherwise. The layer is set only here, so a later change of IsMain
                    // does not reach this object.
                    Transform[] TF = backSwingHandLineRightHandLineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }

                // Entry 10 of skeletonsData is used by default, including when
                // CurrentSwingUserInfo is null. Entry 14 is used when user info exists and its
                // grasp_ClubeStyle is false, and isRight then records the other side for the
                // offset.
                SkeletonData rightHandSkeletonData = null;
                bool isRight = true;
                //杆杆静手
                if (people.CurrentSwingUserInfo != null && !people.CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle)
                {
                    rightHandSkeletonData = hitData.skeletonsData[14];
                    isRight = false;
                }
                else
                {
                    rightHandSkeletonData = hitData.skeletonsData[10];
                }

                // The object exists here unless the resource call returned null. In that case the
                // arrow is simply not posed this frame.
                if (backSwingHandLineRightHandLineObj != null)
                {
                    if (!backSwingHandLineRightHandLineObj.activeSelf)
                    {
                        backSwingHandLineRightHandLineObj.SetActive(true);
                    }
                    // The stored rotation is in Euler angles and is turned into a quaternion
                    // first. FromToRotation(down, jointDown) then maps the arrow's own down axis
                    // onto the joint's down axis, whatever the arrow's rest pose.
                    backSwingHandLineRightHandLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.down, Quaternion.Euler(rightHandSkeletonData.rotation) * Vector3.down);
                    // The offset is 0.05 units along the joint's local right axis, or its local
                    // left axis when isRight is false. For example, a joint at (0, 1, 0) with zero
                    // rotation and isRight true gives (0.05, 1, 0).
                    backSwingHandLineRightHandLineObj.transform.position = rightHandSkeletonData.position + (Quaternion.Euler(rightHandSkeletonData.rotation) * (isRight ? Vector3.right : Vector3.left)).normalized * 0.05f;
                    // The arrow takes the same colour rule as body lines, so it turns red during
                    // out-of-range training playback.
                    SetBodyLineColor(backSwingHandLineRightHandLineObj);
                }
            }
            else
            {
                // With no hit data the arrow is hidden but kept for reuse.
                SetActiveDown(backSwingHandLineRightHandLineObj);
            }
        }
        else
        {
            if (backSwingHandLineRightHandLineObj != null && backSwingHandLineRightHandLineObj.activeSelf)
            {
                backSwingHandLineRightHandLineObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Draws the bar between the LeftArm and RightArm joints whenever either the shoulder line or
    /// the shoulder tilt guide is wanted, because RenderShoulderTiltLine builds on this bar.
    /// RenderLine poses it first, then its scale is reset to 1 on each frame.
    /// </summary>
    public void RenderShoulderLine(HitData hitData)
    {
        if (isShowShoulderLine || isShowShoulderTiltLine)
        {
            RenderLine(SkeletonType.LeftArm, SkeletonType.RightArm, ref shoulderLineObj, hitData);
            if (shoulderLineObj != null)
            {
                // The scale is reapplied on every frame, so any scaling set elsewhere is
                // overwritten here while the bar is visible.
                shoulderLineObj.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
        else
        {
            // Hidden only when both flags are off. The tilt guide's own objects are hidden by
            // RenderShoulderTiltLine.
            if (shoulderLineObj != null && shoulderLineObj.activeSelf)
            {
                shoulderLineObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Bar between the LeftUpLeg and RightUpLeg joints, shown for the hip line or the hip side-tilt
    /// guide, with the same shared-bar rule as the shoulder line.
    /// </summary>
    public void RenderHipLine(HitData hitData)
    {
        if (isShowHipLine || isShowHipSideTiltLine)
        {
            RenderLine(SkeletonType.LeftUpLeg, SkeletonType.RightUpLeg, ref hipLineObj, hitData);
            if (hipLineObj != null)
            {
                // RenderLine points the bar's X axis from one joint to the other, so this 0.6 X
                // scale shortens the bar along that direction compared with the prefab's length.
                hipLineObj.transform.localScale = new Vector3(0.6f, 1f, 1f);
            }
        }
        else
        {
            if (hipLineObj != null && hipLineObj.activeSelf)
            {
                hipLineObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows forward spine tilt in the world Y-Z plane. It draws a line from Hips toward Spine2, an
    /// upright reference line at Hips, a shadow triangle sized by the tilt angle and a vertical
    /// marker placed from that triangle. All four are created on first use and posed from the live
    /// joints each frame.
    /// </summary>
    void RenderForwardTiltLine(HitData hitData)
    {
        // A non-null hitData is the only condition for drawing. The joint positions come from
        // people.GetSkeleton, not from hitData.
        bool isSwingDataCapture = false;
        if (hitData != null)
        {
            isSwingDataCapture = true;
        }
        if (isShowForwardTiltLine)
        {
            if (isSwingDataCapture)
            {
                if (forwardSpineLineObj == null)
                {
                    // Both spine lines use IP_BODYLINE2 and get a Y scale of 1.2 once at creation.
                    // That scale is not reset later.
                    forwardSpineLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE2);
                    Common.AddChild(this.transform, forwardSpineLineObj.transform);
                    forwardSpineLineObj.transform.localScale = new Vector3(1f, 1.2f, 1f);
                    Transform[] TF = forwardSpineLineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }
                if (forwardSpineYLineObj == null)
                {
                    forwardSpineYLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE2);
                    Common.AddChild(this.transform, forwardSpineYLineObj.transform);
                    forwardSpineYLineObj.transform.localScale = new Vector3(1f, 1.2f, 1f);
                    Transform[] TF = forwardSpineYLineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }
                if (forwardBodyVerticalLineObj == null)
                {
                    // The vertical marker uses IP_BODYVERTICALLINE. Its child pCylinder1 is looked
                    // up by name further down and rescaled on each frame.
                    forwardBodyVerticalLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYVERTICALLINE);
                    Common.AddChild(this.transform, forwardBodyVerticalLineObj.transform);
                    Transform[] TF = forwardBodyVerticalLineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }
                if (forwardTiltShadowModel == null)
                {
                    GameObject forwardTiltShadowObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYSHADOWTRANGLE);
                    // The TrangleModel component is taken from the new instance and kept in
                    // forwardTiltShadowModel. The marker block below reads its Triangle child.
                    forwardTiltShadowModel = Common.GetComponet<TrangleModel>(forwardTiltShadowObj);
                    Common.AddChild(this.transform, forwardTiltShadowObj.transform);
                    Transform[] TF = forwardTiltShadowObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }

                // Hips is the start point of both lines and the position passed to the triangle.
                // The Hips-to-Spine2 vector gives the tilt direction.
                Transform hipsTransform = people.GetSkeleton(SkeletonType.Hips);
                Transform spine2Transform = people.GetSkeleton(SkeletonType.Spine2);
                Vector3 startPos = hipsTransform.position;
                if (forwardSpineLineObj != null)
                {
                    if (!forwardSpineLineObj.activeSelf)
                    {
                        forwardSpineLineObj.SetActive(true);
                    }
                    // Maps the line's local up onto the Hips-to-Spine2 vector, so the line leans
                    // as the spine does.
                    forwardSpineLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.up, spine2Transform.position - hipsTransform.position);
                    forwardSpineLineObj.transform.position = startPos;
                    this.SetBodyLineColor(forwardSpineLineObj);
                }
                if (forwardSpineYLineObj != null)
                {
                    if (!forwardSpineYLineObj.activeSelf)
                    {
                        forwardSpineYLineObj.SetActive(true);
                    }
                    // Zero Euler angles leave this line in world orientation, giving an upright
                    // reference from the same start point for comparison with the leaning line.
                    forwardSpineYLineObj.transform.eulerAngles = new Vector3(0f, 0f, 0f);
                    forwardSpineYLineObj.transform.position = startPos;
                    this.SetBodyLineColor(forwardSpineYLineObj);
                }
                if (forwardTiltShadowModel != null)
                {
                    if (!forwardTiltShadowModel.gameObject.activeSelf)
                    {
                        forwardTiltShadowModel.gameObject.SetActive(true);
                    }
                    float angle = 0f;
                    Vector3 forwardVec = spine2Transform.position - hipsTransform.position;
                    // Zeroing X projects the spine vector onto the Y-Z plane before measuring it
                    // against world up, so sideways lean does not count. For example, (0.1, 0.4,
                    // 0.3) becomes (0, 0.4, 0.3), which gives atan(0.3/0.4), about 36.9 degrees.
                    angle = Vector3.Angle(new Vector3(0, forwardVec.y, forwardVec.z), Vector3.up);
                    // Vector3.Angle is unsigned, from 0 to 180, so the sign is restored from Z.
                    // The example above stays at +36.9; with Z = -0.3 it would be -36.9.
                    angle = forwardVec.z > 0 ? angle : -angle;
                    // The triangle gets the Hips position, a fixed Euler rotation of 90 degrees
                    // about Y, the constant 0.9 and the signed angle. The side-tilt version passes
                    // 180 degrees instead.
                    forwardTiltShadowModel.SetAngle(startPos, new Vector3(0f, 90f, 0f), 0.9f, angle);
                    this.SetTriangleColor(forwardTiltShadowModel.gameObject);
                }
                // This block reads forwardTiltShadowModel, which the creation step above has
                // already filled on this path.
                if (forwardBodyVerticalLineObj != null)
                {
                    if (!forwardBodyVerticalLineObj.activeSelf)
                    {
                        forwardBodyVerticalLineObj.SetActive(true);
                    }
                    // The marker is placed from the Triangle child's local scale: Y lifts it and X
                    // moves it along world Z, so it tracks however SetAngle sized the triangle.
                    // For example, a Triangle scale of (0.3, 0.9, 1) puts the marker at Hips + (0,
                    // 0.9, 0.3).
                    Transform triangle = forwardTiltShadowModel.transform.Find("Triangle");
                    Transform body = forwardBodyVerticalLineObj.transform.Find("pCylinder1");
                    Vector3 vec = (spine2Transform.position - hipsTransform.position).normalized * 2f;
                    // The marker's orientation is a fixed Euler (-90, 0, -90), independent of the
                    // pose. Only its position and the pCylinder1 Y scale change on each frame.
                    forwardBodyVerticalLineObj.transform.rotation = Quaternion.Euler(new Vector3(-90f, 0f, -90f));
                    forwardBodyVerticalLineObj.transform.position = startPos + new Vector3(0f, triangle.localScale.y, triangle.localScale.x);
                    body.localScale = new Vector3(body.localScale.x, vec.x, body.localScale.z);
                }
            }
            else
            {
                // With the flag on but no hit data, all four objects are hidden and kept for
                // reuse. The triangle is null-checked because its GameObject is reached through
                // the component.
                SetActiveDown(forwardSpineLineObj);
                SetActiveDown(forwardSpineYLineObj);
                SetActiveDown(forwardBodyVerticalLineObj);
                if (forwardTiltShadowModel != null)
                {
                    SetActiveDown(forwardTiltShadowModel.gameObject);
                }
            }
        }
        else
        {
            // With the flag off, each object is hidden only if it exists and is active, so it is
            // never created just to be hidden.
            if (forwardSpineLineObj != null && forwardSpineLineObj.activeSelf)
            {
                forwardSpineLineObj.SetActive(false);
            }
            if (forwardSpineYLineObj != null && forwardSpineYLineObj.activeSelf)
            {
                forwardSpineYLineObj.SetActive(false);
            }
            if (forwardBodyVerticalLineObj != null && forwardBodyVerticalLineObj.activeSelf)
            {
                forwardBodyVerticalLineObj.SetActive(false);
            }
            if (forwardTiltShadowModel != null && forwardTiltShadowModel.gameObject.activeSelf)
            {
                forwardTiltShadowModel.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Mirrors RenderForwardTiltLine for sideways lean: the spine vector is projected onto the X-Y
    /// plane instead, and the triangle and marker are set for that plane. Drawing is controlled by
    /// isShowSideTitle.
    /// </summary>
    public void RenderSpineSideTiltLine(HitData hitData)
    {
        bool isSwingDataCapture = false;
        if (hitData != null)
        {
            isSwingDataCapture = true;
        }
        if (isShowSideTitle)
        {
            if (isSwingDataCapture)
            {
                // Creation matches the forward version: two IP_BODYLINE2 lines with a Y scale of
                // 1.2, one triangle and one vertical marker, each made once.
                if (spineSideTiltLineObj == null)
                {
                    spineSideTiltLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE2);
                    Common.AddChild(this.transform, spineSideTiltLineObj.transform);
                    spineSideTiltLineObj.transform.localScale = new Vector3(1f, 1.2f, 1f);
                    Transform[] TF = spineSideTiltLineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }
                if (spineSideYLineObj == null)
                {
                    spineSideYLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE2);
                    Common.AddChild(this.transform, spineSideYLineObj.transform);
                    spineSideYLineObj.transform.localScale = new Vector3(1f, 1.2f, 1f);
                    Transform[] TF = spineSideYLineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }
                if (spineSideTiltShadowModel == null)
                {
                    GameObject spineSideTiltShadowObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYSHADOWTRANGLE);
                    spineSideTiltShadowModel = Common.GetComponet<TrangleModel>(spineSideTiltShadowObj);
                    Common.AddChild(this.transform, spineSideTiltShadowObj.transform);
                    Transform[] TF = spineSideTiltShadowObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }
                if (spineBodyVerticalLineObj == null)
                {
                    spineBodyVerticalLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYVERTICALLINE);
                    Common.AddChild(this.transform, spineBodyVerticalLineObj.transform);
                    Transform[] TF = spineBodyVerticalLineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }

                Transform spine2Transform = people.GetSkeleton(SkeletonType.Spine2);
                Transform hipsTransform = people.GetSkeleton(SkeletonType.Hips);
                Vector3 startPos = hipsTransform.position;
                if (spineSideTiltLineObj != null)
                {
                    if (!spineSideTiltLineObj.activeSelf)
                    {
                        spineSideTiltLineObj.SetActive(true);
                    }
                    // Same leaning line as the forward guide: its local up follows Hips to Spine2,
                    // so in 3D the two lines look alike and differ only in their triangle and
                    // marker.
                    spineSideTiltLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.up, spine2Transform.position - hipsTransform.position);
                    spineSideTiltLineObj.transform.position = startPos;
                    this.SetBodyLineColor(spineSideTiltLineObj);
                }
                if (spineSideYLineObj != null)
                {
                    if (!spineSideYLineObj.activeSelf)
                    {
                        spineSideYLineObj.SetActive(true);
                    }
                    // Upright world-aligned reference from Hips, as in the forward version.
                    spineSideYLineObj.transform.eulerAngles = new Vector3(0f, 0f, 0f);
                    spineSideYLineObj.transform.position = startPos;
                    this.SetBodyLineColor(spineSideYLineObj);
                }
                if (spineSideTiltShadowModel != null)
                {
                    if (!spineSideTiltShadowModel.gameObject.activeSelf)
                    {
                        spineSideTiltShadowModel.gameObject.SetActive(true);
                    }

                    float angle = 0f;
                    Vector3 midVec = spine2Transform.position - hipsTransform.position;
                    // Dropping Z keeps only sideways lean. For example, a spine vector of (0.2,
                    // 0.6, 0.3) becomes (0.2, 0.6, 0), which is about 18.4 degrees from up.
                    angle = Vector3.Angle(new Vector3(midVec.x, midVec.y, 0), Vector3.up);
                    // The sign comes from X: positive X keeps +18.4 in the example, and negative X
                    // gives -18.4.
                    angle = midVec.x > 0 ? angle : -angle;
                    // Y rotation of 180 degrees instead of the forward version's 90, with the same
                    // 0.9 constant.
                    spineSideTiltShadowModel.SetAngle(startPos, new Vector3(0f, 180f, 0f), 0.9f, angle);
                    this.SetTriangleColor(spineSideTiltShadowModel.gameObject);
                }
                if (spineBodyVerticalLineObj != null)
                {
                    if (!spineBodyVerticalLineObj.activeSelf)
                    {
                        spineBodyVerticalLineObj.SetActive(true);
                    }
                    // The Triangle scale X moves the marker along world X and its Y lifts it,
                    // while Z stays at Hips, so the marker follows the triangle in the X-Y plane.
                    // Its orientation is a fixed Euler (90, 0, 0).
                    Transform triangle = spineSideTiltShadowModel.transform.Find("Triangle");
                    Transform body = spineBodyVerticalLineObj.transform.Find("pCylinder1");
                    Vector3 vec = (spine2Transform.position - hipsTransform.position).normalized;
                    spineBodyVerticalLineObj.transform.rotation = Quaternion.Euler(new Vector3(90f, 0f, 0f));
                    spineBodyVerticalLineObj.transform.position = startPos + new Vector3(triangle.localScale.x, triangle.localScale.y, 0f);
                    body.localScale = new Vector3(body.localScale.x, vec.z * 2f, body.localScale.z);
                }
            }
            else
            {
                // Hidden without hit data. SetActiveDown accepts objects that were never created,
                // so this works on the first frame too.
                SetActiveDown(spineSideTiltLineObj);
                SetActiveDown(spineSideYLineObj);
                if (spineSideTiltShadowModel != null)
                {
                    SetActiveDown(spineSideTiltShadowModel.gameObject);
                }
                SetActiveDown(spineBodyVerticalLineObj);
            }
        }
        else
        {
            //脊柱侧倾
            if (spineSideTiltLineObj != null && spineSideTiltLineObj.activeSelf)
            {
                spineSideTiltLineObj.SetActive(false);
            }
            if (spineSideYLineObj != null && spineSideYLineObj.activeSelf)
            {
                spineSideYLineObj.SetActive(false);
            }
            if (spineBodyVerticalLineObj != null && spineBodyVerticalLineObj.activeSelf)
            {
                spineBodyVerticalLineObj.SetActive(false);
            }
            if (spineSideTiltShadowModel != null && spineSideTiltShadowModel.gameObject.activeSelf)
            {
                spineSideTiltShadowModel.gameObject.SetActive(false);
            }
        }
    }

    public void RenderSpineLine(HitData hitData)
    {
    }

    /// <summary>
    /// Knee bar between the LeftLeg and RightLeg joints through RenderLine. Its scale is left at
    /// the prefab's own value.
    /// </summary>
    public void RenderKneesLine(HitData hitData)
    {
        if (isShowKneesLine)
        {
            // RenderLine creates the bar on first use and writes it back into kneesLineObj through
            // the ref argument.
            RenderLine(SkeletonType.LeftLeg, SkeletonType.RightLeg, ref kneesLineObj, hitData);
        }
        else
        {
            if (kneesLineObj != null && kneesLineObj.activeSelf)
            {
                kneesLineObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Uses the same LeftArm and RightArm joints as the shoulder line but its own armsLineObj, so
    /// the two flags can be toggled separately. This bar keeps the prefab scale instead of being
    /// reset to 1.
    /// </summary>
    public void RenderArmsLine(HitData hitData)
    {
        if (isShowArmsLine)
        {
            RenderLine(SkeletonType.LeftArm, SkeletonType.RightArm, ref armsLineObj, hitData);
        }
        else
        {
            if (armsLineObj != null && armsLineObj.activeSelf)
            {
                armsLineObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Bar between the two forearm joints, posed by the shared RenderLine helper.
    /// </summary>
    public void RenderArmsForeLine(HitData hitData)
    {
        if (isShowArmsForeLine)
        {
            RenderLine(SkeletonType.LeftForeArm, SkeletonType.RightForeArm, ref armsForeLineObj, hitData);
        }
        else
        {
            if (armsForeLineObj != null && armsForeLineObj.activeSelf)
            {
                armsForeLineObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Draws a short bar through Spine2, oriented by that joint's rotation rather than by two end
    /// points. It is shown for isShowRibcageLine or isShowRibcageSideTiltLine, since
    /// RenderRibcageTiltLine measures its tilt from this bar.
    /// </summary>
    public void RenderRibcageLine(HitData hitData)
    {
        bool isSwingDataCapture = false;
        if (hitData != null)
        {
            isSwingDataCapture = true;
        }
        if (isShowRibcageLine || isShowRibcageSideTiltLine)
        {
            if (isSwingDataCapture)
            {
                if (ribcageLineObj == null)
                {
                    ribcageLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE);
                    Common.AddChild(this.transform, ribcageLineObj.transform);
                    Transform[] TF = ribcageLineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                    // The 0.8 X scale is set once at creation and is not reset later.
                    ribcageLineObj.transform.localScale = new Vector3(0.8f, 1f, 1f);
                }

                Transform spine2Transform = people.GetSkeleton(SkeletonType.Spine2);
                if (ribcageLineObj != null)
                {
                    if (!ribcageLineObj.activeSelf)
                    {
                        ribcageLineObj.SetActive(true);
                    }
                    // Aligning the bar's local right with Spine2's local right makes the bar turn
                    // and tilt with that joint. Its twist about that axis comes from
                    // FromToRotation's shortest rotation, not from the joint.
                    ribcageLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.right, spine2Transform.rotation * Vector3.right);
                    // Centred on the joint itself, not between two joints as RenderLine does.
                    ribcageLineObj.transform.position = spine2Transform.position;
                    this.SetBodyLineColor(ribcageLineObj);
                }
            }
            else
            {
                // Flag on but no hit data: hidden and kept.
                SetActiveDown(ribcageLineObj);
            }
        }
        else
        {
            if (ribcageLineObj != null && ribcageLineObj.activeSelf)
            {
                ribcageLineObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Same as the ribcage bar but at the Head joint, shown for isShowHeadLine or
    /// isShowHeadSideTiltLine. No tilt method in this class reads headLineObj.
    /// </summary>
    public void RenderHeadLine(HitData hitData)
    {
        bool isSwingDataCapture = false;
        if (hitData != null )
        {
            isSwingDataCapture = true;
        }
        if(isShowHeadLine || isShowHeadSideTiltLine)
        {
            if (isSwingDataCapture)
            {
                if (headLineObj == null)
                {
                    headLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE);
                    Common.AddChild(this.transform, headLineObj.transform);
                    Transform[] TF = headLineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }

                Transform headTransform = people.GetSkeleton(SkeletonType.Head);
                if (headLineObj != null)
                {
                    if (!headLineObj.activeSelf)
                    {
                        headLineObj.SetActive(true);
                    }
                    // The bar's local right follows the Head joint's local right and sits at the
                    // joint's position.
                    headLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.right, headTransform.rotation * Vector3.right);
                    headLineObj.transform.position = headTransform.position;
                    this.SetBodyLineColor(headLineObj);
                }
            }
            else
            {
                SetActiveDown(headLineObj);
            }
        }
        else
        {
            if (headLineObj != null && headLineObj.activeSelf)
            {
                headLineObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows the lead wrist angle as two short lines from an anchor near the lead hand, one along
    /// the club and one along the forearm, with an arc between them. grasp_ClubeStyle picks the
    /// left-side joints when true and the right-side joints when false.
    /// </summary>
    public void RenderLeadWrist(HitData hitData)
    {
        bool isSwingDataCapture = false;
        if (hitData != null)
        {
            isSwingDataCapture = true;
        }
        if (isShowLeadWrist)
        {
            // Drawn only for the Swing and Swing_Softball data types. Any other data type hides
            // all three objects even with the flag on.
            if (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing ||
                MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball)
            {
                if (isSwingDataCapture)
                {
                    if (people != null)
                    {
                        // CurrentSwingUserInfo is read without a null check, so swing user info
                        // must be loaded before this path runs.
                        bool graspUp = people.CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle;
                        Transform handTransform = graspUp ? people.GetSkeleton(SkeletonType.LeftHand) :
                                                            people.GetSkeleton(SkeletonType.RightHand);
                        // All three objects share this anchor, 0.04 units along the hand joint's
                        // local up. For example, a hand at (0, 1, 0) with identity rotation gives
                        // (0, 1.04, 0).
                        Vector3 pos = handTransform.position + (handTransform.rotation * Vector3.up).normalized * 0.04f;
                        // The Club joint's local down axis is used as the shaft direction.
                        Vector3 clubVec = people.GetSkeleton(SkeletonType.Club).rotation * Vector3.down;

                        if (clubLineObj == null)
                        {
                            clubLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE2);
                            Common.AddChild(this.transform, clubLineObj.transform);
                            Transform[] TF = clubLineObj.GetComponentsInChildren<Transform>();
                            foreach (Transform t in TF)
                            {
                                t.gameObject.layer = people.IsMain ? 10 : 9;
                            }
                        }
                        if (clubLineObj != null)
                        {
                            if (!clubLineObj.activeSelf)
                            {
                                clubLineObj.SetActive(true);
                            }
                            // Each line maps its local up onto its direction and is scaled to 0.6
                            // along Y on every frame.
                            clubLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.up, clubVec.normalized);
                            clubLineObj.transform.position = pos;
                            clubLineObj.transform.localScale = new Vector3(1f, 0.6f, 1f);
                            this.SetBodyLineColor(clubLineObj);
                        }
                        // The forearm direction is the local right of the left forearm, or the
                        // local left of the right forearm.
                        Vector3 foreArmVec = graspUp ? people.GetSkeleton(SkeletonType.LeftForeArm).rotation * Vector3.right :
                                                       people.GetSkeleton(SkeletonType.RightForeArm).rotation * Vector3.left;
                        if (foreArmXLineObj == null)
                        {
                            foreArmXLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE2);
                            Common.AddChild(this.transform, foreArmXLineObj.transform);
                            Transform[] TF = foreArmXLineObj.GetComponentsInChildren<Transform>();
                            foreach (Transform t in TF)
                            {
                                t.gameObject.layer = people.IsMain ? 10 : 9;
                            }
                        }
                        if (foreArmXLineObj != null)
                        {
                            if (!foreArmXLineObj.activeSelf)
                            {
                                foreArmXLineObj.SetActive(true);
                            }
                            foreArmXLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.up, foreArmVec.normalized);
                            foreArmXLineObj.transform.position = pos;
                            foreArmXLineObj.transform.localScale = new Vector3(1f, 0.6f, 1f);
                            this.SetBodyLineColor(foreArmXLineObj);
                        }

                        if (leadWristSurfaceModel == null)
                        {
                            GameObject leadWristSurfaceObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_SURFACE);
                            Common.AddChild(this.transform, leadWristSurfaceObj.transform);
                            leadWristSurfaceModel = Common.GetComponet<SurfaceModel>(leadWristSurfaceObj);
                            Transform[] TF = leadWristSurfaceObj.GetComponentsInChildren<Transform>();
                            foreach (Transform t in TF)
                            {
                                t.gameObject.layer = people.IsMain ? 10 : 9;
                            }
                            // init must run before the first SetAngle. It is called only here,
                            // once, right after creation.
                            leadWristSurfaceModel.init();
                        }
                        if (leadWristSurfaceModel != null)
                        {
                            if (!leadWristSurfaceModel.gameObject.activeSelf)
                            {
                                leadWristSurfaceModel.gameObject.SetActive(true);
                            }
                            Vector3 clubVec4 = people.GetSkeleton(SkeletonType.Club).rotation * Vector3.down;
                            // LookRotation with -clubVec4 as forward and clubVec4 × foreArmVec as
                            // up points the arc's forward axis opposite the shaft. Its up axis is
                            // the normal of the plane that holds both directions.
                            Quaternion orientV5 = Quaternion.LookRotation(-clubVec4, Vector3.Cross(clubVec4, foreArmVec));
                            float angleV6 = 0f;
                            // The angle stays 0 while the player is recording on the Swing page.
                            // Otherwise it is the unsigned angle between forearm and shaft, from 0
                            // to 180 degrees.
                            if (people.playerState != PlayerState.Recording || MainUIContext.Instance.currentPage != PageType.Swing)
                            {
                                if (graspUp)
                                {
                                    Vector3 foreArmVec6 = people.GetSkeleton(SkeletonType.LeftForeArm).rotation * Vector3.right;
                                    angleV6 = Vector3.Angle(foreArmVec6, clubVec4);
                                }
                                else
                                {
                                    Vector3 foreArmVec7 = people.GetSkeleton(SkeletonType.RightForeArm).rotation * Vector3.left;
                                    angleV6 = Vector3.Angle(foreArmVec7, clubVec4);
                                }
                            }
                            // The arc is placed at the shared anchor, with 0.2 as the fixed third
                            // argument and the angle chosen above.
                            leadWristSurfaceModel.SetAngle(pos, orientV5, 0.2f, angleV6);
                            this.SetSurfaceColor(leadWristSurfaceModel);
                        }

                    }
                }
                else
                {
                    // Flag on but no hit data: all three objects are hidden. The surface is
                    // reached through its component, hence the null check.
                    SetActiveDown(clubLineObj);
                    SetActiveDown(foreArmXLineObj);
                    if (leadWristSurfaceModel != null)
                    {
                        SetActiveDown(leadWristSurfaceModel.gameObject);
                    }
                }
            }
            else
            {
                // Flag on but a data type other than Swing or Swing_Softball: all three objects
                // are hidden whatever the hit data holds.
                if (foreArmXLineObj != null && foreArmXLineObj.activeSelf)
                {
                    foreArmXLineObj.SetActive(false);
                }
                if (clubLineObj != null && clubLineObj.activeSelf)
                {
                    clubLineObj.SetActive(false);
                }
                if (leadWristSurfaceModel != null && leadWristSurfaceModel.gameObject.activeSelf)
                {
                    leadWristSurfaceModel.gameObject.SetActive(false);
                }

            }
        }
        else
        {
            if (foreArmXLineObj != null && foreArmXLineObj.activeSelf)
            {
                foreArmXLineObj.SetActive(false);
            }
            if (clubLineObj != null && clubLineObj.activeSelf)
            {
                clubLineObj.SetActive(false);
            }
            if (leadWristSurfaceModel != null && leadWristSurfaceModel.gameObject.activeSelf)
            {
                leadWristSurfaceModel.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Draws the lead upper-arm direction against a chest reference taken from Spine2, both from an
    /// anchor at the lead arm joint, with an arc for the angle between them.
    /// </summary>
    public void RenderLeadArmAdduction(HitData hitData)
    {
        bool isSwingDataCapture = false;
        if (hitData != null)
        {
            isSwingDataCapture = true;
        }
        if (isShowLeadArmAdduction)
        {
            if (isSwingDataCapture)
            {
                if (spine3XLineObj == null)
                {
                    spine3XLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE2);
                    Common.AddChild(this.transform, spine3XLineObj.transform);
                    Transform[] TF = spine3XLineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }
                if (armXLineObj == null)
                {
                    armXLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE2);
                    Common.AddChild(this.transform, armXLineObj.transform);
                    Transform[] TF = armXLineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }
                if (leadArmAdductionModel == null)
                {
                    GameObject leadArmAdductionObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_SURFACE);
                    Common.AddChild(this.transform, leadArmAdductionObj.transform);
                    leadArmAdductionModel = Common.GetComponet<SurfaceModel>(leadArmAdductionObj);
                    Transform[] TF = leadArmAdductionObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                    leadArmAdductionModel.init();
                }
                // grasp_ClubeStyle selects the side again. User info must be loaded here too,
                // since it is read without a null check.
                bool graspUp = people.CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle;
                Transform armTransform = graspUp ? people.GetSkeleton(SkeletonType.LeftArm) : people.GetSkeleton(SkeletonType.RightArm);
                // Anchor 0.04 units along the arm joint's local up, shared by both lines and the
                // arc.
                Vector3 pos = armTransform.position + (armTransform.rotation * Vector3.up).normalized * 0.04f;
                // The chest reference is Spine2's local right when graspUp is true and its local
                // left otherwise.
                Vector3 spine3Vec = people.GetSkeleton(SkeletonType.Spine2).rotation * (graspUp ? Vector3.right : Vector3.left);
                if (spine3XLineObj != null)
                {
                    if (!spine3XLineObj.activeSelf)
                    {
                        spine3XLineObj.SetActive(true);
                    }
                    spine3XLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.up, spine3Vec.normalized);
                    spine3XLineObj.transform.position = pos;
                    spine3XLineObj.transform.localScale = new Vector3(1f, 0.6f, 1f);
                    this.SetBodyLineColor(spine3XLineObj);
                }
                // The arm direction is the left arm's local left or the right arm's local right.
                // Together with the Spine2 axis above, switching graspUp mirrors both vectors.
                Vector3 armVec = graspUp ? people.GetSkeleton(SkeletonType.LeftArm).rotation * Vector3.left :
                                           people.GetSkeleton(SkeletonType.RightArm).rotation * Vector3.right;
                if (armXLineObj != null)
                {
                    if (!armXLineObj.activeSelf)
                    {
                        armXLineObj.SetActive(true);
                    }
                    armXLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.up, armVec.normalized);
                    armXLineObj.transform.position = pos;
                    armXLineObj.transform.localScale = new Vector3(1f, 0.6f, 1f);
                    this.SetBodyLineColor(armXLineObj);
                }

                if (leadArmAdductionModel != null)
                {
                    if (!leadArmAdductionModel.gameObject.activeSelf)
                    {
                        leadArmAdductionModel.gameObject.SetActive(true);
                    }
                    // Built the same way as the wrist arc: forward opposite armVec and up along
                    // the normal of the arm-and-chest plane.
                    Quaternion orientV5 = Quaternion.LookRotation(-armVec, Vector3.Cross(armVec, spine3Vec));
                    // Unsigned angle from 0 to 180. For example, chest (1, 0, 0) and arm (0, -1,
                    // 0) give 90 degrees, and an arm along the chest axis gives 0. No recording
                    // check applies here.
                    float angleV6 = Vector3.Angle(spine3Vec, armVec);
                    leadArmAdductionModel.SetAngle(pos, orientV5, 0.2f, angleV6);
                    this.SetSurfaceColor(leadArmAdductionModel);
                }
            }
            else
            {
                // Without hit data the three objects are hidden and kept for reuse.
                SetActiveDown(spine3XLineObj);
                SetActiveDown(armXLineObj);
                if (leadArmAdductionModel != null)
                {
                    SetActiveDown(leadArmAdductionModel.gameObject);
                }
            }
        }
        else
        {
            if (armXLineObj != null && armXLineObj.activeSelf)
            {
                armXLineObj.SetActive(false);
            }
            if (spine3XLineObj != null && spine3XLineObj.activeSelf)
            {
                spine3XLineObj.SetActive(false);
            }
            if (leadArmAdductionModel != null && leadArmAdductionModel.gameObject.activeSelf)
            {
                leadArmAdductionModel.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Trail-side counterpart of RenderLeadWrist. It uses the hand on the other side and compares
    /// the forearm against an axis across the hand (closureFaceVec) instead of the club. It is not
    /// limited to particular data types.
    /// </summary>
    public void RenderTrailWrist(HitData hitData)
    {
        bool isSwingDataCapture = false;
        if (hitData != null)
        {
            isSwingDataCapture = true;
        }
        if (isShowTrailWirst)
        {
            if (isSwingDataCapture)
            {
                if (people != null)
                {
                    // Here graspUp picks the right hand, the opposite of the lead wrist. User info
                    // must be loaded.
                    bool graspUp = people.CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle;
                    Transform handTransform = graspUp ? people.GetSkeleton(SkeletonType.RightHand) :
                                                        people.GetSkeleton(SkeletonType.LeftHand);
                    Vector3 pos = handTransform.position + (handTransform.rotation * Vector3.up).normalized * 0.04f;
                    // The hand's local right when graspUp is true, its local left otherwise. The
                    // hand line points along this axis.
                    Vector3 closureFaceVec = handTransform.rotation * (graspUp ? Vector3.right : Vector3.left);

                    if (handLineObj == null)
                    {
                        handLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE2);
                        Common.AddChild(this.transform, handLineObj.transform);
                        Transform[] handTF = handLineObj.GetComponentsInChildren<Transform>();
                        foreach (Transform t in handTF)
                        {
                            t.gameObject.layer = people.IsMain ? 10 : 9;
                        }
                    }
                    if (handLineObj != null)
                    {
                        if (!handLineObj.activeSelf)
                        {
                            handLineObj.SetActive(true);
                        }
                        handLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.up, closureFaceVec.normalized);
                        handLineObj.transform.position = pos;
                        handLineObj.transform.localScale = new Vector3(1f, 0.6f, 1f);
                        this.SetBodyLineColor(handLineObj);
                    }

                    // The trail forearm direction is the right forearm's local left or the left
                    // forearm's local right.
                    Vector3 foreArmVec = graspUp ? people.GetSkeleton(SkeletonType.RightForeArm).rotation * Vector3.left :
                                                   people.GetSkeleton(SkeletonType.LeftForeArm).rotation * Vector3.right;
                    if (foreArmLineObj == null)
                    {
                        foreArmLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE2);
                        Common.AddChild(this.transform, foreArmLineObj.transform);
                        Transform[] TF = foreArmLineObj.GetComponentsInChildren<Transform>();
                        foreach (Transform t in TF)
                        {
                            t.gameObject.layer = people.IsMain ? 10 : 9;
                        }
                    }
                    if (foreArmLineObj != null)
                    {
                        if (!foreArmLineObj.activeSelf)
                        {
                            foreArmLineObj.SetActive(true);
                        }
                        foreArmLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.up, foreArmVec.normalized);
                        foreArmLineObj.transform.position = pos;
                        foreArmLineObj.transform.localScale = new Vector3(1f, 0.6f, 1f);
                        this.SetBodyLineColor(foreArmLineObj);
                    }

                    if (trailWristSurfaceModel == null)
                    {
                        GameObject trailWristSurfaceObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_SURFACE);
                        Common.AddChild(this.transform, trailWristSurfaceObj.transform);
                        trailWristSurfaceModel = Common.GetComponet<SurfaceModel>(trailWristSurfaceObj);
                        Transform[] TF = trailWristSurfaceObj.GetComponentsInChildren<Transform>();
                        foreach (Transform t in TF)
                        {
                            t.gameObject.layer = people.IsMain ? 10 : 9;
                        }
                        trailWristSurfaceModel.init();
                    }
                    if (trailWristSurfaceModel != null)
                    {
                        if (!trailWristSurfaceModel.gameObject.activeSelf)
                        {
                            trailWristSurfaceModel.gameObject.SetActive(true);
                        }
                        // Recomputes the same hand axis as closureFaceVec from the same joint, so
                        // the arc and the hand line agree.
                        Vector3 closureFaceVec9 = graspUp ? people.GetSkeleton(SkeletonType.RightHand).rotation * Vector3.right :
                                                            people.GetSkeleton(SkeletonType.LeftHand).rotation * Vector3.left;
                        // Forward axis opposite the hand axis, with up along the normal of the
                        // plane formed by the hand axis and the forearm.
                        Quaternion orientV5 = Quaternion.LookRotation(-closureFaceVec9, Vector3.Cross(closureFaceVec9, foreArmVec));
                        float angleV6 = 0f;
                        // The angle is forced to 0 whenever the player is recording, on any page,
                        // while the lead wrist also requires the Swing page.
                        if (people.playerState != PlayerState.Recording)
                        {
                            if (graspUp)
                            {
                                Vector3 foreArmVec10 = people.GetSkeleton(SkeletonType.RightForeArm).rotation * Vector3.left;
                                angleV6 = Vector3.Angle(foreArmVec10, closureFaceVec9);
                            }
                            else
                            {
                                Vector3 foreArmVec10 = people.GetSkeleton(SkeletonType.LeftForeArm).rotation * Vector3.right;
                                angleV6 = Vector3.Angle(foreArmVec10, closureFaceVec9);
                            }
                        }
                        // The arc shares the hand anchor with both lines and uses 0.2 as its fixed
                        // third argument.
                        trailWristSurfaceModel.SetAngle(pos, orientV5, 0.2f, angleV6);
                        this.SetSurfaceColor(trailWristSurfaceModel);
                    }
                }
            }
            else
            {
                SetActiveDown(handLineObj);
                SetActiveDown(foreArmLineObj);
                if (trailWristSurfaceModel != null)
                {
                    SetActiveDown(trailWristSurfaceModel.gameObject);
                }
            }
        }
        else
        {
            if (foreArmLineObj != null && foreArmLineObj.activeSelf)
            {
                foreArmLineObj.SetActive(false);
            }
            if (handLineObj != null && handLineObj.activeSelf)
            {
                handLineObj.SetActive(false);
            }
            if (trailWristSurfaceModel != null && trailWristSurfaceModel.gameObject.activeSelf)
            {
                trailWristSurfaceModel.gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Trail-side version of the lead arm adduction guide. It uses the arm joint on the other side,
    /// with the Spine2 and arm axes mirrored from the lead version.
    /// </summary>
    public void RenderTrailArmAdduction(HitData hitData)
    {
        bool isSwingDataCapture = false;
        if (hitData != null)
        {
            isSwingDataCapture = true;
        }
        if (isShowTrailArmAdduction)
        {
            if (isSwingDataCapture)
            {
                if (spine3LineObj == null)
                {
                    spine3LineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE2);
                    Common.AddChild(this.transform, spine3LineObj.transform);
                    Transform[] TF = spine3LineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }
                if (armLineObj == null)
                {
                    armLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE2);
                    Common.AddChild(this.transform, armLineObj.transform);
                    Transform[] TF = armLineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }
                if (trailArmAdductionModel == null)
                {
                    GameObject trailArmAdductionObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_SURFACE);
                    Common.AddChild(this.transform, trailArmAdductionObj.transform);
                    trailArmAdductionModel = Common.GetComponet<SurfaceModel>(trailArmAdductionObj);
                    Transform[] TF = trailArmAdductionObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                    trailArmAdductionModel.init();
                }
                bool graspUp = people.CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle;
                // Right arm when graspUp is true, left arm otherwise, the reverse of the lead
                // version.
                Transform armTransform = graspUp ? people.GetSkeleton(SkeletonType.RightArm) : people.GetSkeleton(SkeletonType.LeftArm);
                // Anchor 0.04 units along the chosen arm joint's local up.
                Vector3 pos = armTransform.position + (armTransform.rotation * Vector3.up).normalized * 0.04f;
                // The chest reference is Spine2's local left when graspUp is true and its local
                // right otherwise.
                Vector3 spine3Vec = people.GetSkeleton(SkeletonType.Spine2).rotation * (graspUp ? Vector3.left : Vector3.right);
                if (spine3LineObj != null)
                {
                    if (!spine3LineObj.activeSelf)
                    {
                        spine3LineObj.SetActive(true);
                    }
                    spine3LineObj.transform.rotation = Quaternion.FromToRotation(Vector3.up, spine3Vec.normalized);
                    spine3LineObj.transform.position = pos;
                    spine3LineObj.transform.localScale = new Vector3(1f, 0.6f, 1f);
                    this.SetBodyLineColor(spine3LineObj);
                }

                // armVec is read from armTransform directly: its local right when graspUp is true,
                // its local left otherwise.
                Vector3 armVec = graspUp ? armTransform.rotation * Vector3.right :
                                           armTransform.rotation * Vector3.left;
                if (armLineObj != null)
                {
                    if (!armLineObj.activeSelf)
                    {
                        armLineObj.SetActive(true);
                    }
                    armLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.up, armVec.normalized);
                    armLineObj.transform.position = pos;
                    armLineObj.transform.localScale = new Vector3(1f, 0.6f, 1f);
                    this.SetBodyLineColor(armLineObj);
                }

                if (trailArmAdductionModel != null)
                {
                    if (!trailArmAdductionModel.gameObject.activeSelf)
                    {
                        trailArmAdductionModel.gameObject.SetActive(true);
                    }
                    // The arc is oriented from armVec and spine3Vec exactly as on the lead side.
                    Quaternion orientV5 = Quaternion.LookRotation(-armVec, Vector3.Cross(armVec, spine3Vec));
                    // Unsigned angle between the chest reference and the arm, from 0 to 180
                    // degrees.
                    float angleV6 = Vector3.Angle(spine3Vec, armVec);
                    trailArmAdductionModel.SetAngle(pos, orientV5, 0.2f, angleV6);
                    this.SetSurfaceColor(trailArmAdductionModel);
                }
            }
            else
            {
                SetActiveDown(spine3LineObj);
                SetActiveDown(armLineObj);
                if (trailArmAdductionModel != null)
                {
                    SetActiveDown(trailArmAdductionModel.gameObject);
                }
            }
        }
        else
        {
            if (armLineObj != null && armLineObj.activeSelf)
            {
                armLineObj.SetActive(false);
            }
            if (spine3LineObj != null && spine3LineObj.activeSelf)
            {
                spine3LineObj.SetActive(false);
            }
            if (trailArmAdductionModel != null && trailArmAdductionModel.gameObject.activeSelf)
            {
                trailArmAdductionModel.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Draws two lines from an anchor near the lead forearm joint, one along the forearm and one
    /// along the upper arm, and an arc for the angle between them.
    /// </summary>
    public void RenderLeadElbowAngle(HitData hitData)
    {
        bool isSwingDataCapture = false;
        if (hitData != null)
        {
            isSwingDataCapture = true;
        }
        if (isShowLeadElbowAngle)
        {
            if (isSwingDataCapture)
            {
                if (LeadForearmLineObj == null)
                {
                    LeadForearmLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE2);
                    Common.AddChild(this.transform, LeadForearmLineObj.transform);
                    Transform[] TF = LeadForearmLineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }
                if (LeadArmLineObj == null)
                {
                    LeadArmLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE2);
                    Common.AddChild(this.transform, LeadArmLineObj.transform);
                    Transform[] TF = LeadArmLineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }
                if (leadElbowAngleModel == null)
                {
                    GameObject leadElbowAngleObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_SURFACE);
                    Common.AddChild(this.transform, leadElbowAngleObj.transform);
                    leadElbowAngleModel = Common.GetComponet<SurfaceModel>(leadElbowAngleObj);
                    Transform[] TF = leadElbowAngleObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                    leadElbowAngleModel.init();
                }
                // grasp_ClubeStyle picks the left arm chain when true and the right arm chain when
                // false. User info must be loaded.
                bool graspUp = people.CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle;
                Transform foreArmTransform = graspUp ? people.GetSkeleton(SkeletonType.LeftForeArm) : people.GetSkeleton(SkeletonType.RightForeArm);
                // The anchor is 0.04 units along the forearm joint's local up. Both lines and the
                // arc start here.
                Vector3 foreArmPos = foreArmTransform.position + (foreArmTransform.rotation * Vector3.up).normalized * 0.04f;
                // The forearm direction is the left forearm's local left or the right forearm's
                // local right.
                Vector3 foreArmVec = graspUp ? people.GetSkeleton(SkeletonType.LeftForeArm).rotation * Vector3.left :
                                   people.GetSkeleton(SkeletonType.RightForeArm).rotation * Vector3.right;
                Transform armTransform = graspUp ? people.GetSkeleton(SkeletonType.LeftArm) : people.GetSkeleton(SkeletonType.RightArm);
                Vector3 armPos = armTransform.position + (armTransform.rotation * Vector3.up).normalized * 0.04f;
                // The upper-arm direction is the left arm's local right or the right arm's local
                // left.
                Vector3 armVec = graspUp ? people.GetSkeleton(SkeletonType.LeftArm).rotation * Vector3.right :
                                   people.GetSkeleton(SkeletonType.RightArm).rotation * Vector3.left;
                if (LeadForearmLineObj != null)
                {
                    if (!LeadForearmLineObj.activeSelf)
                    {
                        LeadForearmLineObj.SetActive(true);
                    }
                    LeadForearmLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.up, foreArmVec.normalized);
                    LeadForearmLineObj.transform.position = foreArmPos;
                    LeadForearmLineObj.transform.localScale = new Vector3(1f, 0.6f, 1f);
                    SetBodyLineColor(LeadForearmLineObj);
                }
                if (LeadArmLineObj != null)
                {
                    if (!LeadArmLineObj.activeSelf)
                    {
                        LeadArmLineObj.SetActive(true);
                    }
                    LeadArmLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.up, armVec.normalized);
                    // The upper-arm line also starts at foreArmPos, not at the arm joint, so the
                    // two lines share one vertex.
                    LeadArmLineObj.transform.position = foreArmPos;
                    LeadArmLineObj.transform.localScale = new Vector3(1f, 0.6f, 1f);
                    SetBodyLineColor(LeadArmLineObj);
                }
                if (leadElbowAngleModel != null)
                {
                    if (!leadElbowAngleModel.gameObject.activeSelf)
                    {
                        leadElbowAngleModel.gameObject.SetActive(true);
                    }
                    // Forward opposite the forearm, with up normal to the forearm-and-upper-arm
                    // plane.
                    Quaternion orientV5 = Quaternion.LookRotation(-foreArmVec, Vector3.Cross(foreArmVec, armVec));
                    // Unsigned angle between the two directions, from 0 to 180. For example,
                    // perpendicular directions give 90.
                    float angleV6 = Vector3.Angle(foreArmVec, armVec);
                    leadElbowAngleModel.SetAngle(foreArmPos, orientV5, 0.2f, angleV6);
                    this.SetSurfaceColor(leadElbowAngleModel);
                }
            }
            else
            {
                // Without hit data all three objects are hidden but kept.
                SetActiveDown(LeadForearmLineObj);
                SetActiveDown(LeadArmLineObj);
                if (leadElbowAngleModel != null)
                {
                    SetActiveDown(leadElbowAngleModel.gameObject);
                }
            }
        }
        else
        {
            if (LeadForearmLineObj != null && LeadForearmLineObj.activeSelf)
            {
                LeadForearmLineObj.SetActive(false);
            }
            if (LeadArmLineObj != null && LeadArmLineObj.activeSelf)
            {
                LeadArmLineObj.SetActive(false);
            }
            if (leadElbowAngleModel != null && leadElbowAngleModel.gameObject.activeSelf)
            {
                leadElbowAngleModel.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Trail elbow version: the same layout as the lead elbow, with the joint sides and local axes
    /// mirrored.
    /// </summary>
    public void RenderTrailElbowAngle(HitData hitData)
    {
        bool isSwingDataCapture = false;
        if (hitData != null)
        {
            isSwingDataCapture = true;
        }
        if (isShowTrailElbowAngle)
        {
            if (isSwingDataCapture)
            {
                if (TrailForearmLineObj == null)
                {
                    TrailForearmLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE2);
                    Common.AddChild(this.transform, TrailForearmLineObj.transform);
                    Transform[] TF = TrailForearmLineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }
                if (TrailArmLineObj == null)
                {
                    TrailArmLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE2);
                    Common.AddChild(this.transform, TrailArmLineObj.transform);
                    Transform[] TF = TrailArmLineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }
                if (TrailElbowAngleModel == null)
                {
                    GameObject TrailElbowAngleObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_SURFACE);
                    Common.AddChild(this.transform, TrailElbowAngleObj.transform);
                    TrailElbowAngleModel = Common.GetComponet<SurfaceModel>(TrailElbowAngleObj);
                    Transform[] TF = TrailElbowAngleObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                    TrailElbowAngleModel.init();
                }
                // Here graspUp picks the right arm chain, the opposite of the lead elbow.
                bool graspUp = people.CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle;
                Transform foreArmTransform = graspUp ? people.GetSkeleton(SkeletonType.RightForeArm) : people.GetSkeleton(SkeletonType.LeftForeArm);
                Vector3 foreArmPos = foreArmTransform.position + (foreArmTransform.rotation * Vector3.up).normalized * 0.04f;
                // The forearm direction is the right forearm's local right or the left forearm's
                // local left.
                Vector3 foreArmVec = graspUp ? people.GetSkeleton(SkeletonType.RightForeArm).rotation * Vector3.right :
                                   people.GetSkeleton(SkeletonType.LeftForeArm).rotation * Vector3.left;
                Transform armTransform = graspUp ? people.GetSkeleton(SkeletonType.RightArm) : people.GetSkeleton(SkeletonType.LeftArm);
                Vector3 armPos = armTransform.position + (armTransform.rotation * Vector3.up).normalized * 0.04f;
                // The upper-arm direction is the right arm's local left or the left arm's local
                // right.
                Vector3 armVec = graspUp ? people.GetSkeleton(SkeletonType.RightArm).rotation * Vector3.left :
                                   people.GetSkeleton(SkeletonType.LeftArm).rotation * Vector3.right;
                if (TrailForearmLineObj != null)
                {
                    if (!TrailForearmLineObj.activeSelf)
                    {
                        TrailForearmLineObj.SetActive(true);
                    }
                    TrailForearmLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.up, foreArmVec.normalized);
                    TrailForearmLineObj.transform.position = foreArmPos;
                    TrailForearmLineObj.transform.localScale = new Vector3(1f, 0.6f, 1f);
                    SetBodyLineColor(TrailForearmLineObj);
                }
                if (TrailArmLineObj != null)
                {
                    if (!TrailArmLineObj.activeSelf)
                    {
                        TrailArmLineObj.SetActive(true);
                    }
                    TrailArmLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.up, armVec.normalized);
                    // As on the lead side, the upper-arm line starts at the forearm anchor.
                    TrailArmLineObj.transform.position = foreArmPos;
                    TrailArmLineObj.transform.localScale = new Vector3(1f, 0.6f, 1f);
                    SetBodyLineColor(TrailArmLineObj);
                }
                if (TrailElbowAngleModel != null)
                {
                    if (!TrailElbowAngleModel.gameObject.activeSelf)
                    {
                        TrailElbowAngleModel.gameObject.SetActive(true);
                    }
                    Quaternion orientV5 = Quaternion.LookRotation(-foreArmVec, Vector3.Cross(foreArmVec, armVec));
                    // Unsigned angle from 0 to 180 between the two directions, drawn at the shared
                    // anchor.
                    float angleV6 = Vector3.Angle(foreArmVec, armVec);
                    TrailElbowAngleModel.SetAngle(foreArmPos, orientV5, 0.2f, angleV6);
                    this.SetSurfaceColor(TrailElbowAngleModel);
                }
            }
            else
            {
                SetActiveDown(TrailForearmLineObj);
                SetActiveDown(TrailArmLineObj);
                if (TrailElbowAngleModel != null)
                {
                    SetActiveDown(TrailElbowAngleModel.gameObject);
                }
            }
        }
        else
        {
            if (TrailForearmLineObj != null && TrailForearmLineObj.activeSelf)
            {
                TrailForearmLineObj.SetActive(false);
            }
            if (TrailArmLineObj != null && TrailArmLineObj.activeSelf)
            {
                TrailArmLineObj.SetActive(false);
            }
            if (TrailElbowAngleModel != null && TrailElbowAngleModel.gameObject.activeSelf)
            {
                TrailElbowAngleModel.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Draws thigh and shin lines meeting at an anchor beside the lead knee, with an arc for the
    /// angle between them. Unlike most guides, it calls SetActive(true) on every frame without
    /// checking activeSelf first.
    /// </summary>
    public void RenderLeadKneeAngle(HitData hitData)
    {
        bool isSwingDataCapture = false;
        if (hitData != null)
        {
            isSwingDataCapture = true;
        }
        if (isShowLeadKneeAnlge)
        {
            if (isSwingDataCapture)
            {
                if (LeadUpLegLineObj == null)
                {
                    LeadUpLegLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE2);
                    Common.AddChild(this.transform, LeadUpLegLineObj.transform);
                    Transform[] TF = LeadUpLegLineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }
                if (LeadDownLegLineObj == null)
                {
                    LeadDownLegLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE2);
                    Common.AddChild(this.transform, LeadDownLegLineObj.transform);
                    Transform[] TF = LeadDownLegLineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }
                if (LeadKneeAngleModel == null)
                {
                    GameObject LeadKneeAngleObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_SURFACE);
                    Common.AddChild(this.transform, LeadKneeAngleObj.transform);
                    LeadKneeAngleModel = Common.GetComponet<SurfaceModel>(LeadKneeAngleObj);
                    Transform[] TF = LeadKneeAngleObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                    LeadKneeAngleModel.init();
                }

                // grasp_ClubeStyle picks the left leg when true and the right leg when false. User
                // info must be loaded.
                bool graspUp = people.CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle;
                Transform upLegTransform = graspUp ? people.GetSkeleton(SkeletonType.LeftUpLeg) : people.GetSkeleton(SkeletonType.RightUpLeg);
                Transform downLegTransform = graspUp ? people.GetSkeleton(SkeletonType.LeftLeg) : people.GetSkeleton(SkeletonType.RightLeg);
                // The anchor is 0.06 units from the lower-leg joint along its local left (graspUp)
                // or local right. For example, a joint at (0, 0.5, 0) with identity rotation and
                // graspUp gives (-0.06, 0.5, 0).
                Vector3 kneePos = downLegTransform.position + (downLegTransform.rotation * (graspUp ? Vector3.left : Vector3.right)).normalized * 0.06f;
                // The thigh direction is the upper-leg joint's local up on either side.
                Vector3 upLegVec = graspUp ? people.GetSkeleton(SkeletonType.LeftUpLeg).rotation * Vector3.up :
                                   people.GetSkeleton(SkeletonType.RightUpLeg).rotation * Vector3.up;
                if (LeadUpLegLineObj != null)
                {
                    LeadUpLegLineObj.SetActive(true);
                    // Maps the line's local up onto the thigh direction, so the line runs from the
                    // anchor along the thigh.
                    LeadUpLegLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.up, upLegVec.normalized);
                    LeadUpLegLineObj.transform.position = kneePos;
                    LeadUpLegLineObj.transform.localScale = new Vector3(1f, 0.6f, 1f);
                    SetBodyLineColor(LeadUpLegLineObj);
                }

                // The shin direction is the lower-leg joint's local down on either side.
                Vector3 downLegVec = graspUp ? people.GetSkeleton(SkeletonType.LeftLeg).rotation * Vector3.down :
                                   people.GetSkeleton(SkeletonType.RightLeg).rotation * Vector3.down;

                if (LeadDownLegLineObj != null)
                {
                    LeadDownLegLineObj.SetActive(true);
                    // FromToRotation(down, -downLegVec) sends the line's local down to the
                    // opposite of the shin direction, which leaves its local up along downLegVec.
                    // The line therefore runs from the anchor along the shin.
                    LeadDownLegLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.down, -downLegVec.normalized);
                    LeadDownLegLineObj.transform.position = kneePos;
                    // The shin line has a Y scale of 0.5, while the thigh line has 0.6.
                    LeadDownLegLineObj.transform.localScale = new Vector3(1f, 0.5f, 1f);
                    SetBodyLineColor(LeadDownLegLineObj);
                }
                if (LeadKneeAngleModel != null)
                {
                    LeadKneeAngleModel.gameObject.SetActive(true);
                    // Forward opposite the thigh direction, with up normal to the thigh-and-shin
                    // plane.
                    Quaternion orientV5 = Quaternion.LookRotation(-upLegVec, Vector3.Cross(upLegVec, downLegVec));
                    // Angle between the thigh's up and the shin's down. If both joints share one
                    // rotation the vectors are opposite and the angle is 180; a right-angle bend
                    // gives 90.
                    float angleV6 = Vector3.Angle(upLegVec, downLegVec);
                    LeadKneeAngleModel.SetAngle(kneePos, orientV5, 0.2f, angleV6);
                    this.SetSurfaceColor(LeadKneeAngleModel);
                }
            }
            else
            {
                SetActiveDown(LeadUpLegLineObj);
                SetActiveDown(LeadDownLegLineObj);
                if (LeadKneeAngleModel != null)
                {
                    SetActiveDown(LeadKneeAngleModel.gameObject);
                }
            }
        }
        else
        {
            // With the flag off the objects are hidden through SetActiveDown, just as in the
            // no-data case.
            SetActiveDown(LeadUpLegLineObj);
            SetActiveDown(LeadDownLegLineObj);
            if (LeadKneeAngleModel != null)
            {
                SetActiveDown(LeadKneeAngleModel.gameObject);
            }
        }
    }

    /// <summary>
    /// Trail knee version: the leg on the other side, with the anchor offset along local right when
    /// graspUp is true and local left otherwise.
    /// </summary>
    public void RenderTrailKneeAngle(HitData hitData)
    {
        bool isSwingDataCapture = false;
        if (hitData != null)
        {
            isSwingDataCapture = true;
        }
        if (isShowTrailKneeAnlge)
        {
            if (isSwingDataCapture)
            {
                if (TrailUpLegLineObj == null)
                {
                    TrailUpLegLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE2);
                    Common.AddChild(this.transform, TrailUpLegLineObj.transform);
                    Transform[] TF = TrailUpLegLineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }
                if (TrailDownLegLineObj == null)
                {
                    TrailDownLegLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE2);
                    Common.AddChild(this.transform, TrailDownLegLineObj.transform);
                    Transform[] TF = TrailDownLegLineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }
                if (TrailKneeAngleModel == null)
                {
                    GameObject TrailKneeAngleObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_SURFACE);
                    Common.AddChild(this.transform, TrailKneeAngleObj.transform);
                    TrailKneeAngleModel = Common.GetComponet<SurfaceModel>(TrailKneeAngleObj);
                    Transform[] TF = TrailKneeAngleObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                    TrailKneeAngleModel.init();
                }

                // Here graspUp picks the right leg, the opposite of the lead knee.
                bool graspUp = people.CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle;
                Transform upLegTransform = graspUp ? people.GetSkeleton(SkeletonType.RightUpLeg) : people.GetSkeleton(SkeletonType.LeftUpLeg);
                Transform downLegTransform = graspUp ? people.GetSkeleton(SkeletonType.RightLeg) : people.GetSkeleton(SkeletonType.LeftLeg);
                // Mirrored offset. For example, a joint at (0, 0.5, 0) with identity rotation and
                // graspUp gives (0.06, 0.5, 0).
                Vector3 kneePos = downLegTransform.position + (downLegTransform.rotation * (graspUp ? Vector3.right : Vector3.left)).normalized * 0.06f;
                Vector3 upLegVec = graspUp ? people.GetSkeleton(SkeletonType.RightUpLeg).rotation * Vector3.up :
                                   people.GetSkeleton(SkeletonType.LeftUpLeg).rotation * Vector3.up;
                if (TrailUpLegLineObj != null)
                {
                    TrailUpLegLineObj.SetActive(true);
                    TrailUpLegLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.up, upLegVec.normalized);
                    TrailUpLegLineObj.transform.position = kneePos;
                    TrailUpLegLineObj.transform.localScale = new Vector3(1f, 0.6f, 1f);
                    SetBodyLineColor(TrailUpLegLineObj);
                }

                Vector3 downLegVec = graspUp ? people.GetSkeleton(SkeletonType.RightLeg).rotation * Vector3.down :
                                   people.GetSkeleton(SkeletonType.LeftLeg).rotation * Vector3.down;

                if (TrailDownLegLineObj != null)
                {
                    TrailDownLegLineObj.SetActive(true);
                    TrailDownLegLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.down, -downLegVec.normalized);
                    TrailDownLegLineObj.transform.position = kneePos;
                    TrailDownLegLineObj.transform.localScale = new Vector3(1f, 0.5f, 1f);
                    SetBodyLineColor(TrailDownLegLineObj);
                }
                if (TrailKneeAngleModel != null)
                {
                    TrailKneeAngleModel.gameObject.SetActive(true);
                    Quaternion orientV5 = Quaternion.LookRotation(-upLegVec, Vector3.Cross(upLegVec, downLegVec));
                    // Same thigh-up against shin-down angle as the lead knee, placed at the trail
                    // anchor.
                    float angleV6 = Vector3.Angle(upLegVec, downLegVec);
                    TrailKneeAngleModel.SetAngle(kneePos, orientV5, 0.2f, angleV6);
                    this.SetSurfaceColor(TrailKneeAngleModel);
                }
            }
            else
            {
                SetActiveDown(TrailUpLegLineObj);
                SetActiveDown(TrailDownLegLineObj);
                if (TrailKneeAngleModel != null)
                {
                    SetActiveDown(TrailKneeAngleModel.gameObject);
                }
            }
        }
        else
        {
            SetActiveDown(TrailUpLegLineObj);
            SetActiveDown(TrailDownLegLineObj);
            if (TrailKneeAngleModel != null)
            {
                SetActiveDown(TrailKneeAngleModel.gameObject);
            }
        }
    }

    /// <summary>
    /// Draws one bar between the midpoints of the left and right thigh segments.
    /// </summary>
    public void RenderUpLegCenterLine(HitData hitData)
    {
        bool isSwingDataCapture = false;
        if (hitData != null)
        {
            isSwingDataCapture = true;
        }
        if (isShowUpLegCenterLine)
        {
            if (isSwingDataCapture)
            {
                if (upLegCenterLineObj == null)
                {
                    upLegCenterLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE);
                    Common.AddChild(this.transform, upLegCenterLineObj.transform);
                    Transform[] TF = upLegCenterLineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }

                // Reads both ends of each thigh segment from the live joints; hitData only
                // controls visibility.
                Vector3 leftPos = people.GetSkeleton(SkeletonType.LeftUpLeg).position;
                Vector3 leftDownPos = people.GetSkeleton(SkeletonType.LeftLeg).position;
                Vector3 rightPos = people.GetSkeleton(SkeletonType.RightUpLeg).position;
                Vector3 rightDownPos = people.GetSkeleton(SkeletonType.RightLeg).position;
                // topPos is halfway between RightLeg and RightUpLeg, and downPos is the same on
                // the left. For example, right joints at (0.2, 1, 0) and (0.2, 0.5, 0) give (0.2,
                // 0.75, 0).
                Vector3 topPos = rightDownPos + (rightPos - rightDownPos) / 2;
                Vector3 downPos = leftDownPos + (leftPos - leftDownPos) / 2;
                if (upLegCenterLineObj != null)
                {
                    if (!upLegCenterLineObj.activeSelf)
                    {
                        upLegCenterLineObj.SetActive(true);
                    }
                    // The bar's X axis points from the left midpoint to the right one.
                    upLegCenterLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.right, (topPos - downPos).normalized);
                    // Centred between the two midpoints. With a left midpoint of (-0.2, 0.75, 0)
                    // and the example above, the centre is (0, 0.75, 0).
                    upLegCenterLineObj.transform.position = downPos + (topPos - downPos) / 2;
                    this.SetBodyLineColor(upLegCenterLineObj);
                }
            }
            else
            {
                SetActiveDown(upLegCenterLineObj);
            }
        }
        else
        {
            if (upLegCenterLineObj != null && upLegCenterLineObj.activeSelf)
            {
                upLegCenterLineObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Places a bar at Spine2 using that joint's rotation combined with a fixed turn, so the bar
    /// turns with the joint instead of spanning two points.
    /// </summary>
    public void RenderRibcageForwardLine(HitData hitData)
    {
        bool isSwingDataCapture = false;
        if (hitData != null)
        {
            isSwingDataCapture = true;
        }
        if (isShowRibcageForwardTiltLine)
        {
            if (isSwingDataCapture)
            {
                if (ribcageForwardLineObj == null)
                {
                    ribcageForwardLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE);
                    Common.AddChild(this.transform, ribcageForwardLineObj.transform);
                    Transform[] TF = ribcageForwardLineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }

                Vector3 spine2Pos = people.GetSkeleton(SkeletonType.Spine2).position;
                if (ribcageForwardLineObj != null)
                {
                    if (!ribcageForwardLineObj.activeSelf)
                    {
                        ribcageForwardLineObj.SetActive(true);
                    }
                    // Multiplying on the right applies the -90 degree Y turn in Spine2's local
                    // frame before its world rotation, so the bar sits a quarter turn around the
                    // joint's own Y axis.
                    ribcageForwardLineObj.transform.rotation = people.GetSkeleton(SkeletonType.Spine2).rotation * Quaternion.Euler(new Vector3(0f, -90f, 0f));
                    ribcageForwardLineObj.transform.position = spine2Pos;
                    this.SetBodyLineColor(ribcageForwardLineObj);
                }
            }
            else
            {
                SetActiveDown(ribcageForwardLineObj);
            }
        }
        else
        {
            if (ribcageForwardLineObj != null && ribcageForwardLineObj.activeSelf)
            {
                ribcageForwardLineObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hip version of the forward bar, anchored at the Hips joint with the same -90 degree local Y
    /// turn. The local named spine2Pos holds the Hips position here.
    /// </summary>
    public void RenderHipForwardLine(HitData hitData)
    {
        bool isSwingDataCapture = false;
        if (hitData != null)
        {
            isSwingDataCapture = true;
        }
        if (isShowHipForwardTiltLine)
        {
            if (isSwingDataCapture)
            {
                if (hipForwardLineObj == null)
                {
                    hipForwardLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE);
                    Common.AddChild(this.transform, hipForwardLineObj.transform);
                    Transform[] TF = hipForwardLineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }

                Vector3 spine2Pos = people.GetSkeleton(SkeletonType.Hips).position;
                if (hipForwardLineObj != null)
                {
                    if (!hipForwardLineObj.activeSelf)
                    {
                        hipForwardLineObj.SetActive(true);
                    }
                    // The rotation follows Hips the same way the ribcage bar follows Spine2.
                    hipForwardLineObj.transform.rotation = people.GetSkeleton(SkeletonType.Hips).rotation * Quaternion.Euler(new Vector3(0f, -90f, 0f));
                    hipForwardLineObj.transform.position = spine2Pos;
                    this.SetBodyLineColor(hipForwardLineObj);
                }
            }
            else
            {
                SetActiveDown(hipForwardLineObj);
            }
        }
        else
        {
            if (hipForwardLineObj != null && hipForwardLineObj.activeSelf)
            {
                hipForwardLineObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Head version of the forward bar, anchored at the Head joint with the same local turn.
    /// </summary>
    public void RenderHeadForwardLine(HitData hitData)
    {
        bool isSwingDataCapture = false;
        if (hitData != null)
        {
            isSwingDataCapture = true;
        }
        if (isShowHeadForwardTiltLine)
        {
            if (isSwingDataCapture)
            {
                if (headForwardLineObj == null)
                {
                    headForwardLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE);
                    Common.AddChild(this.transform, headForwardLineObj.transform);
                    Transform[] TF = headForwardLineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }

                Vector3 spine2Pos = people.GetSkeleton(SkeletonType.Head).position;
                if (headForwardLineObj != null)
                {
                    if (!headForwardLineObj.activeSelf)
                    {
                        headForwardLineObj.SetActive(true);
                    }
                    // The bar's orientation is the Head joint's rotation followed by a -90 degree
                    // turn about its local Y.
                    headForwardLineObj.transform.rotation = people.GetSkeleton(SkeletonType.Head).rotation * Quaternion.Euler(new Vector3(0f, -90f, 0f));
                    headForwardLineObj.transform.position = spine2Pos;
                    this.SetBodyLineColor(headForwardLineObj);
                }
            }
            else
            {
                SetActiveDown(headForwardLineObj);
            }
        }
        else
        {
            if (headForwardLineObj != null && headForwardLineObj.activeSelf)
            {
                headForwardLineObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Draws a base line through two joints of the Idle frame, flattened to height 0, and a change
    /// line between the current feet. The change line is extended 1.1 units past the far foot when
    /// the intersection helper returns a non-zero point.
    /// </summary>
    public void RenderStrideLine(HitData hitData)
    {
        bool isSwingDataCapture = false;
        // Drawing needs both club data and hit data. Either one being null hides both lines.
        if (people.CurrentSwingClubData != null && hitData != null)
        {
            isSwingDataCapture = true;
        }
        if (isShowStride)
        {
            if (isSwingDataCapture)
            {
                if (stride_BaseLineObj == null)
                {
                    stride_BaseLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_StrideLine);
                    Common.AddChild(this.transform, stride_BaseLineObj.transform);
                    Transform[] TF = stride_BaseLineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                    // The 100 X scale is applied once at creation, so the base line reads as a
                    // long reference line. Later frames only move and rotate it.
                    stride_BaseLineObj.transform.localScale = new Vector3(100, 1, 1);
                }
                if (stride_ChangeLineObj == null)
                {
                    stride_ChangeLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_StrideLine);
                    Common.AddChild(this.transform, stride_ChangeLineObj.transform);
                    Transform[] TF = stride_ChangeLineObj.GetComponentsInChildren<Transform>();
                    foreach (Transform t in TF)
                    {
                        t.gameObject.layer = people.IsMain ? 10 : 9;
                    }
                }

                // The Impact positions default to zero. If no valid Idle index exists they stay
                // zero, the base line keeps its last transform, and the intersection test receives
                // a zero-length first segment.
                Vector3 startBasePos = Vector3.one;
                Vector3 endBasePos = Vector3.one;
                Vector3 startImpactPos = Vector3.zero;
                Vector3 endImpactPos = Vector3.zero;
                if (stride_BaseLineObj != null)
                {
                    if (people.CurrentSwingClubData != null)
                    {
                        if (!stride_BaseLineObj.activeSelf)
                        {
                            stride_BaseLineObj.SetActive(true);
                        }
                        // Requires HitStates to contain Idle with a non-negative index. That index
                        // selects a frame from CurrentSwingClubData.hitData, separate from the
                        // frame passed in.
                        if (people.HitStates != null && people.HitStates.ContainsKey(HitState.Idle) && people.HitStates[HitState.Idle] >= 0)
                        {
                            int baseIndex = people.HitStates[HitState.Idle];
                            HitData hitDataBase = people.CurrentSwingClubData.hitData[baseIndex];
                            // Entries 6 and 3 of that frame's skeletonsData are the two end points
                            // of the base line.
                            startImpactPos = hitDataBase.skeletonsData[6].position;
                            endImpactPos = hitDataBase.skeletonsData[3].position;
                            // Y is zeroed so that the line lies flat at height 0.
                            startImpactPos = new Vector3(startImpactPos.x, 0f, startImpactPos.z);
                            endImpactPos = new Vector3(endImpactPos.x, 0f, endImpactPos.z);
                            startBasePos = endImpactPos - startImpactPos;
                            // Rotated so its X axis runs from the first point to the second, and
                            // centred on their midpoint.
                            stride_BaseLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.right, (endImpactPos - startImpactPos).normalized);
                            stride_BaseLineObj.transform.position = startImpactPos + (endImpactPos - startImpactPos) / 2f;
                        }
                    }
                    else
                    {
                        SetActiveDown(stride_BaseLineObj);
                    }
                }

                // The current feet come from the live joints and are flattened the same way below.
                Vector3 leftPos = people.GetSkeleton(SkeletonType.LeftFoot).position;
                Vector3 rightPos = people.GetSkeleton(SkeletonType.RightFoot).position;
                Vector3 startChangePos = Vector3.zero;
                Vector3 endChangePos = Vector3.zero;
                // User info must be loaded here, since its grip setting orders the two feet.
                bool graspUp = people.CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle;
                // With graspUp the segment runs from the right foot to the left foot, otherwise
                // from left to right. This order sets which end the line is extended past.
                if (graspUp)
                {
                    startChangePos = new Vector3(rightPos.x, 0, rightPos.z);
                    endChangePos = new Vector3(leftPos.x, 0, leftPos.z);
                }
                else
                {
                    startChangePos = new Vector3(leftPos.x, 0, leftPos.z);
                    endChangePos = new Vector3(rightPos.x, 0, rightPos.z);
                }

                endBasePos = endChangePos - startChangePos;

                if (stride_ChangeLineObj != null)
                {
                    if (!stride_ChangeLineObj.activeSelf)
                    {
                        stride_ChangeLineObj.SetActive(true);
                    }
                    bool isCrosswise = false;
                    // Both segments are compared in the X-Z plane, with world Z passed as the
                    // Vector2's Y.
                    Vector2 intersectionPoint = BodyLineUtils.GetIntersection(
                        new Vector2(startImpactPos.x, startImpactPos.z),
                        new Vector2(endImpactPos.x, endImpactPos.z),
                        new Vector2(startChangePos.x, startChangePos.z),
                        new Vector2(endChangePos.x, endChangePos.z),
                        ref isCrosswise
                        );
                    // Any non-zero result is treated as an intersection. The point is turned back
                    // into a world position at height 0.
                    if (intersectionPoint != Vector2.zero)
                    {
                        Vector3 interPos = new Vector3(intersectionPoint.x, 0f, intersectionPoint.y);
                        Vector3 intersectionStart = Vector3.zero;
                        Vector3 intersectionEnd = Vector3.zero;
                        Vector3 startTmp = Vector3.zero;
                        Vector3 endTmp = Vector3.zero;
                        intersectionStart = startChangePos;
                        intersectionEnd = endChangePos;
                        startTmp = intersectionStart;
                        // endTmp extends the foot segment 1.1 units beyond its end. For example,
                        // feet 0.5 apart along X starting at the origin give endTmp (1.6, 0, 0).
                        endTmp = intersectionStart + (intersectionEnd - intersectionStart).normalized * (1.1f + Vector3.Distance(intersectionEnd, intersectionStart));
                        stride_ChangeLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.right, (endTmp - startTmp).normalized);
                        stride_ChangeLineObj.transform.position = startTmp + (endTmp - startTmp) / 2f;
                        // In that example the line is centred at (0.8, 0, 0) with an X scale of
                        // 1.6, the full extended length.
                        stride_ChangeLineObj.transform.localScale = new Vector3(Vector3.Distance(endTmp, startTmp), 1, 1);
                    }
                    else
                    {
                        // Without an intersection the line points from one foot to the other and
                        // is centred on their midpoint.
                        stride_ChangeLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.right, (endChangePos - startChangePos).normalized);
                        stride_ChangeLineObj.transform.position = startChangePos + (endChangePos - startChangePos) / 2f;
                        // The scale goes back to 1 here, so the length is the prefab's own and not
                        // the distance between the feet.
                        stride_ChangeLineObj.transform.localScale = new Vector3(1, 1, 1);
                    }
                }
            }
            else
            {
                // Flag on but club data or hit data missing: both stride lines are hidden.
                SetActiveDown(stride_ChangeLineObj);
                SetActiveDown(stride_BaseLineObj);
            }
        }
        else
        {
            // Flag off: both lines are hidden through SetActiveDown, which tolerates lines that
            // were never created.
            SetActiveDown(stride_ChangeLineObj);
            SetActiveDown(stride_BaseLineObj);
        }
    }

    /// <summary>
    /// Shared helper for two-joint bars. It creates lineObj on first use, and the ref argument lets
    /// the caller's field receive the new instance. It then centres the bar between the joints with
    /// its X axis pointing from type1 to type2; the caller sets the scale.
    /// </summary>
    public void RenderLine(SkeletonType type1, SkeletonType type2, ref GameObject lineObj, HitData hitData)
    {
        bool isSwingDataCapture = false;
        if (hitData != null)
        {
            isSwingDataCapture = true;
        }
        if (isSwingDataCapture)
        {
            if (lineObj == null)
            {
                // New bars use the IP_BODYLINE resource and are parented under this transform.
                lineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE);
                Common.AddChild(this.transform, lineObj.transform);
                Transform[] TF = lineObj.GetComponentsInChildren<Transform>();
                foreach (Transform t in TF)
                {
                    // The layer is 10 for the main People instance and 9 otherwise, set once at
                    // creation.
                    t.gameObject.layer = people.IsMain ? 10 : 9;
                }
            }

            // Joint positions come from people.GetSkeleton. hitData only controls visibility.
            Vector3 startPos = people.GetSkeleton(type1).position;
            Vector3 endPos = people.GetSkeleton(type2).position;
            if (lineObj != null)
            {
                if (!lineObj.activeSelf)
                {
                    lineObj.SetActive(true);
                }
                // For example, joints at (-0.2, 1.4, 0) and (0.2, 1.4, 0) point along +X, so the
                // rotation is identity and the position is (0, 1.4, 0).
                lineObj.transform.rotation = Quaternion.FromToRotation(Vector3.right, (endPos - startPos).normalized);
                lineObj.transform.position = startPos + (endPos - startPos) / 2f;
                this.SetBodyLineColor(lineObj);
            }

        }
        else
        {
            // Without hit data the bar is hidden and stays in the caller's field.
            SetActiveDown(lineObj);
        }
    }

    /// <summary>
    /// Colours the first MeshRenderer found in a line's hierarchy. It is red while training
    /// playback reports the pose out of range, and originBodyLineColor otherwise.
    /// </summary>
    void SetBodyLineColor(GameObject lineObj)
    {
        // Reading Renderer.material gives this renderer its own material instance, so recolouring
        // one guide leaves other guides built from the same prefab unchanged.
        MeshRenderer meshRenderer = lineObj.GetComponentInChildren<MeshRenderer>();
        // Objects without a renderer are skipped without any error.
        if (meshRenderer == null || meshRenderer.material == null)
        {
            return;
        }
        // Only the Play training state can switch a line to red; any other state restores the
        // default.
        if(MainUIContext.Instance.PlayerTrainState == PlayerTrainState.Play)
        {
            if (TrainActionView.isOutRange)
            {
                // The colour is compared before assigning, so the material is written only when
                // the state changes.
                if(meshRenderer.material.color != Color.red)
                {
                    meshRenderer.material.color = Color.red;
                }
            }
            else
            {
                if (meshRenderer.material.color != originBodyLineColor)
                {
                    meshRenderer.material.color = originBodyLineColor;
                }
            }
        }
        else
        {
            if (meshRenderer.material.color != originBodyLineColor)
            {
                meshRenderer.material.color = originBodyLineColor;
            }
        }

    }

    /// <summary>
    /// Same rule for shadow triangles, using alarmTriangleColor and originTriangleColor, which
    /// share an alpha of 35/255.
    /// </summary>
    void SetTriangleColor(GameObject triangle)
    {
        MeshRenderer meshRenderer = triangle.GetComponentInChildren<MeshRenderer>();
        if (meshRenderer == null || meshRenderer.material == null)
        {
            return;
        }
        // Out of range during Play gives red; every other case restores the default triangle
        // colour.
        if (MainUIContext.Instance.PlayerTrainState == PlayerTrainState.Play)
        {
            if (TrainActionView.isOutRange)
            {
                if (meshRenderer.material.color != alarmTriangleColor)
                {
                    meshRenderer.material.color = alarmTriangleColor;
                }
            }
            else
            {
                if (meshRenderer.material.color != originTriangleColor)
                {
                    meshRenderer.material.color = originTriangleColor;
                }
            }
        }
        else
        {
            if (meshRenderer.material.color != originTriangleColor)
            {
                meshRenderer.material.color = originTriangleColor;
            }
        }
    }

    /// <summary>
    /// Applies the colour rule to every panel in surfaceModel.panelArray. Panels without a renderer
    /// are skipped instead of stopping the loop.
    /// </summary>
    void SetSurfaceColor(SurfaceModel surfaceModel)
    {
        if (MainUIContext.Instance.PlayerTrainState == PlayerTrainState.Play)
        {
            for (int i = 0; i < surfaceModel.panelArray.Length; i++)
            {
                // GetComponent looks only on the panel itself, unlike the line and triangle
                // helpers, which search the children.
                MeshRenderer meshRenderer = surfaceModel.panelArray[i].GetComponent<MeshRenderer>();
                if (meshRenderer == null || meshRenderer.material == null)
                {
                    continue;
                }
                // Out of range during Play switches each panel to alarmSurfaceColor, otherwise to
                // originSurfaceColor.
                if (TrainActionView.isOutRange)
                {
                    if(meshRenderer.material.color!= alarmSurfaceColor)
                    {
                        meshRenderer.material.color = alarmSurfaceColor;
                    }
                }
                else
                {
                    if (meshRenderer.material.color != originSurfaceColor)
                    {
                        meshRenderer.material.color = originSurfaceColor;
                    }
                }
            }
        }
        else
        {
            // Outside the Play state every panel returns to originSurfaceColor.
            for (int i = 0; i < surfaceModel.panelArray.Length; i++)
            {
                MeshRenderer meshRenderer = surfaceModel.panelArray[i].GetComponent<MeshRenderer>();
                if (meshRenderer == null || meshRenderer.material == null)
                {
                    continue;
                }
                if (meshRenderer.material.color != originSurfaceColor)
                {
                    meshRenderer.material.color = originSurfaceColor;
                }
            }
        }
    }

    /// <summary>
    /// Poses a bar exactly as RenderLine does, but a newly created object comes from the
    /// IP_HAND_ARRAY resource.
    /// </summary>
    public void RenderLineHand(SkeletonType type1, SkeletonType type2, ref GameObject lineObj, HitData hitData)
    {
        bool isSwingDataCapture = false;
        if (hitData != null)
        {
            isSwingDataCapture = true;
        }
        if (isSwingDataCapture)
        {
            if (lineObj == null)
            {
                lineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_HAND_ARRAY);
                Common.AddChild(this.transform, lineObj.transform);
                Transform[] TF = lineObj.GetComponentsInChildren<Transform>();
                foreach (Transform t in TF)
                {
                    t.gameObject.layer = people.IsMain ? 10 : 9;
                }
            }

            Vector3 startPos = people.GetSkeleton(type1).position;
            Vector3 endPos = people.GetSkeleton(type2).position;
            if (lineObj != null)
            {
                if (!lineObj.activeSelf)
                {
                    lineObj.SetActive(true);
                }
                lineObj.transform.rotation = Quaternion.FromToRotation(Vector3.right, (endPos - startPos).normalized);
                lineObj.transform.position = startPos + (endPos - startPos) / 2f;
                this.SetBodyLineColor(lineObj);
            }

        }
        else
        {
            SetActiveDown(lineObj);
        }
    }

    /// <summary>
    /// Measures how far the shoulder bar tilts from horizontal. It draws a horizontal line along
    /// the bar's ground projection plus an arc between the bar and that projection, both centred on
    /// the bar. It relies on RenderShoulderLine having posed shoulderLineObj earlier in the frame.
    /// </summary>
    void RenderShoulderTiltLine(HitData hitData)
    {
        bool isSwingDataCapture = false;
        // Besides null data, the guide is suppressed while the player is recording on the Swing
        // page with Swing or Swing_Softball data. The shoulder bar itself still shows during that
        // time.
        if (hitData == null)
        {
            isSwingDataCapture = false;
        }
        else if (people.playerState == PlayerState.Recording && MainUIContext.Instance.currentPage == PageType.Swing && (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing ||
            MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball))
        {
            isSwingDataCapture = false;
        }
        else
        {
            isSwingDataCapture = true;
        }
        if (isShowShoulderTiltLine)
        {
            if (isSwingDataCapture)
            {
                if (people != null)
                {
                    // The grip flag chooses which end of the bar counts as forward. User info must
                    // be loaded.
                    bool graspUp = people.CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle;
                    if (shoulderLineObj == null)
                    {
                        // If the bar was never created, RenderShoulderLine is called to create and
                        // pose it. That works because isShowShoulderTiltLine being set makes that
                        // method draw.
                        this.RenderShoulderLine(hitData);
                    }
                    // If the bar is hidden, nothing below runs, and the horizontal line and arc
                    // keep whatever state they had.
                    if (!shoulderLineObj.activeSelf)
                    {
                        return;
                    }
                    Transform shoulderTrans = shoulderLineObj.transform;
                    Vector3 startPos = shoulderTrans.position - (shoulderTrans.rotation * Vector3.up).normalized;
                    if (horizontalShoulderTiltLineObj == null)
                    {
                        horizontalShoulderTiltLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE2);
                        Common.AddChild(this.transform, horizontalShoulderTiltLineObj.transform);
                        Transform[] shoulderLineTrans = horizontalShoulderTiltLineObj.GetComponentsInChildren<Transform>();
                        foreach (Transform t in shoulderLineTrans)
                        {
                            t.gameObject.layer = people.IsMain ? 10 : 9;
                        }
                    }
                    if (horizontalShoulderTiltLineObj != null)
                    {
                        if (!horizontalShoulderTiltLineObj.activeSelf)
                        {
                            horizontalShoulderTiltLineObj.SetActive(true);
                        }
                        // forward is the bar's local left when graspUp is true and its local right
                        // otherwise. TransformDirection here and rotation * axis in the arc block
                        // give the same world vector.
                        Vector3 forward = shoulderLineObj.transform.TransformDirection(Vector3.left);
                        if (!graspUp) { forward = shoulderLineObj.transform.TransformDirection(Vector3.right); }
                        // Zeroing Y keeps only the ground direction, so the line's local up lies
                        // flat along the bar's heading.
                        horizontalShoulderTiltLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.up, new Vector3(forward.x, 0, forward.z).normalized);
                        // Centred on the bar's own position, the same point the arc uses.
                        horizontalShoulderTiltLineObj.transform.position = shoulderTrans.position;
                        horizontalShoulderTiltLineObj.transform.localScale = new Vector3(1f, 0.6f, 1f);
                        SetBodyLineColor(horizontalShoulderTiltLineObj);
                    }
                    if (this.shoulderTiltSurfaceModel == null)
                    {
                        GameObject shoulderTiltSurfaceObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_SURFACE);
                        Common.AddChild(this.transform, shoulderTiltSurfaceObj.transform);
                        shoulderTiltSurfaceModel = Common.GetComponet<SurfaceModel>(shoulderTiltSurfaceObj);
                        Transform[] TF = shoulderTiltSurfaceObj.GetComponentsInChildren<Transform>();
                        foreach (Transform t in TF)
                        {
                            t.gameObject.layer = people.IsMain ? 10 : 9;
                        }
                        shoulderTiltSurfaceModel.init();
                    }
                    if (shoulderTiltSurfaceModel != null)
                    {
                        if (!shoulderTiltSurfaceModel.gameObject.activeSelf)
                        {
                            shoulderTiltSurfaceModel.gameObject.SetActive(true);
                        }
                        Vector3 forward = shoulderLineObj.transform.rotation * Vector3.left;
                        if (!graspUp) { forward = shoulderLineObj.transform.rotation * Vector3.right; }
                        Vector3 horiFoward = new Vector3(forward.x, 0f, forward.z);
                        // Forward axis opposite the bar direction, with up along the normal of the
                        // vertical plane that holds the bar and its ground projection.
                        Quaternion orientV3 = Quaternion.LookRotation(-forward.normalized, Vector3.Cross(forward, horiFoward).normalized);
                        float angleV3 = 0f;
                        // Angle between the bar and its ground projection, which is the tilt from
                        // horizontal, from 0 to 90. For example, forward (0.8, 0.6, 0) projects to
                        // (0.8, 0, 0), which gives atan(0.6/0.8), about 36.9 degrees.
                        angleV3 = Vector3.Angle(forward, new Vector3(horiFoward.x, 0f, horiFoward.z));
                        // The arc is centred on the bar, with 0.2 as its fixed third argument.
                        shoulderTiltSurfaceModel.SetAngle(shoulderLineObj.transform.position, orientV3, 0.2f, angleV3);
                        this.SetSurfaceColor(shoulderTiltSurfaceModel);
                    }

                }
            }
            else
            {
                // When the tilt is suppressed or hit data is missing, both parts are hidden and
                // kept.
                SetActiveDown(horizontalShoulderTiltLineObj);
                if (horizontalShoulderTiltLineObj != null) { SetActiveDown(horizontalShoulderTiltLineObj.gameObject); }
                if (shoulderTiltSurfaceModel != null) { SetActiveDown(shoulderTiltSurfaceModel.gameObject); }
            }
        }
        else
        {
            // Flag off: only the tilt parts are hidden. The bar itself follows
            // RenderShoulderLine's own flags.
            if (horizontalShoulderTiltLineObj != null && horizontalShoulderTiltLineObj.activeSelf)
            {
                horizontalShoulderTiltLineObj.SetActive(false);
            }
            if (shoulderTiltSurfaceModel != null && shoulderTiltSurfaceModel.gameObject.activeSelf)
            {
                shoulderTiltSurfaceModel.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hip version of the tilt guide. It is built on hipLineObj from RenderHipLine, controlled by
    /// isShowHipSideTiltLine and suppressed during recording under the same conditions.
    /// </summary>
    void RenderHipTiltLine(HitData hitData)
    {
        bool isSwingDataCapture = false;
        if (hitData == null)
        {
            isSwingDataCapture = false;
        }
        else if (people.playerState == PlayerState.Recording && MainUIContext.Instance.currentPage == PageType.Swing && (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing ||
            MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball))
        {
            isSwingDataCapture = false;
        }
        else
        {
            isSwingDataCapture = true;
        }
        if (isShowHipSideTiltLine)
        {
            if (isSwingDataCapture)
            {
                if (people != null)
                {
                    bool graspUp = people.CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle;
                    if (hipLineObj == null)
                    {
                        // Creates the hip bar on demand. isShowHipSideTiltLine being set makes
                        // RenderHipLine draw it.
                        this.RenderHipLine(hitData);
                    }
                    // A hidden hip bar skips the rest, leaving the hip tilt parts as they were.
                    if (!hipLineObj.activeSelf)
                    {
                        return;
                    }
                    Transform hipTrans = hipLineObj.transform;
                    Vector3 startPos = hipTrans.position - (hipTrans.rotation * Vector3.up).normalized;
                    if (horizontalHipTiltLineObj == null)
                    {
                        horizontalHipTiltLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE2);
                        Common.AddChild(this.transform, horizontalHipTiltLineObj.transform);
                        Transform[] hipLineTrans = horizontalHipTiltLineObj.GetComponentsInChildren<Transform>();
                        foreach (Transform t in hipLineTrans)
                        {
                            t.gameObject.layer = people.IsMain ? 10 : 9;
                        }
                    }
                    if (horizontalHipTiltLineObj != null)
                    {
                        if (!horizontalHipTiltLineObj.activeSelf)
                        {
                            horizontalHipTiltLineObj.SetActive(true);
                        }
                        // The bar's local left when graspUp is true, its local right otherwise. It
                        // is flattened below into the horizontal line's direction.
                        Vector3 forward = hipLineObj.transform.TransformDirection(Vector3.left);
                        if (!graspUp) { forward = hipLineObj.transform.TransformDirection(Vector3.right); }
                        horizontalHipTiltLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.up, new Vector3(forward.x, 0, forward.z).normalized);
                        horizontalHipTiltLineObj.transform.position = hipTrans.position;
                        horizontalHipTiltLineObj.transform.localScale = new Vector3(1f, 0.6f, 1f);
                        SetBodyLineColor(horizontalHipTiltLineObj);
                    }
                    if (this.hipTiltSurfaceModel == null)
                    {
                        GameObject hipTiltSurfaceObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_SURFACE);
                        Common.AddChild(this.transform, hipTiltSurfaceObj.transform);
                        hipTiltSurfaceModel = Common.GetComponet<SurfaceModel>(hipTiltSurfaceObj);
                        Transform[] TF = hipTiltSurfaceObj.GetComponentsInChildren<Transform>();
                        foreach (Transform t in TF)
                        {
                            t.gameObject.layer = people.IsMain ? 10 : 9;
                        }
                        hipTiltSurfaceModel.init();
                    }
                    if (hipTiltSurfaceModel != null)
                    {
                        if (!hipTiltSurfaceModel.gameObject.activeSelf)
                        {
                            hipTiltSurfaceModel.gameObject.SetActive(true);
                        }
                        Vector3 forward = hipLineObj.transform.rotation * Vector3.left;
                        if (!graspUp) { forward = hipLineObj.transform.rotation * Vector3.right; }
                        Vector3 horiFoward = new Vector3(forward.x, 0f, forward.z);
                        Quaternion orientV3 = Quaternion.LookRotation(-forward.normalized, Vector3.Cross(forward, horiFoward).normalized);
                        float angleV3 = 0f;
                        // For example, forward (0.6, 0.1, 0.8) projects to (0.6, 0, 0.8), which
                        // has length 1, so the tilt is atan(0.1/1), about 5.7 degrees.
                        angleV3 = Vector3.Angle(forward, new Vector3(horiFoward.x, 0f, horiFoward.z));
                        hipTiltSurfaceModel.SetAngle(hipLineObj.transform.position, orientV3, 0.2f, angleV3);
                        this.SetSurfaceColor(hipTiltSurfaceModel);
                    }

                }
            }
            else
            {
                // Suppressed or without data: the horizontal hip line and the arc are hidden.
                SetActiveDown(horizontalHipTiltLineObj);
                if (horizontalHipTiltLineObj != null) { SetActiveDown(horizontalHipTiltLineObj.gameObject); }
                if (hipTiltSurfaceModel != null) { SetActiveDown(hipTiltSurfaceModel.gameObject); }
            }
        }
        else
        {
            if (horizontalHipTiltLineObj != null && horizontalHipTiltLineObj.activeSelf)
            {
                horizontalHipTiltLineObj.SetActive(false);
            }
            if (hipTiltSurfaceModel != null && hipTiltSurfaceModel.gameObject.activeSelf)
            {
                hipTiltSurfaceModel.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Ribcage version of the tilt guide, built on ribcageLineObj. That bar follows Spine2's local
    /// right rather than two joints, so this tilt reflects that joint axis.
    /// </summary>
    void RenderRibcageTiltLine(HitData hitData)
    {
        bool isSwingDataCapture = false;
        if (hitData == null)
        {
            isSwingDataCapture = false;
        }
        else if (people.playerState == PlayerState.Recording && MainUIContext.Instance.currentPage == PageType.Swing && (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing ||
            MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball))
        {
            isSwingDataCapture = false;
        }
        else
        {
            isSwingDataCapture = true;
        }
        if (isShowRibcageSideTiltLine)
        {
            if (isSwingDataCapture)
            {
                if (people != null)
                {
                    bool graspUp = people.CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle;
                    if (ribcageLineObj == null)
                    {
                        // Creates the ribcage bar on demand. isShowRibcageSideTiltLine being set
                        // makes RenderRibcageLine draw it.
                        this.RenderRibcageLine(hitData);
                    }
                    // A hidden ribcage bar stops the method before the horizontal line and arc are
                    // touched.
                    if (!ribcageLineObj.activeSelf)
                    {
                        return;
                    }
                    Transform ribcageTrans = ribcageLineObj.transform;
                    Vector3 startPos = ribcageTrans.position - (ribcageTrans.rotation * Vector3.up).normalized;
                    if (horizontalRibcageTiltLineObj == null)
                    {
                        horizontalRibcageTiltLineObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINE2);
                        Common.AddChild(this.transform, horizontalRibcageTiltLineObj.transform);
                        Transform[] ribcageLineTrans = horizontalRibcageTiltLineObj.GetComponentsInChildren<Transform>();
                        foreach (Transform t in ribcageLineTrans)
                        {
                            t.gameObject.layer = people.IsMain ? 10 : 9;
                        }
                    }
                    if (horizontalRibcageTiltLineObj != null)
                    {
                        if (!horizontalRibcageTiltLineObj.activeSelf)
                        {
                            horizontalRibcageTiltLineObj.SetActive(true);
                        }
                        // As for the shoulder, the bar's local left or right is chosen by graspUp,
                        // then flattened for the horizontal line.
                        Vector3 forward = ribcageLineObj.transform.TransformDirection(Vector3.left);
                        if (!graspUp) { forward = ribcageLineObj.transform.TransformDirection(Vector3.right); }
                        horizontalRibcageTiltLineObj.transform.rotation = Quaternion.FromToRotation(Vector3.up, new Vector3(forward.x, 0, forward.z).normalized);
                        horizontalRibcageTiltLineObj.transform.position = ribcageTrans.position;
                        horizontalRibcageTiltLineObj.transform.localScale = new Vector3(1f, 0.6f, 1f);
                        SetBodyLineColor(horizontalRibcageTiltLineObj);
                    }
                    if (this.ribcageTiltSurfaceModel == null)
                    {
                        GameObject ribcageTiltSurfaceObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_SURFACE);
                        Common.AddChild(this.transform, ribcageTiltSurfaceObj.transform);
                        ribcageTiltSurfaceModel = Common.GetComponet<SurfaceModel>(ribcageTiltSurfaceObj);
                        Transform[] TF = ribcageTiltSurfaceObj.GetComponentsInChildren<Transform>();
                        foreach (Transform t in TF)
                        {
                            t.gameObject.layer = people.IsMain ? 10 : 9;
                        }
                        ribcageTiltSurfaceModel.init();
                    }
                    if (ribcageTiltSurfaceModel != null)
                    {
                        if (!ribcageTiltSurfaceModel.gameObject.activeSelf)
                        {
                            ribcageTiltSurfaceModel.gameObject.SetActive(true);
                        }
                        Vector3 forward = ribcageLineObj.transform.rotation * Vector3.left;
                        if (!graspUp) { forward = ribcageLineObj.transform.rotation * Vector3.right; }
                        Vector3 horiFoward = new Vector3(forward.x, 0f, forward.z);
                        Quaternion orientV3 = Quaternion.LookRotation(-forward.normalized, Vector3.Cross(forward, horiFoward).normalized);
                        float angleV3 = 0f;
                        // Tilt of the ribcage bar above its ground projection, from 0 to 90
                        // degrees. A bar already level gives 0.
                        angleV3 = Vector3.Angle(forward, new Vector3(horiFoward.x, 0f, horiFoward.z));
                        ribcageTiltSurfaceModel.SetAngle(ribcageLineObj.transform.position, orientV3, 0.2f, angleV3);
                        this.SetSurfaceColor(ribcageTiltSurfaceModel);
                    }

                }
            }
            else
            {
                // Suppressed or without data: both ribcage tilt parts are hidden and kept for
                // reuse.
                SetActiveDown(horizontalRibcageTiltLineObj);
                if (horizontalRibcageTiltLineObj != null) { SetActiveDown(horizontalRibcageTiltLineObj.gameObject); }
                if (ribcageTiltSurfaceModel != null) { SetActiveDown(ribcageTiltSurfaceModel.gameObject); }
            }
        }
        else
        {
            if (horizontalRibcageTiltLineObj != null && horizontalRibcageTiltLineObj.activeSelf)
            {
                horizontalRibcageTiltLineObj.SetActive(false);
            }
            if (ribcageTiltSurfaceModel != null && ribcageTiltSurfaceModel.gameObject.activeSelf)
            {
                ribcageTiltSurfaceModel.gameObject.SetActive(false);
            }
        }


    }

    /// <summary>
    /// Hides obj only when it exists and is active, so hide paths can call it on objects that were
    /// never created and no redundant SetActive call is made.
    /// </summary>
    void SetActiveDown(GameObject obj)
    {
        if (obj != null && obj.activeSelf)
        {
            obj.SetActive(false);
        }
    }
}
