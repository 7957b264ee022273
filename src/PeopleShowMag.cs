/*
 * Controls which analysis overlays are shown for two recorded people: body guide lines, body parts
 * and boxes, render groups, ghost club copies along the swing, and joint traces drawn with GL.
 * Start copies the people list from PeopleMag into peoples, where index 0 is the first person (P1)
 * and index 1 the second. Most toggles only set a flag on a person's bodyLine or subscribe a
 * render method to a RenderLine's OnRender event, so the drawing happens elsewhere. Update calls
 * Show every frame, which creates, reuses or hides club copies cached per person in clubObjs.
 * Awake fills clubObjs before Start runs.
 */
using Client.Utils;
using zalroVex.Data;
using UnityEngine;
using System.Collections.Generic;
using zalroVex.UI.Pad;
using System.Linq;
using Vectrosity;

/// <summary>
/// Reached through MonoSingleton&lt;PeopleShowMag&gt;. Many public methods index peoples[0] and
/// peoples[1] directly, so at least two people must be cached by Start before the UI calls them.
/// </summary>
public class PeopleShowMag : MonoSingleton<PeopleShowMag>
{
    #region private

    /// <summary>
    /// Snapshot of PeopleMag's G_PeopleList taken in Start. ToArray builds a new array, so people
    /// added to that list later are not seen here.
    /// </summary>
    private People[] peoples;

    /// <summary>
    /// Expects two entries: renderLine[0] draws the joint traces of peoples[0] and renderLine[1]
    /// those of peoples[1].
    /// </summary>
    [SerializeField] private RenderLine[] renderLine;
    [SerializeField] private Material backMat;
    [SerializeField] private Material whiteMat;

    /// <summary>
    /// When true, Show hides every club copy through DisabledClub, and both GL drawing methods
    /// return without emitting vertices.
    /// </summary>
    private bool isTest;

    /// <summary>
    /// Set only by ShowClub. Show reads it each frame to decide whether club copies are placed or
    /// hidden.
    /// </summary>
    private bool isShow;
    /// <summary>
    /// One dictionary per person index, created in Awake. Each maps a club-path frame index to the
    /// club copy made for that frame, so later frames reuse the object instead of instantiating it
    /// again.
    /// </summary>
    private readonly List<Dictionary<int, GameObject>> clubObjs = new List<Dictionary<int, GameObject>>();
    /// <summary>
    /// Distance that RenderlineLogic pushes each end of a segment outward along the segment's
    /// direction.
    /// </summary>
    [SerializeField] private float lineLength = 1.0f;

    [SerializeField] private Color minColor;
    [SerializeField] private Color maxColor;
    /// <summary>
    /// Step offset for the extra copies of each joint-trace segment. Copy j is shifted by
    /// -addLineOffsize * j, so with addLineSize 2 and an offset of (0,0.01,0), the copies sit 0.01
    /// and 0.02 below the base segment.
    /// </summary>
    [SerializeField] private Vector3 addLineOffsize;
    /// <summary>
    /// Number of extra offset copies drawn per trace segment. Zero or less draws only the base
    /// segment.
    /// </summary>
    [SerializeField] private int addLineSize;
    /// <summary>
    /// Frame step between trace vertices in RenderJointslineLogic. It is used as an integer divisor
    /// there, so a value of zero throws when a trace is drawn.
    /// </summary>
    [SerializeField] private int interval;

    #endregion

    #region 宽度

    /// <summary>
    /// Runs after Awake, so clubObjs already holds its two dictionaries. PeopleMag must have filled
    /// G_PeopleList before this point.
    /// </summary>
    public void Start()
    {
        peoples = MonoSingleton<PeopleMag>.Instance.G_PeopleList.ToArray();
    }

    #endregion

    #region 线

    /// <summary>
    /// Each toggle in this region only sets a flag on the person's bodyLine, and that component
    /// does the drawing. A null bodyLine is skipped, but the People entry itself must exist.
    /// </summary>
    public void ShowLeadWristLineP1(bool ctrl)
    {
        var p1 = peoples[0].bodyLine;
        if (p1 != null)
        {
            p1.isShowLeadWrist = ctrl;
        }
    }

    /// <summary>
    /// P2 variants act only on peoples[1]. The unsuffixed variants apply one value to both people.
    /// </summary>
    public void ShowLeadWristLineP2(bool ctrl)
    {
        var p2 = peoples[1].bodyLine;
        if (p2 != null)
        {
            p2.isShowLeadWrist = ctrl;
        }
    }

    /// <summary>
    /// Each bodyLine is checked for null separately, so a missing line on one person does not stop
    /// the other from being set.
    /// </summary>
    public void ShowLeadWristLine(bool ctrl)
    {
        var p1 = peoples[0].bodyLine;
        if (p1 != null)
        {
            p1.isShowLeadWrist = ctrl;
        }

        var p2 = peoples[1].bodyLine;
        if (p2 != null)
        {
            p2.isShowLeadWrist = ctrl;
        }
    }

    public void ShowLeadArmAdductionLineP1(bool ctrl)
    {
        var p1 = peoples[0].bodyLine;
        if (p1 != null)
        {
            p1.isShowLeadArmAdduction = ctrl;
        }
    }

    public void ShowLeadArmAdductionLineP2(bool ctrl)
    {
        var p2 = peoples[1].bodyLine;
        if (p2 != null)
        {
            p2.isShowLeadArmAdduction = ctrl;
        }
    }


    public void ShowLeadArmAdductionLine(bool ctrl)
    {
        var p1 = peoples[0].bodyLine;
        if (p1 != null)
        {
            p1.isShowLeadArmAdduction = ctrl;
        }

        var p2 = peoples[1].bodyLine;
        if (p2 != null)
        {
            p2.isShowLeadArmAdduction = ctrl;
        }
    }


    public void ShowShoulderLineP1(bool ctrl)
    {
        var p1 = peoples[0].bodyLine;
        if (p1 != null)
        {
            p1.isShowShoulderLine = ctrl;
        }
    }

    public void ShowShoulderLineP2(bool ctrl)
    {
        var p2 = peoples[1].bodyLine;
        if (p2 != null)
        {
            p2.isShowShoulderLine = ctrl;
        }
    }

    public void ShowShoulderLine(bool ctrl)
    {
        var p1 = peoples[0].bodyLine;
        if (p1 != null)
        {
            p1.isShowShoulderLine = ctrl;
        }

        var p2 = peoples[1].bodyLine;
        if (p2 != null)
        {
            p2.isShowShoulderLine = ctrl;
        }
    }

    /// <summary>
    /// The thigh toggles drive the isShowUpLegCenterLine flag.
    /// </summary>
    public void ShowThighLineP1(bool ctrl)
    {
        var p1 = peoples[0].bodyLine;
        if (p1 != null)
        {
            p1.isShowUpLegCenterLine = ctrl;
        }
    }

    public void ShowThighLineP2(bool ctrl)
    {
        var p2 = peoples[1].bodyLine;
        if (p2 != null)
        {
            p2.isShowUpLegCenterLine = ctrl;
        }
    }

    public void ShowThighLine(bool ctrl)
    {
        var p1 = peoples[0].bodyLine;
        if (p1 != null)
        {
            p1.isShowUpLegCenterLine = ctrl;
        }

        var p2 = peoples[1].bodyLine;
        if (p2 != null)
        {
            p2.isShowUpLegCenterLine = ctrl;
        }
    }

    public void ShowHipLineP1(bool ctrl)
    {
        var p1 = peoples[0].bodyLine;
        if (p1 != null)
        {
            p1.isShowHipLine = ctrl;
        }
    }

    public void ShowHipLineP2(bool ctrl)
    {
        var p2 = peoples[1].bodyLine;
        if (p2 != null)
        {
            p2.isShowHipLine = ctrl;
        }
    }

    public void ShowHipLine(bool ctrl)
    {
        var p1 = peoples[0].bodyLine;
        if (p1 != null)
        {
            p1.isShowHipLine = ctrl;
        }

        var p2 = peoples[1].bodyLine;
        if (p2 != null)
        {
            p2.isShowHipLine = ctrl;
        }
    }


    /// <summary>
    /// isMain picks peoples[0] when true and peoples[1] when false. Only one person changes per
    /// call.
    /// </summary>
    public void ShowRibcageForwardTiltLine(bool ctrl, bool isMain)
    {
        var p1 = isMain ? peoples[0].bodyLine : peoples[1].bodyLine;
        if (p1 != null)
        {
            p1.isShowRibcageForwardTiltLine = ctrl;
        }
    }

    public void ShowPelvisForwardTiltLine(bool ctrl, bool isMain)
    {
        var p1 = isMain ? peoples[0].bodyLine : peoples[1].bodyLine;
        if (p1 != null)
        {
            p1.isShowHipForwardTiltLine = ctrl;
        }
    }

    /// <summary>
    /// Switches element 21 of each person's SkeletonList for both people. The two-argument overload
    /// further down goes through People.ShowClub instead.
    /// </summary>
    public void setClubVisual(bool isShow)
    {
        peoples[0].SkeletonList[21].gameObject.SetActive(isShow);
        peoples[1].SkeletonList[21].gameObject.SetActive(isShow);
    }



    public void ShowHipTiltLine(bool ctrl, bool isMain)
    {
        var p1 = isMain ? peoples[0].bodyLine : peoples[1].bodyLine;
        if (p1 != null)
        {
            p1.isShowHipSideTiltLine = ctrl;
        }
    }

    public void ShowRibcageTiltLine(bool ctrl, bool isMain)
    {
        var p1 = isMain ? peoples[0].bodyLine : peoples[1].bodyLine;
        if (p1 != null)
        {
            p1.isShowRibcageSideTiltLine = ctrl;
        }
    }

    public void ShowShoulderTiltLine(bool ctrl, bool isMain)
    {
        var p1 = isMain ? peoples[0].bodyLine : peoples[1].bodyLine;
        if (p1 != null)
        {
            p1.isShowShoulderTiltLine = ctrl;
        }
    }

    public void ShowHeadForwardTiltLine(bool ctrl, bool isMain)
    {
        var p1 = isMain ? peoples[0].bodyLine : peoples[1].bodyLine;
        if (p1 != null)
        {
            p1.isShowHeadForwardTiltLine = ctrl;
        }
    }

    public void ShowHeadSideTiltLine(bool ctrl, bool isMain)
    {
        var p1 = isMain ? peoples[0].bodyLine : peoples[1].bodyLine;
        if (p1 != null)
        {
            p1.isShowHeadSideTiltLine = ctrl;
        }
    }

    public void ShowStrideLine(bool ctrl, bool isMain)
    {
        var p1 = isMain ? peoples[0].bodyLine : peoples[1].bodyLine;
        if (p1 != null)
        {
            p1.isShowStride = ctrl;
        }
    }

    public void ShowLeadElbowAngleLine(bool ctrl, bool isMain)
    {
        var p1 = isMain ? peoples[0].bodyLine : peoples[1].bodyLine;
        if (p1 != null)
        {
            p1.isShowLeadElbowAngle = ctrl;
        }
    }

    public void ShowTrailElbowAngleLine(bool ctrl, bool isMain)
    {
        var p1 = isMain ? peoples[0].bodyLine : peoples[1].bodyLine;
        if (p1 != null)
        {
            p1.isShowTrailElbowAngle = ctrl;
        }
    }

    public void ShowLeadKneeAngleLine(bool ctrl, bool isMain)
    {
        var p1 = isMain ? peoples[0].bodyLine : peoples[1].bodyLine;
        if (p1 != null)
        {
            p1.isShowLeadKneeAnlge = ctrl;
        }
    }

    public void ShowTrailKneeAngleLine(bool ctrl, bool isMain)
    {
        var p1 = isMain ? peoples[0].bodyLine : peoples[1].bodyLine;
        if (p1 != null)
        {
            p1.isShowTrailKneeAnlge = ctrl;
        }
    }

    public void ShowTrailWristLine(bool ctrl, bool isMain)
    {
        var p1 = isMain ? peoples[0].bodyLine : peoples[1].bodyLine;
        if (p1 != null)
        {
            p1.isShowTrailWirst = ctrl;
        }
    }

    public void ShowTrailArmAdductionLine(bool ctrl, bool isMain)
    {
        var p1 = isMain ? peoples[0].bodyLine : peoples[1].bodyLine;
        if (p1 != null)
        {
            p1.isShowTrailArmAdduction = ctrl;
        }
    }


    /// <summary>
    /// Spine side tilt is carried by the isShowSideTitle flag.
    /// </summary>
    public void ShowSpineLineSideTiltP1(bool ctrl)
    {
        var p1 = peoples[0].bodyLine;
        if (p1 != null)
        {
            p1.isShowSideTitle = ctrl;
        }
    }

    public void ShowSpineLineSideTiltP2(bool ctrl)
    {
        var p2 = peoples[1].bodyLine;
        if (p2 != null)
        {
            p2.isShowSideTitle = ctrl;
        }
    }

    public void ShowSpineLineSideTilt(bool ctrl)
    {
        var p1 = peoples[0].bodyLine;
        if (p1 != null)
        {
            p1.isShowSideTitle = ctrl;
        }

        var p2 = peoples[1].bodyLine;
        if (p2 != null)
        {
            p2.isShowSideTitle = ctrl;
        }
    }


    /// <summary>
    /// Sets isShowForwardTiltLine, a separate flag from the ribcage and pelvis forward-tilt flags
    /// set above.
    /// </summary>
    public void ShowSpineForwardTiltLineP1(bool ctrl)
    {
        var p1 = peoples[0].bodyLine;
        if (p1 != null)
        {
            p1.isShowForwardTiltLine = ctrl;
        }
    }

    public void ShowSpineForwardTiltLineP2(bool ctrl)
    {
        var p2 = peoples[1].bodyLine;
        if (p2 != null)
        {
            p2.isShowForwardTiltLine = ctrl;
        }
    }

    public void ShowSpineForwardTiltLine(bool ctrl)
    {
        var p1 = peoples[0].bodyLine;
        if (p1 != null)
        {
            p1.isShowForwardTiltLine = ctrl;
        }

        var p2 = peoples[1].bodyLine;
        if (p2 != null)
        {
            p2.isShowForwardTiltLine = ctrl;
        }
    }

    public void ShowKneesLineP1(bool ctrl)
    {
        var p1 = peoples[0].bodyLine;
        if (p1 != null)
        {
            p1.isShowKneesLine = ctrl;
        }
    }

    /// <summary>
    /// Acts on peoples[1], despite the local name p1.
    /// </summary>
    public void ShowKneesLineP2(bool ctrl)
    {
        var p1 = peoples[1].bodyLine;
        if (p1 != null)
        {
            p1.isShowKneesLine = ctrl;
        }
    }


    public void ShowKneesLine(bool ctrl)
    {
        var p1 = peoples[0].bodyLine;
        if (p1 != null)
        {
            p1.isShowKneesLine = ctrl;
        }

        var p2 = peoples[1].bodyLine;
        if (p2 != null)
        {
            p2.isShowKneesLine = ctrl;
        }
    }


    /// <summary>
    /// Has no per-person variant. Both people always receive the same value.
    /// </summary>
    public void ShowArmsLine(bool ctrl)
    {
        var p1 = peoples[0].bodyLine;
        if (p1 != null)
        {
            p1.isShowArmsLine = ctrl;
        }


        var p2 = peoples[1].bodyLine;
        if (p2 != null)
        {
            p2.isShowArmsLine = ctrl;
        }
    }


    public void ShowForeArmsLine(bool ctrl)
    {
        var p1 = peoples[0].bodyLine;
        if (p1 != null)
        {
            p1.isShowArmsForeLine = ctrl;
        }

        var p2 = peoples[1].bodyLine;
        if (p2 != null)
        {
            p2.isShowArmsForeLine = ctrl;
        }
    }

    public void ShowRibcageLineP1(bool ctrl)
    {
        var p1 = peoples[0].bodyLine;
        if (p1 != null)
        {
            p1.isShowRibcageLine = ctrl;
        }
    }

    public void ShowRibcageLineP2(bool ctrl)
    {
        var p2 = peoples[1].bodyLine;
        if (p2 != null)
        {
            p2.isShowRibcageLine = ctrl;
        }
    }

    public void ShowRibcageLine(bool ctrl)
    {
        var p1 = peoples[0].bodyLine;
        if (p1 != null)
        {
            p1.isShowRibcageLine = ctrl;
        }

        var p2 = peoples[1].bodyLine;
        if (p2 != null)
        {
            p2.isShowRibcageLine = ctrl;
        }
    }


    #endregion

    #region 身体

    /// <summary>
    /// These wrappers pass a BodyType to the private ShowBody and ShowBox helpers, which apply it
    /// to each cached person that is currently active.
    /// </summary>
    public void ShowHead(bool ctrl)
    {
        ShowBody(ctrl, BodyType.Head);
    }

    public void ShowBody(bool ctrl)
    {
        ShowBody(ctrl, BodyType.Body);
    }

    public void ShowLeg(bool ctrl)
    {
        ShowBody(ctrl, BodyType.Leg);
    }

    public void ShowHeadBox(bool ctrl)
    {
        ShowBox(ctrl, BodyType.Head);
    }

    public void ShowBodyBox(bool ctrl)
    {
        ShowBox(ctrl, BodyType.Body);
    }

    /// <summary>
    /// Loops over every cached person, not a fixed two. A person whose GameObject is inactive in
    /// the hierarchy is left untouched, so it keeps its old box state when it is activated later.
    /// The type is logged on each call.
    /// </summary>
    private void ShowBox(bool ctrl, BodyType type)
    {
        Debug.Log(type);
        for (var i = 0; i < peoples.Length; i++)
        {
            if (peoples[i].gameObject.activeInHierarchy)
            {
                peoples[i].Get3DBox(type).gameObject.SetActive(ctrl);
            }
        }
    }

    /// <summary>
    /// Same active-person rule as ShowBox, but it toggles the object returned by GetBody instead of
    /// the 3D box.
    /// </summary>
    private void ShowBody(bool ctrl, BodyType type)
    {
        for (var i = 0; i < peoples.Length; i++)
        {
            if (peoples[i].gameObject.activeInHierarchy)
            {
                peoples[i].GetBody(type).gameObject.SetActive(ctrl);
            }
        }
    }


    #region 加粗改变骨骼大小

    /// <summary>
    /// Returns early on null info. people stays null only when peoples is empty. Otherwise index
    /// must lie within the array, and the chosen person is handed to SkelectonScale.SetScale.
    /// </summary>
    public void RefreshSkeletonScale(int index, BodyInfo info)
    {
        if (info == null) return;
        People people = null;
        if (peoples.Length >= 1)
        {
            people = peoples[index];
        }

        SkelectonScale.SetScale(people, info);
    }

    #endregion

    public void ShowHeadLine(bool ctrl, bool isMain)
    {
        var p1 = isMain ? peoples[0].bodyLine : peoples[1].bodyLine;
        if (p1 != null)
        {
            p1.isShowHeadLine = ctrl;
        }
    }

    #endregion

    #region 当前叠加重心颜色

    /// <summary>
    /// Each helper draws one segment between two joints of peoples[0] (the 1 suffix uses
    /// peoples[1]) in UIColor.This.ButtonColor. They have the same parameterless shape as the
    /// methods ShowLine and ShowJointsLine subscribe to OnRender.
    /// </summary>
    private void RenderShoulderLine()
    {
        RenderLine(SkeletonType.LeftArm, SkeletonType.RightArm, UIColor.This.ButtonColor, peoples[0]);
    }


    private void RenderShoulderLine1()
    {
        RenderLine(SkeletonType.LeftArm, SkeletonType.RightArm, UIColor.This.ButtonColor, peoples[1]);
    }

    private void RenderHipLine()
    {
        RenderLine(SkeletonType.LeftUpLeg, SkeletonType.RightUpLeg, UIColor.This.ButtonColor, peoples[0]);
    }

    private void RenderHipLine1()
    {
        RenderLine(SkeletonType.LeftUpLeg, SkeletonType.RightUpLeg, UIColor.This.ButtonColor, peoples[1]);
    }

    /// <summary>
    /// The spine segment runs from Spine to Spine2.
    /// </summary>
    private void RenderSpineLine()
    {
        RenderLine(SkeletonType.Spine, SkeletonType.Spine2, UIColor.This.ButtonColor, peoples[0]);
    }

    private void RenderSpineLine1()
    {
        RenderLine(SkeletonType.Spine, SkeletonType.Spine2, UIColor.This.ButtonColor, peoples[1]);
    }


    private void RenderKneesLine()
    {
        RenderLine(SkeletonType.LeftLeg, SkeletonType.RightLeg, UIColor.This.ButtonColor, peoples[0]);
    }

    private void RenderKneesLine1()
    {
        RenderLine(SkeletonType.LeftLeg, SkeletonType.RightLeg, UIColor.This.ButtonColor, peoples[1]);
    }

    /// <summary>
    /// Uses the same joints as RenderShoulderLine, so it draws the same segment.
    /// </summary>
    private void RenderArmsLine()
    {
        RenderLine(SkeletonType.LeftArm, SkeletonType.RightArm, UIColor.This.ButtonColor, peoples[0]);
    }

    private void RenderArmsLine1()
    {
        RenderLine(SkeletonType.LeftArm, SkeletonType.RightArm, UIColor.This.ButtonColor, peoples[1]);
    }

    private void RenderArmsForeLine()
    {
        RenderLine(SkeletonType.LeftForeArm, SkeletonType.RightForeArm, UIColor.This.ButtonColor, peoples[0]);
    }

    private void RenderArmsForeLine1()
    {
        RenderLine(SkeletonType.LeftForeArm, SkeletonType.RightForeArm, UIColor.This.ButtonColor, peoples[1]);
    }


    /// <summary>
    /// Lengthens the segment by lineLength at both ends before emitting it. For example, joints at
    /// (0,0,0) and (2,0,0) with lineLength 1 give dir (1,0,0) and vertices (-1,0,0) and (3,0,0). If
    /// both points coincide, normalized yields a zero vector and no extension occurs. GL.Vertex
    /// only takes effect between GL.Begin and GL.End, which the caller must have opened.
    /// </summary>
    private void RenderlineLogic(Vector3 pos1, Vector3 pos2, Color color)
    {
        if (!isTest)
        {
            var dir = (pos2 - pos1).normalized;
            pos1 -= dir * lineLength;
            pos2 += dir * lineLength;

            GL.Color(color);
            GL.Vertex(pos1);
            GL.Vertex(pos2);
        }
    }

    /// <summary>
    /// Adding the same method twice subscribes it twice, so it draws twice until an equal number of
    /// false calls remove it. Removing a method that is not subscribed does nothing.
    /// </summary>
    private void ShowLine(bool ctrl, RenderLine.RenderLogic logic, RenderLine renderline)
    {
        if (ctrl)
        {
            renderline.OnRender += logic;
        }

        else
        {
            renderline.OnRender -= logic;
        }
    }

    /// <summary>
    /// Positions are read at render time, so the segment follows whatever pose the person holds in
    /// that frame.
    /// </summary>
    private void RenderLine(SkeletonType type1, SkeletonType type2, Color color, People people)
    {
        var pos1 = people.GetSkeleton(type1).position;
        var pos2 = people.GetSkeleton(type2).position;
        RenderlineLogic(pos1, pos2, color);
    }

    #endregion

    #region 显示叠加球杆

    /// <summary>
    /// index selects an entry of the person's renderArray. See SetRenderVis for how entries 15 and
    /// 16 are handled differently.
    /// </summary>
    public void ShowBodysObjP2(bool isShow, int index)
    {
        SetRenderVis(isShow, index, peoples[1]);
    }

    public void ShowBodysObjP1(bool isShow, int index)
    {
        SetRenderVis(isShow, index, peoples[0]);
    }

    /// <summary>
    /// Each person's loop uses that person's own renderArray length, so arrays of different sizes
    /// are both fully covered.
    /// </summary>
    public void ShowBodysObj(bool isShow)
    {
        for (var i = 0; i < peoples[0].renderArray.Length; i++)
        {
            SetRenderVis(isShow, i, peoples[0]);
        }
        for (var i = 0; i < peoples[1].renderArray.Length; i++)
        {
            SetRenderVis(isShow, i, peoples[1]);
        }
    }

    public void ShowBodysObj(bool isShow, int index)
    {
        SetRenderVis(isShow, index, peoples[0]);
        SetRenderVis(isShow, index, peoples[1]);
    }

    /// <summary>
    /// The index is parsed from the GameObject's name, so the object must be named with an integer
    /// such as "3". int.Parse throws FormatException for any other name.
    /// </summary>
    public void ShowBodysObj(bool isShow, GameObject obj)
    {
        var index = int.Parse(obj.gameObject.name);
        SetRenderVis(isShow, index, peoples[0]);
        SetRenderVis(isShow, index, peoples[1]);
    }

    /// <summary>
    /// Switches the child objects of one renderArray entry on or off and skips null slots. index
    /// must be a valid position in renderArray.
    /// </summary>
    private void SetRenderVis(bool isShow, int index, People _people)
    {
        // Entries 15 and 16 take identical branches: only their joint renderers are switched.
        if (index == 15)
        {
            for (var i = 0; i < _people.renderArray[index].jointRenders.Count; i++)
            {
                if (_people.renderArray[index].jointRenders[i] != null)
                {
                    _people.renderArray[index].jointRenders[i].gameObject.SetActive(isShow);
                }
            }
        }

        else if (index == 16)
        {
            for (var i = 0; i < _people.renderArray[index].jointRenders.Count; i++)
            {
                if (_people.renderArray[index].jointRenders[i] != null)
                {
                    _people.renderArray[index].jointRenders[i].gameObject.SetActive(isShow);
                }
            }
        }

        else
        {
            // Every other entry switches its render objects, bone renderers and joint renderers,
            // in that order.
            for (var i = 0; i < _people.renderArray[index].Render.Count; i++)
            {
                if (_people.renderArray[index].render[i] != null)
                {
                    _people.renderArray[index].render[i].gameObject.SetActive(isShow);
                }
            }

            for (var i = 0; i < _people.renderArray[index].BoneRenders.Count; i++)
            {
                if (_people.renderArray[index].BoneRenders[i] != null)
                {
                    _people.renderArray[index].BoneRenders[i].gameObject.SetActive(isShow);
                }
            }

            for (var i = 0; i < _people.renderArray[index].jointRenders.Count; i++)
            {
                if (_people.renderArray[index].jointRenders[i] != null)
                {
                    _people.renderArray[index].jointRenders[i].gameObject.SetActive(isShow);
                }
            }
        }

        // Records the state just applied, even when all of the entry's lists were empty.
        _people.renderArray[index].isShow = isShow;
    }

    /// <summary>
    /// Does the same work as ShowBodysObj(bool, int).
    /// </summary>
    public void ShowBodysObjIndex(bool isShow, int index)
    {
        SetRenderVis(isShow, index, peoples[0]);
        SetRenderVis(isShow, index, peoples[1]);
    }

    /// <summary>
    /// Passes the same user info to People.ShowClub for both people.
    /// </summary>
    public void setClubVisual(bool isShow, UserInfo _userinfo)
    {
        peoples[0].ShowClub(isShow, _userinfo);
        peoples[1].ShowClub(isShow, _userinfo);
    }

    #endregion



    #region 多次击球显示球杆轨迹

    /// <summary>
    /// Only records the requested state. Copies appear or hide on the next Update, when Show runs.
    /// </summary>
    public void ShowClub(bool ctrl)
    {
        isShow = ctrl;
    }

    /// <summary>
    /// Called every frame from Update. For each active person it walks ClubPathIndexList. A frame
    /// at or before PlayCurrentIndex and inside IsInPlayRange gets a club copy, created once and
    /// cached or re-shown. Other frames have any existing copy hidden. For example, with a list
    /// {10,20,30} and PlayCurrentIndex 25, copies for 10 and 20 show and the copy for 30 hides.
    /// </summary>
    public void Show()
    {
        // If isShow is false or isTest is true, the else branch hides all copies instead of
        // placing them.
        if (isShow && !isTest)
        {
            for (var k = 0; k < peoples.Length; k++)
            {
                if (peoples[k].gameObject.activeInHierarchy)
                {
                    for (int i = 0; i < peoples[k].ClubPathIndexList.Count; i++)
                    {
                        var pathIndex = peoples[k].ClubPathIndexList[i];
                        if (pathIndex <= peoples[k].PlayCurrentIndex && peoples[k].IsInPlayRange(pathIndex))
                        {
                            // First visit to this frame. clubObjs[k] exists only for k of 0 or 1,
                            // the two dictionaries Awake creates.
                            if (!clubObjs[k].ContainsKey(pathIndex))
                            {
                                var temp1 = GetColorMat(peoples[k], pathIndex);

                                var tempR = peoples[k].SkeletonTypeRotList[SkeletonType.Club][pathIndex];
                                var tempP = peoples[k].SkeletonTypePosList[SkeletonType.Club][pathIndex];
                                // Copies the person's current club object at the recorded Club
                                // position, using the recorded Euler angles as its rotation. The
                                // copy must contain a direct child named BaseBall, which the next
                                // line turns on.
                                var temp = Instantiate(peoples[k].CurrentClubObj.gameObject,tempP, Quaternion.Euler(tempR));
                                temp.SetActive(true);
                                // 显示球
                                temp.transform.Find("BaseBall").gameObject.SetActive(true);
                                // Gives the copy the live club's layer, so it follows the same
                                // layer rules as the live club.
                                temp.layer = peoples[k].CurrentClubObj.gameObject.layer;
                                SetObjMat(temp, temp1);
                                clubObjs[k].Add(pathIndex, temp);
                            }

                            else
                            {
                                // Existing copy: it is re-activated and its material is chosen
                                // again from the current swing data each frame.
                                clubObjs[k][pathIndex].SetActive(true);
                                var temp = GetColorMat(peoples[k], pathIndex);
                                SetObjMat(clubObjs[k][pathIndex], temp);
                            }
                        }

                        else
                        {
                            // The copy is hidden rather than destroyed, so stepping the playhead
                            // back reuses it.
                            if (clubObjs[k].ContainsKey(pathIndex))
                            {
                                clubObjs[k][pathIndex].gameObject.SetActive(false);
                            }
                        }
                    }
                }
            }
        }

        else
        {
            DisabledClub();
        }
    }

    /// <summary>
    /// Renderer.material gives each renderer its own instance of the material. The cleared texture
    /// and the color therefore change only that instance, not Base.It.RenderUpClubMat.
    /// </summary>
    private void SetObjColor(GameObject obj, Color color)
    {
        var rens = obj.GetComponentsInChildren<Renderer>();
        for (var i = 0; i < rens.Length; i++)
        {
            rens[i].material = Base.It.RenderUpClubMat;
            rens[i].material.mainTexture = null;
            rens[i].material.color = color;
        }
    }

    /// <summary>
    /// Assigns the shared material itself, so all copies using it change together when its color
    /// changes later.
    /// </summary>
    private void SetObjMat(GameObject obj, Material mat)
    {
        var rens = obj.GetComponentsInChildren<Renderer>();
        for (var i = 0; i < rens.Length; i++)
        {
            rens[i].sharedMaterial = mat;
        }
    }

    /// <summary>
    /// Returns one of two shared materials from Base.It, so no copy gets its own material instance.
    /// </summary>
    private Material GetColorMat(People people, int index)
    {
        // Frames before the club-height peak get the up-swing material and frames from the peak on
        // get the back material. Without a ClubHeightMax entry the split falls at half the hit
        // data, as in GetColor below.
        var temph = people.CurrentSwingClubData.hitData.Count / 2;
        if (people.CurrentSwingClubData.peakData.ContainsKey(HitState.ClubHeightMax))
        {
            temph = people.CurrentSwingClubData.peakData[HitState.ClubHeightMax];
        }
        // For example, with 120 hit entries and no ClubHeightMax peak the split is 60: frame 59
        // gets the up material and frame 60 the back material.
        if (index < temph)
        {
            return Base.It.RenderUpClubMat;
        }

        return Base.It.RenderBackClubMat;
    }

    /// <summary>
    /// Uses the same split as GetColorMat but returns colors for GL drawing. Their RGB values match
    /// those SetClubTransparency gives the two materials, with a fixed alpha that ignores
    /// ClubTransparency.
    /// </summary>
    private Color GetColor(People people, int index)
    {
        var temp = people.CurrentSwingClubData.hitData.Count / 2;
        if (people.CurrentSwingClubData.peakData.ContainsKey(HitState.ClubHeightMax))
        {
            temp = people.CurrentSwingClubData.peakData[HitState.ClubHeightMax];
        }

        if (index < temp)
        {
            return new Color(0.1137255f, 0.4313725f, 0.8666667f, 0.42745098f);
        }

        return new Color(0.8235294f, 0.08235294f, 0.27450982f, 0.42745098f);
    }

    /// <summary>
    /// Reads the stored value from Base.It.ConfigData.
    /// </summary>
    public float GetClubTransparency()
    {
        return Base.It.ConfigData.ClubTransparency;
    }

    /// <summary>
    /// Stores alpha in the config and rewrites the color of both shared materials. Because
    /// SetObjMat assigns these materials as sharedMaterial, every existing club copy takes the new
    /// alpha at once.
    /// </summary>
    public void SetClubTransparency(float alpha)
    {
        Base.It.ConfigData.ClubTransparency = alpha;
        var UpColor = new Color(0.1137255f, 0.4313725f, 0.8666667f, alpha);
        Base.It.RenderUpClubMat.color = UpColor;

        var BackColor = new Color(0.8235294f, 0.08235294f, 0.27450982f, alpha);
        Base.It.RenderBackClubMat.color = BackColor;
    }

    #region 清除显示球杆轨迹

    /// <summary>
    /// Clears the main person's copies first, then those of every other person.
    /// </summary>
    public void ClearClubPath()
    {
        ClearPeople1ClubPath();
        ClearPeople2ClubPath();
    }

    // 清除人1的线路
    public void ClearPeople1ClubPath()
    {
        // People are chosen by their IsMain flag, not by array index. Destroy takes effect at the
        // end of the frame, and clearing the dictionaries makes the next Show create fresh copies
        // for these frames.
        for (var j = 0; j < peoples.Length; j++)
        {
            if (peoples[j].IsMain)
            {
              var clubPathDic =  clubObjs[j];

              foreach (var item in clubPathDic)
              {
                  Destroy(item.Value);
              }
            }
        }

        for (var j = 0; j < peoples.Length; j++)
        {
            if (peoples[j].IsMain)
            {
                clubObjs[j].Clear();
            }
        }
    }

    // 清除人2的线路
    public void ClearPeople2ClubPath()
    {
        // Covers each person without IsMain, so if no one has IsMain set, this clears everyone.
        for (var j = 0; j < peoples.Length; j++)
        {
            if (!peoples[j].IsMain)
            {
                var clubPathDic = clubObjs[j];

                foreach (var item in clubPathDic)
                {
                    Destroy(item.Value);
                }
            }
        }

        for (var j = 0; j < peoples.Length; j++)
        {
            if (!peoples[j].IsMain)
            {
                clubObjs[j].Clear();
            }
        }
    }

    #endregion

    /// <summary>
    /// Hides only the copies of active people, so an inactive person's copies keep their state. The
    /// null check also skips entries whose object has been destroyed.
    /// </summary>
    public void DisabledClub()
    {
        for (var k = 0; k < peoples.Length; k++)
        {
            if (peoples[k].gameObject.activeInHierarchy)
            {
                foreach (var obj in clubObjs[k])
                {
                    if (obj.Value != null && obj.Value.activeInHierarchy)
                    {
                        obj.Value.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    #endregion

    #region ====================

    /// <summary>
    /// Drives Show once per frame, so club copies track the playhead without any other caller.
    /// </summary>
    private void Update()
    {
        Show();
    }

    /// <summary>
    /// Creates exactly two dictionaries, matching the two people the rest of the class indexes.
    /// Show, DisabledClub and the clear methods need peoples to hold at most two entries.
    /// </summary>
    private void Awake()
    {
        for (var i = 0; i < 2; i++)
        {
            clubObjs.Add(new Dictionary<int, GameObject>());
        }
    }

    #endregion

    #region 开启关闭关节线

    /// <summary>
    /// Joint-trace toggles subscribe a per-person render method to renderLine[0] for peoples[0] or
    /// to renderLine[1] for peoples[1]. The trace draws whenever that RenderLine raises OnRender.
    /// </summary>
    public void ShowLeftHandJointsP1(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderLeftHandJointsLine, renderLine[0]);
    }

    public void ShowLeftHandJointsP2(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderLeftHandJointsLine1, renderLine[1]);
    }

    /// <summary>
    /// The left-hand and right-hand traces both follow the Club position track, so enabling both
    /// draws the same path twice.
    /// </summary>
    public void ShowRightHandJointsP1(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderRightHandJointsLine, renderLine[0]);
    }

    public void ShowRightHandJointsP2(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderRightHandJointsLine1, renderLine[1]);
    }

    public void ShowLeftHandJoints(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderLeftHandJointsLine, renderLine[0]);
        ShowJointsLine(ctrl, RenderLeftHandJointsLine1, renderLine[1]);
    }


    public void ShowHipJointsP1(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderHipJointsLine, renderLine[0]);
    }

    public void ShowHipJointsP2(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderHipJointsLine1, renderLine[1]);
    }

    public void ShowHipJoints(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderHipJointsLine, renderLine[0]);
        ShowJointsLine(ctrl, RenderHipJointsLine1, renderLine[1]);
    }


    /// <summary>
    /// The Neek toggles trace the LeftLeg and RightLeg position tracks.
    /// </summary>
    public void ShowrLeftNeekJointsP1(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderLeftNeekJointsLine, renderLine[0]);
    }

    public void ShowrLeftNeekJointsP2(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderLeftNeekJointsLine1, renderLine[1]);
    }

    public void ShowrLeftNeekJoints(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderLeftNeekJointsLine, renderLine[0]);
        ShowJointsLine(ctrl, RenderLeftNeekJointsLine1, renderLine[1]);
    }

    public void ShowrRightNeekJointsP1(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderRightNeekJointsLine, renderLine[0]);
    }

    public void ShowrRightNeekJointsP2(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderRightNeekJointsLine1, renderLine[1]);
    }

    public void ShowrRightNeekJoints(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderRightNeekJointsLine, renderLine[0]);
        ShowJointsLine(ctrl, RenderRightNeekJointsLine1, renderLine[1]);
    }

    public void ShowrLeftShoulderJointsP1(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderLeftShoulderJointsLine, renderLine[0]);
    }

    public void ShowrLeftShoulderJointsP2(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderLeftShoulderJointsLine1, renderLine[1]);
    }


    public void ShowrRightShoulderJointsP1(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderRightShoulderJointsLine, renderLine[0]);
    }

    public void ShowrRightShoulderJointsP2(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderRightShoulderJointsLine1, renderLine[1]);
    }

    public void ShowrRightShoulderJoints(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderRightShoulderJointsLine, renderLine[0]);
        ShowJointsLine(ctrl, RenderRightShoulderJointsLine1, renderLine[1]);
    }

    public void ShowLeftElbowJointsP1(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderLeftElbowJointsLine, renderLine[0]);
    }

    public void ShowRightElbowJointsP1(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderRightElbowJointsLine, renderLine[0]);
    }

    public void ShowLeftElbowJointsP2(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderLeftElbowJointsLine1, renderLine[1]);
    }

    public void ShowRightElbowJointsP2(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderRightElbowJointsLine1, renderLine[1]);
    }


    public void ShowrLeftArmJointsP1(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderLeftArmJointsLine, renderLine[0]);
    }

    public void ShowrRightArmJointsP1(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderRightArmJointsLine, renderLine[0]);
    }

    public void ShowrLeftArmJointsP2(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderLeftArmJointsLine1, renderLine[1]);
    }

    public void ShowrRightArmJointsP2(bool ctrl)
    {
        ShowJointsLine(ctrl, RenderRightArmJointsLine1, renderLine[1]);
    }

    /// <summary>
    /// isRight true subscribes the LeftForeArm trace of peoples[1], and false subscribes its
    /// RightForeArm trace. Both use renderLine[1].
    /// </summary>
    public void ShowTrailElbowJointsP2(bool ctrl, bool isRight = true)
    {
        if (isRight)
        {
            ShowJointsLine(ctrl, RenderLeftElbowJointsLine1, renderLine[1]);
        }
        else
        {
            ShowJointsLine(ctrl, RenderRightElbowJointsLine1, renderLine[1]);
        }
    }

    public void ShowElbowJoints(bool ctrl)
    {
    }

    private void RenderHipJointsLine()
    {
        RenderJointsline(SkeletonType.Hips, peoples[0]);
    }

    private void RenderHipJointsLine1()
    {
        RenderJointsline(SkeletonType.Hips, peoples[1]);
    }


    private void RenderLeftHandJointsLine()
    {
        RenderJointsline(SkeletonType.Club, peoples[0]);
    }

    private void RenderLeftHandJointsLine1()
    {
        RenderJointsline(SkeletonType.Club, peoples[1]);
    }

    private void RenderRightHandJointsLine()
    {
        RenderJointsline(SkeletonType.Club, peoples[0]);
    }

    private void RenderRightHandJointsLine1()
    {
        RenderJointsline(SkeletonType.Club, peoples[1]);
    }

    private void RenderLeftNeekJointsLine()
    {
        RenderJointsline(SkeletonType.LeftLeg, peoples[0]);
    }

    private void RenderLeftNeekJointsLine1()
    {
        RenderJointsline(SkeletonType.LeftLeg, peoples[1]);
    }

    private void RenderRightNeekJointsLine()
    {
        RenderJointsline(SkeletonType.RightLeg, peoples[0]);
    }

    private void RenderRightNeekJointsLine1()
    {
        RenderJointsline(SkeletonType.RightLeg, peoples[1]);
    }

    private void RenderLeftShoulderJointsLine()
    {
        RenderJointsline(SkeletonType.LeftShoulder, peoples[0]);
    }

    private void RenderLeftShoulderJointsLine1()
    {
        RenderJointsline(SkeletonType.LeftShoulder, peoples[1]);
    }

    private void RenderRightShoulderJointsLine()
    {
        RenderJointsline(SkeletonType.RightShoulder, peoples[0]);
    }

    private void RenderRightShoulderJointsLine1()
    {
        RenderJointsline(SkeletonType.RightShoulder, peoples[1]);
    }


    private void RenderRightArmJointsLine()
    {
        RenderJointsline(SkeletonType.RightArm, peoples[0]);
    }

    private void RenderRightArmJointsLine1()
    {
        RenderJointsline(SkeletonType.RightArm, peoples[1]);
    }

    private void RenderLeftArmJointsLine()
    {
        RenderJointsline(SkeletonType.LeftArm, peoples[0]);
    }

    private void RenderLeftArmJointsLine1()
    {
        RenderJointsline(SkeletonType.LeftArm, peoples[1]);
    }

    private void RenderRightElbowJointsLine()
    {
        RenderJointsline(SkeletonType.RightForeArm, peoples[0]);
    }

    private void RenderRightElbowJointsLine1()
    {
        RenderJointsline(SkeletonType.RightForeArm, peoples[1]);
    }

    private void RenderLeftElbowJointsLine()
    {
        RenderJointsline(SkeletonType.LeftForeArm, peoples[0]);
    }

    private void RenderLeftElbowJointsLine1()
    {
        RenderJointsline(SkeletonType.LeftForeArm, peoples[1]);
    }

    /// <summary>
    /// Draws only when the person has a recorded position track for the type. Otherwise the call
    /// does nothing.
    /// </summary>
    private void RenderJointsline(SkeletonType type, People people)
    {
        if ((people.SkeletonTypePosList).ContainsKey(type))
        {
            RenderJointslineLogic(people.SkeletonTypePosList[type], people);
        }
    }

    /// <summary>
    /// Same subscription rules as ShowLine: repeated true calls stack duplicate subscriptions, and
    /// each false call removes one.
    /// </summary>
    private void ShowJointsLine(bool ctrl, RenderLine.RenderLogic logic, RenderLine renderline)
    {
        if (ctrl)
        {
            renderline.OnRender += logic;
        }

        else
        {
            renderline.OnRender -= logic;
        }
    }

    /// <summary>
    /// Clears whatever each RenderLine keeps, independently of the subscribed delegates, which stay
    /// attached.
    /// </summary>
    public void ShowJointsLineClear()
    {
        renderLine[0].ClearAllLines();
        renderLine[1].ClearAllLines();
    }

    public void ShowJointsLineClearP1()
    {
        renderLine[0].ClearAllLines();
    }

    public void ShowJointsLineClearP2()
    {
        renderLine[1].ClearAllLines();
    }

    /// <summary>
    /// Draws the position track up to the playhead as a polyline sampled every interval frames. The
    /// track is assumed to be indexed by frame, like ClubPathIndexList.
    /// </summary>
    private void RenderJointslineLogic(Vector3[] pos, People people)
    {
        if (isTest)
        {
            return;
        }

        var tempIndex = 0;

        // A playhead of 0 draws nothing. A positive playhead draws up to the frame before it, and
        // a negative one draws the whole track.
        if (people.PlayCurrentIndex == 0)
        {
            tempIndex = 0;
        }

        else if (people.PlayCurrentIndex > 0)
        {
            tempIndex = people.PlayCurrentIndex < pos.Length ? people.PlayCurrentIndex - 1 : pos.Length;
        }

        else
        {
            tempIndex = pos.Length - 1;
        }

        // For example, with PlayCurrentIndex 25, 100 positions and interval 5, tempIndex is 24 and
        // 24/5 = 4, so i runs from 1 to 3 and draws the segments 0–5, 5–10 and 10–15. Each segment
        // is colored by GetColor at its end frame.
        for (var i = 1; i < tempIndex / interval; i++)
        {
            var color = GetColor(people, i * interval);
            GL.Color(color);
            GL.Vertex(pos[i * interval - interval]);
            GL.Vertex(pos[i * interval]);

            // 冲击线加宽

            if (addLineSize > 0)
            {
                // The extra copies reuse the color already set for this segment and are shifted
                // step by step by addLineOffsize.
                for (var j = 1; j < addLineSize + 1; j++)
                {
                    GL.Vertex(pos[i * interval - interval] - addLineOffsize * j);
                    GL.Vertex(pos[i * interval] - addLineOffsize * j);
                }
            }
        }
    }

    #endregion
}
