/*
 * Draws live angle readouts for one of two tracked people as UI Text labels placed over the 3D
 * scene, plus degree markers around a training circle. Each frame, Update runs a fixed list of
 * refreshers. Most of them pass a visibility flag from people.bodyLine, a bone pair and a
 * BodyLineType to RefreshLabel; the thigh line has its own method. For each label, RefreshLabel
 * creates it on first need and computes the angle, either live from skeleton transforms or from
 * GetStoreValue depending on the recording state. It then places the label with
 * CalculateLabelPosition and SetLabelPoistion and scales its font from the camera distance. During
 * training play it colours the label through SetOutRangeAlert, which also writes the shared
 * TrainActionView.isOutRange flag and feeds the Circle singleton. init must bind the person,
 * camera and canvas before any refresher runs, because all of them dereference those fields.
 */
using zalroVex.Data;
using UnityEngine;
using UnityEngine.UI;
using Client.Utils;
namespace zalroVex.UI.Pad
{
    /// <summary>
    /// Meant to sit on the same GameObject as a Canvas. init fetches that Canvas with GetComponent,
    /// and SetLabelPoistion measures positions in the canvas rectangle while parenting every label
    /// under this transform. Both only line up when they are the same object.
    /// </summary>
    public class BodyLineUI : MonoBehaviour
    {
        /// <summary>
        /// The tracked person whose skeleton, hit frames, display flags and stored values feed
        /// every label. init fills it from slot 0 or 1 of PeopleMag's list. While it is null,
        /// Update calls init again before refreshing.
        /// </summary>
        public People people;

        /// <summary>
        /// Camera that SetLabelPoistion uses to project world points to the screen. init assigns it
        /// together with the person slot, so each readout is projected through the camera that
        /// views the person it measures.
        /// </summary>
        public Camera PeopleCamera;

        /// <summary>
        /// 为第一个人还是第二个人
        /// </summary>
        public BodyLineUIEnum type;

        /// <summary>
        /// Camera controller whose distance and CurrentDistance set the font size of every label:
        /// size = BodyLineUI_Font_Max * distance / CurrentDistance, clamped between the configured
        /// minimum and maximum. As CurrentDistance grows beyond distance the labels shrink. While
        /// this is null, font sizes are left as they are.
        /// </summary>
        public WowCamera wowCamera;
         //canvas
        public Canvas _canvas;
        /// <summary>
        /// Scratch angle shared by the live branches of RefreshLabel and by
        /// RefreashUpLegCenterLabel. Each branch writes it just before passing it to
        /// SetOutRangeAlert within the same call, so its value carries no meaning from one call to
        /// the next.
        /// </summary>
        private float currentAngle;
        /// <summary>
        /// Radius, in world units, of the circle that holds the training markers around the world
        /// origin. The zero marker sits at (+Radius, 0, 0) or (-Radius, 0, 0), and each bound
        /// marker sits at Radius times (cos θ, sin θ) on the x–z plane.
        /// </summary>
        private const float Radius = 1.2f;
        #region Train
        /// <summary>
        /// Training circle markers. The min marker shows the Greater target or the lower range
        /// value, the max marker shows the Less target or the upper range value, and the zero
        /// marker shows the 0° reference. Any marker not assigned in the inspector is instantiated
        /// from RESOURCE_ENUM.IP_BODYLINEUI the first time it is needed.
        /// </summary>
        public Text TrainCircleMinLabel;
        public Text TrainCircleMaxLabel;
        public Text TrainCircleZeroLabel;
        #endregion

        #region Lable
        /// <summary>
        /// Per-line readout labels. Any field left empty is instantiated from
        /// RESOURCE_ENUM.IP_BODYLINEUI the first time its line is shown. It is then kept in this
        /// field, because RefreshLabel receives the field by ref and writes the new Text back into
        /// it.
        /// </summary>
        public Text LeadElbowAngleLabel;
        public Text TrailElbowAngleLabel;
        public Text LeadKneeAngleLabel;
        public Text TrailKneeAngleLabel;
        public Text StrideLabel;
        public Text LeadWristLabel;
        public Text LeadArmAdductionLabel;
        public Text TrailWristLable;
        public Text TrailArmAdductionLabel;
        public Text SideTiltLabel;
        public Text shoulderLineLabel;
        public Text ribcageLabel;
        public Text hipLineLabel;
        public Text spineLineLabel;
        public Text kneesLineLabel;
        public Text armsLineLabel;
        public Text armsForeLineLabel;
        public Text headLabel;
        public Text headForwardTiltLabel;
        public Text headSideTiltLabel;
        public Text shoulderTiltLabel;
        public Text hipSideTiltLabel;
        public Text hipForwardTiltLabel;
        public Text ribcageSideTiltLabel;
        public Text ribcageForwardTiltLabel;
        public Text upLegCenterLabel;
        #endregion

        void Awake()
        {
        }

        // Start is called before the first frame update
        void Start()
        {
            // Binds person, camera and canvas before the first Update. If the person slot is still
            // empty at this point, Update repeats the binding on later frames.
            init();
        }

        #region privte method
        private void init()
        {
            // People1 takes list slot 0 with Camera1 and Camera1Ctrl. Any other type value takes
            // slot 1 with Camera2 and Camera2Ctrl. The person, the projection camera and the
            // distance controller therefore always come from the same pair.
            if (type == BodyLineUIEnum.People1)
            {
                people = MonoSingleton<PeopleMag>.Instance.G_PeopleList[0];
                PeopleCamera = MonoSingleton<CameraMag>.Instance.Camera1;
                wowCamera = MonoSingleton<CameraMag>.Instance.Camera1Ctrl;
            }
            else
            {
                people = MonoSingleton<PeopleMag>.Instance.G_PeopleList[1];
                PeopleCamera = MonoSingleton<CameraMag>.Instance.Camera2;
                wowCamera = MonoSingleton<CameraMag>.Instance.Camera2Ctrl;
            }

            // The Canvas is read from this GameObject. SetLabelPoistion converts screen points
            // into this canvas's rectangle and then parents labels under this transform; both
            // operations refer to the same object, so the converted point is valid as an anchored
            // position.
            _canvas = GetComponent<Canvas>();
        }

        // Update is called once per frame
        void Update()
        {
            // Keeps retrying the binding on each frame until a person is available. Every
            // refresher below reads people.bodyLine or people's skeleton, so they all need people
            // to be set first.
            if (people == null)
            {
                init();
            }
            // Each refresher drives a single label. They share only currentAngle and the
            // TrainActionView.isOutRange flag. When several refreshers reach SetOutRangeAlert in
            // one frame, the flag keeps the verdict of the last one in this call order.
            RefreashShoulderLabel();
            RefreashHipLabel();
            RefreashSpineLabel();
            RefreashKneesLabel();
            RefreashArmsLabel();
            RefreashArmsForeLabel();
            RefreashRibcageLabel();

            // The thigh readout goes through its own method instead of RefreshLabel, because its
            // line joins two midpoints rather than two bones.
            RefreashUpLegCenterLabel();
            RefreashSideTiltLabel();
            RefreashLeadWristLabel();
            RefreashLeadArmAdductionLabel();
            RefreashTrailWristLabel();
            RefreashTrailArmAdductionLabel();
            RefreashHeadLabel();
            RefreashHeadForwardTiltLabel();
            RefreashHeadSideTiltLabel();
            #region 新增
            // The tilt and forward-tilt readouts reuse the bone pairs of their turn lines.
            // RefreshLabel routes them to separate calculations by their BodyLineType.
            RefreshShoulderTiltLine();
            RefreshHipSideTiltLine();
            RefreshHipForwardTiltLabel();
            RefreshRibcageSideTiltLabel();
            RefreshRibcageForwardTiltLabel();
            #endregion
            // Joint-angle readouts: elbows and knees pick their bones inside RefreshLabel by
            // handedness. The stride readout compares the current foot line with the foot line at
            // the Idle frame.
            RefreashLeadElbowAngleLabel();
            RefreashTrailElbowAngleLabel();
            RefreashLeadKneeAngleLabel();
            RefreashTrailKneeAngleLabel();
            RefreashStrideLabel();
            // The circle markers appear only in Train or Train_Softball, and only while the
            // trained object is None, Thighs, Pelvis, Shoulders, Ribcage or Head. These are the
            // same objects for which SetOutRangeAlert feeds the Circle widget. Any other
            // combination hides the zero marker and both bound markers.
            if ((MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train||MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train_Softball)
                && (TrainActionView.CurrentTrainObjectState == TrainObjectState.None || TrainActionView.CurrentTrainObjectState == TrainObjectState.Thighs || TrainActionView.CurrentTrainObjectState == TrainObjectState.Pelvis
                || TrainActionView.CurrentTrainObjectState == TrainObjectState.Shoulders || TrainActionView.CurrentTrainObjectState == TrainObjectState.Ribcage || TrainActionView.CurrentTrainObjectState == TrainObjectState.Head))
            {
                RefreshCircleZeroLabel(true);
                // The bound markers show only while a training run is in Play, which is also the
                // only time SetOutRangeAlert compares values against those bounds. Outside Play
                // they are hidden but kept for reuse.
                if (MonoSingleton<MainUIContext>.Instance.PlayerTrainState == PlayerTrainState.Play)
                {
                    RefreshCircleBoundaryLabel(true);
                }
                else
                {
                    RefreshCircleBoundaryLabel(false);
                }
            }
            else
            {
                RefreshCircleZeroLabel(false);
                RefreshCircleBoundaryLabel(false);
            }
        }
        //不好观察
        private void RefreshCircleBoundaryLabel(bool bShow)
        {
            // Which bound markers appear depends on TrainActionView.CurrentConditionState. Greater
            // drives only the min marker from strGreaterData, and Less drives only the max marker
            // from strLessData. Any other condition drives both markers, from strMinData and
            // strMaxData.
            if (bShow)
            {
                if (TrainActionView.CurrentConditionState == TrainConditionState.Greater)
                {
                    // On the first call this only instantiates the marker; it gets its position
                    // and text from the next call onward, so a new marker appears one frame late.
                    // If the resource manager returns null, the field stays null and creation is
                    // tried again next frame.
                    if (TrainCircleMinLabel == null)
                    {
                        GameObject labelObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINEUI);
                        if (labelObj != null)
                        {
                            TrainCircleMinLabel = Common.GetComponet<Text>(labelObj);
                        }
                    }
                    else
                    {
                        if (!TrainCircleMinLabel.gameObject.activeSelf)
                        {
                            TrainCircleMinLabel.gameObject.SetActive(true);
                        }
                        // The target is parsed from TrainActionView's string on every call, so a
                        // change there shows at once. float.Parse throws on text that is not a
                        // number, which would end this Update for the frame.
                        float angle = float.Parse(TrainActionView.strGreaterData);
                        float newAngle = angle;
                        // Mirrors the angle across the circle for users whose grasp_ClubeStyle is
                        // false: 30 becomes 150. This keeps the bound on the same side as the zero
                        // marker, which sits at -Radius for those users. Without a current user
                        // the angle is used unmirrored.
                        if (DataManager.Instance.usersData != null && DataManager.Instance.usersData.CurrentApplyUser != null && !DataManager.Instance.usersData.CurrentApplyUser.userBaseInfo.grasp_ClubeStyle)
                        {
                            newAngle = 180 - angle;
                        }

                        // Converts degrees to radians and then to a point on the flat circle. For
                        // angle 30, unmirrored: x = 1.2 · cos 30° ≈ 1.04 and z = 1.2 · sin 30° =
                        // 0.6. The y of 0.01 lifts the anchor slightly above y = 0.
                        float fAngle = newAngle / 180 * Mathf.PI;
                        float x = Radius * Mathf.Cos(fAngle);
                        float z = Radius * Mathf.Sin(fAngle);
                        Vector3 position = new Vector3(x, 0.01f, z);
                        SetLabelPoistion(position, ref TrainCircleMinLabel);                   
                        // Negative targets show their magnitude with a green C, positive ones with
                        // a yellow O, and exactly zero shows plain degrees. For example, -25 reads
                        // "25 C" and 25 reads "25 O". The colour tags only render as colour when
                        // rich text is enabled on the Text.
                        if (angle < 0)
                        {
                            TrainCircleMinLabel.text = Mathf.Abs(angle) + "<color=#00cc00> C</color>";
                        }
                        else if (angle > 0)
                        {
                            TrainCircleMinLabel.text = angle + "<color=#ffff00> O</color>";
                        }
                        else
                        {
                            TrainCircleMinLabel.text = angle.ToString() + "°";
                        }
                    }
                }
                else if (TrainActionView.CurrentConditionState == TrainConditionState.Less)
                {
                    // Less condition: the same create-then-place steps as the Greater branch,
                    // applied to the max marker and strLessData.
                    if (TrainCircleMaxLabel == null)
                    {
                        GameObject labelObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINEUI);
                        if (labelObj != null)
                        {
                            TrainCircleMaxLabel = Common.GetComponet<Text>(labelObj);
                        }
                    }
                    else
                    {
                        if (!TrainCircleMaxLabel.gameObject.activeSelf)
                        {
                            TrainCircleMaxLabel.gameObject.SetActive(true);
                        }
                        float angle = float.Parse(TrainActionView.strLessData);
                        float newAngle = angle;
                        // The same mirroring as in the Greater branch, so the max marker lies on
                        // the same side as the zero marker.
                        if (DataManager.Instance.usersData != null && DataManager.Instance.usersData.CurrentApplyUser != null && !DataManager.Instance.usersData.CurrentApplyUser.userBaseInfo.grasp_ClubeStyle)
                        {
                            newAngle = 180 - angle;
                        }
                        float fAngle = newAngle / 180 * Mathf.PI;
                        float x = Radius * Mathf.Cos(fAngle);
                        float z = Radius * Mathf.Sin(fAngle);
                        Vector3 position = new Vector3(x, 0.01f, z);
                        SetLabelPoistion(position, ref TrainCircleMaxLabel);
                      
                        if (angle < 0)
                        {
                            TrainCircleMaxLabel.text = Mathf.Abs(angle) + "<color=#00cc00> C</color>";
                        }
                        else if (angle > 0)
                        {
                            TrainCircleMaxLabel.text = angle + "<color=#ffff00> O</color>";
                        }
                        else
                        {
                            TrainCircleMaxLabel.text = angle.ToString() + "°";
                        }
                    }
                }
                else
                {
                    #region 创建或显示下限
                    // Range condition: the min marker is driven from strMinData here, and the max
                    // marker from strMaxData below. Each marker is created on its first frame and
                    // positioned from the next.
                    if (TrainCircleMinLabel == null)
                    {
                        GameObject labelObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINEUI);
                        if (labelObj != null)
                        {
                            TrainCircleMinLabel = Common.GetComponet<Text>(labelObj);
                        }
                    }
                    else
                    {
                        if (!TrainCircleMinLabel.gameObject.activeSelf)
                        {
                            TrainCircleMinLabel.gameObject.SetActive(true);
                        }
                        float angle = float.Parse(TrainActionView.strMinData);
                        float newAngle = angle;
                        if (DataManager.Instance.usersData != null && DataManager.Instance.usersData.CurrentApplyUser != null && !DataManager.Instance.usersData.CurrentApplyUser.userBaseInfo.grasp_ClubeStyle)
                        {
                            newAngle = 180 - angle;
                        }
                        float fAngle = newAngle / 180 * Mathf.PI;
                        float x = Radius * Mathf.Cos(fAngle);
                        float z = Radius * Mathf.Sin(fAngle);
                        Vector3 position = new Vector3(x, 0.01f, z);
                        SetLabelPoistion(position, ref TrainCircleMinLabel);
                       
                        if (angle < 0)
                        {
                            TrainCircleMinLabel.text = Mathf.Abs(angle) + "<color=#00cc00> C</color>";
                        }
                        else if (angle > 0)
                        {
                            TrainCircleMinLabel.text = angle + "<color=#ffff00> O</color>";
                        }
                        else
                        {
                            TrainCircleMinLabel.text = angle.ToString() + "°";
                        }
                    }
                    #endregion

                    #region 创建或显示上限
                    // Upper bound of the range. It uses the same placement and text rules, so for
                    // users whose grasp_ClubeStyle is false both bounds are mirrored together.
                    if (TrainCircleMaxLabel == null)
                    {
                        GameObject labelObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINEUI);
                        if (labelObj != null)
                        {
                            TrainCircleMaxLabel = Common.GetComponet<Text>(labelObj);
                        }
                    }
                    else
                    {
                        if (!TrainCircleMaxLabel.gameObject.activeSelf)
                        {
                            TrainCircleMaxLabel.gameObject.SetActive(true);
                        }
                        float angle = float.Parse(TrainActionView.strMaxData);
                        float newAngle = angle;
                        if (DataManager.Instance.usersData != null && DataManager.Instance.usersData.CurrentApplyUser != null && !DataManager.Instance.usersData.CurrentApplyUser.userBaseInfo.grasp_ClubeStyle)
                        {
                            newAngle = 180 - angle;
                        }
                        float fAngle = newAngle / 180 * Mathf.PI;
                        float x = Radius * Mathf.Cos(fAngle);
                        float z = Radius * Mathf.Sin(fAngle);
                        Vector3 position = new Vector3(x, 0.01f, z);
                        SetLabelPoistion(position, ref TrainCircleMaxLabel);
                        if (angle < 0)
                        {
                            TrainCircleMaxLabel.text = Mathf.Abs(angle) + "<color=#00cc00> C</color>";
                        }
                        else if (angle > 0)
                        {
                            TrainCircleMaxLabel.text = angle + "<color=#ffff00> O</color>";
                        }
                        else
                        {
                            TrainCircleMaxLabel.text = angle.ToString() + "°";
                        }
                    }
                    #endregion
                }
            }
            else
            {
                // Hiding only deactivates the markers. The references stay, so showing them again
                // needs no new instance.
                if (TrainCircleMinLabel != null)
                {
                    if (TrainCircleMinLabel.gameObject.activeSelf)
                    {
                        TrainCircleMinLabel.gameObject.SetActive(false);
                    }
                }

                if (TrainCircleMaxLabel != null)
                {
                    if (TrainCircleMaxLabel.gameObject.activeSelf)
                    {
                        TrainCircleMaxLabel.gameObject.SetActive(false);
                    }
                }
            }

            // Font scaling runs whether the marker is shown or hidden. For example, with Font_Max
            // 40, distance 3 and CurrentDistance 6, the raw size is 20, which survives the clamp
            // as long as Font_Min is at most 20. With CurrentDistance 2 the raw size is 60, which
            // is clamped back to 40.
            if (TrainCircleMinLabel != null && wowCamera != null)
            {
                TrainCircleMinLabel.fontSize = (int)(Base.It.ConfigData.BodyLineUI_Font_Max * wowCamera.distance / wowCamera.CurrentDistance);
                TrainCircleMinLabel.fontSize = Mathf.Clamp(TrainCircleMinLabel.fontSize, Base.It.ConfigData.BodyLineUI_Font_Min, Base.It.ConfigData.BodyLineUI_Font_Max);
            }
            if (TrainCircleMaxLabel != null && wowCamera != null)
            {
                TrainCircleMaxLabel.fontSize = (int)(Base.It.ConfigData.BodyLineUI_Font_Max * wowCamera.distance / wowCamera.CurrentDistance);
                TrainCircleMaxLabel.fontSize = Mathf.Clamp(TrainCircleMaxLabel.fontSize, Base.It.ConfigData.BodyLineUI_Font_Min, Base.It.ConfigData.BodyLineUI_Font_Max);
            }

        }

        private void RefreshCircleZeroLabel(bool bShow)
        {
            // Keeps the 0° marker fixed on the x axis. It sits at +Radius for users whose
            // grasp_ClubeStyle is true and at -Radius otherwise, which is where a target of 0
            // lands after the bound markers' mirroring.
            if (bShow)
            {
                // As with the bound markers, the first call only creates the marker; position and
                // text follow from the next call.
                if (TrainCircleZeroLabel == null)
                {
                    GameObject labelObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINEUI);
                    if (labelObj != null)
                    {
                        TrainCircleZeroLabel = Common.GetComponet<Text>(labelObj);
                    }
                }
                else
                {
                    if (!TrainCircleZeroLabel.gameObject.activeSelf)
                    {
                        TrainCircleZeroLabel.gameObject.SetActive(true);
                    }
                    // Without a current user the marker keeps its previous position, but it is
                    // still activated and its text is still set.
                    if (DataManager.Instance.usersData != null && DataManager.Instance.usersData.CurrentApplyUser != null)
                    {
                        if (!DataManager.Instance.usersData.CurrentApplyUser.userBaseInfo.grasp_ClubeStyle)
                        {
                            SetLabelPoistion(new Vector3(-Radius, 0, 0), ref TrainCircleZeroLabel);
                           
                        }
                        else
                        {
                            SetLabelPoistion(new Vector3(Radius, 0, 0), ref TrainCircleZeroLabel);                           
                        }
                    }
                    string str = "°";
                    TrainCircleZeroLabel.text = "0" + str;
                }
            }
            else
            {
                if (TrainCircleZeroLabel != null)
                {
                    if (TrainCircleZeroLabel.gameObject.activeSelf)
                    {
                        TrainCircleZeroLabel.gameObject.SetActive(false);
                    }
                }
            }

            // Uses the same distance-based font scaling as the other labels, so the zero marker
            // matches the size of the bound markers.
            if (TrainCircleZeroLabel != null && wowCamera != null)
            {
                TrainCircleZeroLabel.fontSize = (int)(Base.It.ConfigData.BodyLineUI_Font_Max * wowCamera.distance / wowCamera.CurrentDistance);
                TrainCircleZeroLabel.fontSize = Mathf.Clamp(TrainCircleZeroLabel.fontSize, Base.It.ConfigData.BodyLineUI_Font_Min, Base.It.ConfigData.BodyLineUI_Font_Max);
            }
        }


        /// <summary>
        /// The LeadEblowAngle branch chooses its bones by handedness: the left upper arm and
        /// forearm for right-handed users, the right ones otherwise. The spine pair passed here
        /// only fills the parameters.
        /// </summary>
        private void RefreashLeadElbowAngleLabel()
        {
            RefreshLabel(people.bodyLine.isShowLeadElbowAngle, SkeletonType.Spine, SkeletonType.Spine2, ref LeadElbowAngleLabel, BodyLineType.LeadEblowAngle);
        }

        private void RefreashTrailElbowAngleLabel()
        {
            RefreshLabel(people.bodyLine.isShowTrailElbowAngle, SkeletonType.Spine, SkeletonType.Spine2, ref TrailElbowAngleLabel, BodyLineType.TrailElbowAngle);
        }

        /// <summary>
        /// The LeadKneeAngle branch uses the left thigh and lower leg for right-handed users and
        /// the right side otherwise.
        /// </summary>
        private void RefreashLeadKneeAngleLabel()
        {
            RefreshLabel(people.bodyLine.isShowLeadKneeAnlge, SkeletonType.Spine, SkeletonType.Spine2, ref LeadKneeAngleLabel, BodyLineType.LeadKneeAngle);
        }

        private void RefreashTrailKneeAngleLabel()
        {
            RefreshLabel(people.bodyLine.isShowTrailKneeAnlge, SkeletonType.Spine, SkeletonType.Spine2, ref TrailKneeAngleLabel, BodyLineType.TrailKneeAngle);
        }

        /// <summary>
        /// Both feet are read from CurrentHitData's stored frame in the StrideLine branch. That
        /// branch compares the current foot line with the foot line at the swing's Idle frame.
        /// </summary>
        private void RefreashStrideLabel()
        {
            RefreshLabel(people.bodyLine.isShowStride, SkeletonType.LeftFoot, SkeletonType.RightFoot, ref StrideLabel, BodyLineType.StrideLine);
        }

        private void RefreashLeadWristLabel()
        {
            // The LeadWrist branch measures between the lead forearm and the Club bone. It takes
            // effect only for Swing or Swing_Softball data.
            RefreshLabel(people.bodyLine.isShowLeadWrist, SkeletonType.Spine, SkeletonType.Spine2, ref LeadWristLabel, BodyLineType.LeadWrist);
        }

        private void RefreashLeadArmAdductionLabel()
        {
            // The LeadArmAdduction branch measures the lead upper arm against Spine2's side axis,
            // choosing the side by handedness.
            RefreshLabel(people.bodyLine.isShowLeadArmAdduction, SkeletonType.Spine, SkeletonType.Spine2, ref LeadArmAdductionLabel, BodyLineType.LeadArmAdduction);
        }

        private void RefreashTrailWristLabel()
        {
            // The TrailWrist branch takes the trailing forearm and hand by handedness: the right
            // side for right-handed users.
            RefreshLabel(people.bodyLine.isShowTrailWirst, SkeletonType.LeftForeArm, SkeletonType.RightForeArm, ref TrailWristLable, BodyLineType.TrailWrist);
        }

        private void RefreashTrailArmAdductionLabel()
        {
            // The TrailArmAdduction branch measures the trailing upper arm against Spine2 and is
            // always computed from the live skeleton.
            RefreshLabel(people.bodyLine.isShowTrailArmAdduction, SkeletonType.LeftArm, SkeletonType.RightArm, ref TrailArmAdductionLabel, BodyLineType.TrailArmAdduction);
        }

        private void RefreashSideTiltLabel()
        {
            // From Hips to Spine2 gives the spine direction; the SideTilt branch measures its lean
            // within the x–y plane.
            RefreshLabel(people.bodyLine.isShowSideTitle, SkeletonType.Hips, SkeletonType.Spine2, ref SideTiltLabel, BodyLineType.SideTilt);
        }

        /// <summary>
        /// 肩部线
        /// </summary>
        private void RefreashShoulderLabel()
        {
            // The same LeftArm/RightArm pair drives both this shoulder turn and the shoulder tilt
            // in RefreshShoulderTiltLine. Only the BodyLineType differs between them.
            RefreshLabel(people.bodyLine.isShowShoulderLine, SkeletonType.LeftArm, SkeletonType.RightArm, ref shoulderLineLabel, BodyLineType.Shoulders);
        }
        /// <summary>
        /// 胸部线
        /// </summary>
        public void RefreashRibcageLabel()
        {
            // Spine2 is passed twice because the chest readouts use the rotation of that single
            // bone, not a line between two bones.
            RefreshLabel(people.bodyLine.isShowRibcageLine, SkeletonType.Spine2, SkeletonType.Spine2, ref ribcageLabel, BodyLineType.Ribcage);
        }
        /// <summary>
        /// 臀部线
        /// </summary>
        private void RefreashHipLabel()
        {
            // The pelvis line runs between the LeftUpLeg and RightUpLeg positions, and the label
            // is anchored at their midpoint.
            RefreshLabel(people.bodyLine.isShowHipLine, SkeletonType.LeftUpLeg, SkeletonType.RightUpLeg, ref hipLineLabel, BodyLineType.Pelvis);
        }
        /// <summary>
        /// 脊柱线
        /// </summary>
        private void RefreashSpineLabel()
        {
            // From Hips to Spine2 forms the spine line; the ForwardTilt branch measures its lean
            // within the y–z plane.
            RefreshLabel(people.bodyLine.isShowForwardTiltLine, SkeletonType.Hips, SkeletonType.Spine2, ref spineLineLabel, BodyLineType.ForwardTilt);
        }
        /// <summary>
        /// 膝盖线
        /// </summary>
        private void RefreashKneesLabel()
        {
            // The knee line runs between the LeftLeg and RightLeg positions and uses the same
            // flattened turn as the shoulders.
            RefreshLabel(people.bodyLine.isShowKneesLine, SkeletonType.LeftLeg, SkeletonType.RightLeg, ref kneesLineLabel, BodyLineType.Knee);
        }
        /// <summary>
        /// 手臂线
        /// </summary>
        private void RefreashArmsLabel()
        {
            // Same bone pair as the shoulder line. In the stored path, though, this line reads the
            // ArmLineAngle counter instead of ShoulderLineAngle.
            RefreshLabel(people.bodyLine.isShowArmsLine, SkeletonType.LeftArm, SkeletonType.RightArm, ref armsLineLabel, BodyLineType.Arms);
        }
        /// <summary>
        /// 手臂前线
        /// </summary>
        private void RefreashArmsForeLabel()
        {
            // The forearm line runs between the two forearm positions and, in the stored path,
            // reads ArmForeLineAngle.
            RefreshLabel(people.bodyLine.isShowArmsForeLine, SkeletonType.LeftForeArm, SkeletonType.RightForeArm, ref armsForeLineLabel, BodyLineType.ArmsFore);
        }
        /// <summary>
        /// 头娃
        /// </summary>
        public void RefreashHeadLabel()
        {
            // Head turn uses the Head bone's right axis, so the same bone is passed as both ends.
            RefreshLabel(people.bodyLine.isShowHeadLine, SkeletonType.Head, SkeletonType.Head, ref headLabel, BodyLineType.Head);
        }
        /// <summary>
        /// 头高
        /// </summary>
        public void RefreashHeadForwardTiltLabel()
        {
            // Head forward tilt uses the Head bone's forward axis.
            RefreshLabel(people.bodyLine.isShowHeadForwardTiltLine, SkeletonType.Head, SkeletonType.Head, ref headForwardTiltLabel, BodyLineType.HeadForwardTilt);
        }
        /// <summary>
        /// 头弯
        /// </summary>
        public void RefreashHeadSideTiltLabel()
        {
            // Head side tilt uses the Head bone's right axis, measured for elevation instead of
            // heading.
            RefreshLabel(people.bodyLine.isShowHeadSideTiltLine, SkeletonType.Head, SkeletonType.Head, ref headSideTiltLabel, BodyLineType.HeadSideTilt);
        }
        /// <summary>
        /// 肩倾
        /// </summary>
        public void RefreshShoulderTiltLine()
        {
            // Shoulder tilt shares the shoulder pair. Its label is placed at the opposite end of
            // the line from the shoulder turn label.
            RefreshLabel(people.bodyLine.isShowShoulderTiltLine, SkeletonType.LeftArm, SkeletonType.RightArm, ref shoulderTiltLabel, BodyLineType.ShouldersTilt);

        }
        /// <summary>
        /// 臀弯
        /// </summary>
        public void RefreshHipSideTiltLine()
        {
            // Hip side tilt shares the hip joint pair with the pelvis turn and measures the
            // elevation of that line.
            RefreshLabel(people.bodyLine.isShowHipSideTiltLine, SkeletonType.LeftUpLeg, SkeletonType.RightUpLeg, ref hipSideTiltLabel, BodyLineType.HipSideTilt);

        }
        /// <summary>
        /// 臀高
        /// </summary>
        public void RefreshHipForwardTiltLabel()
        {
            // The hip joint pair only sets the label anchor at their midpoint; the angle comes
            // from the Hips bone's forward axis.
            RefreshLabel(people.bodyLine.isShowHipForwardTiltLine, SkeletonType.LeftUpLeg, SkeletonType.RightUpLeg, ref hipForwardTiltLabel, BodyLineType.HipForwardTilt);
        }
        /// <summary>
        /// 胸弯
        /// </summary>
        public void RefreshRibcageSideTiltLabel()
        {
            // Chest side tilt measures the elevation of Spine2's right axis.
            RefreshLabel(people.bodyLine.isShowRibcageSideTiltLine, SkeletonType.Spine2, SkeletonType.Spine2, ref ribcageSideTiltLabel, BodyLineType.RibcageSideTilt);
        }
        /// <summary>
        /// 胸高
        /// </summary>
        public void RefreshRibcageForwardTiltLabel()
        {
            // Chest forward tilt measures the elevation of Spine2's forward axis.
            RefreshLabel(people.bodyLine.isShowRibcageForwardTiltLine, SkeletonType.Spine2, SkeletonType.Spine2, ref ribcageForwardTiltLabel, BodyLineType.RibcageForwardTilt);

        }

        /// <summary>
        /// Returns a world point for a label. It starts at center, moves length units along
        /// direction, and is then pushed sideways by offset, relative to Camera1's transform, away
        /// from that camera's line of sight. For example, with the defaults, a point left of
        /// Camera1's axis ends up 0.65 along the line and then 0.2 further to the camera's left.
        /// </summary>
        private Vector3 CalculateLabelPosition(Vector3 center, Vector3 direction, float length = 0.65f, float offset = 0.2f)
        {
            // A zero direction normalizes to zero and leaves pos at center. A length of 0, as used
            // for elbows and knees, also anchors the label on center itself.
            Vector3 pos = center + direction.normalized * length;

            // leftDir is the camera-to-point vector projected onto Camera1's left axis and then
            // normalized. That makes k exactly +1 when the point lies left of the view axis, -1
            // when it lies right, and 0 when the projection vanishes. The 0.8 thresholds therefore
            // only separate these three cases.
            Vector3 tempDir = pos - MonoSingleton<CameraMag>.Instance.Camera1.transform.position;
            Vector3 xDir = (MonoSingleton<CameraMag>.Instance.Camera1.transform.rotation * Vector3.left).normalized;
            Vector3 leftDir = Vector3.Project(tempDir, xDir).normalized;
            float k = Vector3.Dot(leftDir, xDir);
            if (k > 0.8f)
            {
                // Pushes the point further from the view axis along the camera's left or right. A
                // negative offset, as the stored side-tilt readout uses, pulls it toward the axis
                // instead. An offset of 0 leaves pos where it was.
                pos = MonoSingleton<CameraMag>.Instance.Camera1.transform.rotation * Vector3.left * offset + pos;
            }
            else if (k < -0.8f)
            {
                pos = MonoSingleton<CameraMag>.Instance.Camera1.transform.rotation * Vector3.right * offset + pos;
            }
            return pos;
        }
        /// <summary>
        /// 刷新角标签的方法
        /// </summary>
        /// <param name="isShow"></param>
        /// <param name="type1"></param>
        /// <param name="type2"></param>
        /// <param name="lineLabel"></param>
        /// <param name="bodyLine"></param>
        private void RefreshLabel(bool isShow, SkeletonType type1, SkeletonType type2, ref Text lineLabel, BodyLineType bodyLine = BodyLineType.None)
        {
            // Each call does one of three things. If the line is off, or there is no hit frame, it
            // hides the label; if the label does not exist yet, it creates it; otherwise it
            // activates the label, places it, writes the value and possibly colours it. Because
            // the new Text is only stored through the ref parameter, its first frame is spent on
            // creation and the value appears from the next call.
            if (isShow)
            {
                // Without a current hit frame there is nothing to measure. The label is hidden,
                // and the early return also skips the font scaling at the end.
                if (people.CurrentHitData == null)
                {
                    if (lineLabel != null)
                    {
                        lineLabel.gameObject.SetActive(false);
                    }
                    return;
                }
                // isRight follows the swinging user's grasp_ClubeStyle. It decides the sign flips,
                // which arm and leg count as lead or trail, and the side toward which labels are
                // offset.
                bool isRight = people.CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle;
                // True while the person is ReadyToRecord, or while Recording on the Swing page
                // with one of the listed data types. In that case the angles are computed each
                // frame from the live skeleton. Otherwise most branches place the label from the
                // skeleton but show a value read through GetStoreValue.
                bool isSwingPlayer = people.playerState == PlayerState.ReadyToRecord ||
                                 (people.playerState == PlayerState.Recording &&
                                  MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing &&
                                  (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitcher || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitching_Softball ||MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens
                                   || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Blank))
                                     ? true
                                     : false;


                // A new label starts white. If the resource manager returns null, lineLabel stays
                // null, creation is retried on the next call, and the font scaling below is
                // skipped.
                if (lineLabel == null)
                {
                    GameObject labelObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINEUI);
                    if (labelObj != null)
                    {
                        lineLabel = Common.GetComponet<Text>(labelObj);
                        lineLabel.color = Color.white;
                    }
                }
                else
                {
                    // rightDirection is +1 for right-handed users and -1 otherwise. Multiplying a
                    // line's direction by it puts the label toward the matching end of the line.
                    // The tilt readouts use -rightDirection, so they sit at the opposite end from
                    // the turn readout of the same line.
                    int rightDirection = 1;
                    if (!isRight)
                    {
                        rightDirection = -1;
                    }

                    // The colour is reset to white on each call that gets this far, before any
                    // alert check. A red alert therefore lasts only while SetOutRangeAlert keeps
                    // finding the value out of range, and labels that never reach SetOutRangeAlert
                    // stay white.
                    lineLabel.color = Color.white;


                    #region 躯干线
                    // BodyLineType.None, the parameter's default, shows a generic turn readout. It
                    // uses the two bones' positions from CurrentHitData's stored frame rather than
                    // the live skeleton.
                    if (bodyLine == BodyLineType.None)
                    {
                        if (!lineLabel.gameObject.activeSelf)
                        {
                            lineLabel.gameObject.SetActive(true);
                        }

                        Vector3 pos1 = people.CurrentHitData.skeletonsData[(int)type1].position;
                        Vector3 pos2 = people.CurrentHitData.skeletonsData[(int)type2].position;

                        Vector3 center = pos1 + (pos2 - pos1) / 2;
                        Vector3 dir = pos2 - pos1;

                        SetLabelPoistion(CalculateLabelPosition(center, rightDirection * dir), ref lineLabel);

                        // The line is flattened to the ground plane and its twist from world right
                        // is taken with HitDataCalculate.GetAngleYTwist. The result is then
                        // negated for right-handed users.
                        float angle = HitDataCalculate.GetAngleYTwist(Vector3.right, new Vector3(dir.x, 0, dir.z));
                        angle = isRight ? -angle : angle;
                        // The zero test truncates while F0 rounds. For example, -12.7 reads "13"
                        // with a green C, 40.2 reads "40" with a yellow O, and any value strictly
                        // between -1 and 1 reads a plain "0".
                        lineLabel.text = (int)angle != 0 ? (Mathf.Abs(angle).ToString("F0") + (angle < 0 ? "<color=#00cc00> C</color>" : "<color=#ffff00> O</color>")) : "0";
                    }
                    #endregion
                    #region 肩部线/肩倾线
                    else if (bodyLine == BodyLineType.Shoulders || bodyLine == BodyLineType.ShouldersTilt)
                    {
                        // In live mode, the shoulder readouts take both arm positions from
                        // CurrentHitData.skeletonsData, not from GetSkeleton.
                        if (isSwingPlayer)
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }

                            Vector3 pos1 = people.CurrentHitData.skeletonsData[(int)type1].position;
                            Vector3 pos2 = people.CurrentHitData.skeletonsData[(int)type2].position;
                            Vector3 center = pos1 + (pos2 - pos1) / 2;
                            Vector3 dir = pos2 - pos1;

                            if (bodyLine == BodyLineType.Shoulders)
                            {
                                SetLabelPoistion(CalculateLabelPosition(center, rightDirection * dir), ref lineLabel);

                                // Same flattened twist and sign rule as the generic branch. The
                                // value is kept in currentAngle so the alert check below can read
                                // it.
                                currentAngle = HitDataCalculate.GetAngleYTwist(Vector3.right, new Vector3(dir.x, 0, dir.z));
                                currentAngle = isRight ? -currentAngle : currentAngle;
                                lineLabel.text = (int)currentAngle != 0 ? (Mathf.Abs(currentAngle).ToString("F0") + (currentAngle < 0 ? "<color=#00cc00> C</color>" : "<color=#ffff00> O</color>")) : "0";

                                // For the shoulder turn, the alert runs whenever training is in
                                // Play. The shoulder tilt below additionally requires the trained
                                // object to be ShoulderTilt.
                                if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train|| MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train_Softball)
                                {
                                    if (MonoSingleton<MainUIContext>.Instance.PlayerTrainState == PlayerTrainState.Play)
                                    {
                                        SetOutRangeAlert(currentAngle, ref lineLabel);
                                    }
                                }
                            }
                            else if (bodyLine == BodyLineType.ShouldersTilt)
                            {
                                SetLabelPoistion(CalculateLabelPosition(center, -1 * rightDirection * dir), ref lineLabel);

                                // Elevation of the shoulder line: the angle between the line and
                                // its horizontal projection, from 0 to 90. It is positive when the
                                // line's far end points down and is negated for left-handed users.
                                // Example: dir (1, -1, 0) projects to (1, 0, 0), giving 45; dir.y
                                // is below 0, so the value is +45, or -45 when isRight is false.
                                Vector3 v1 = new Vector3(dir.x, 0, dir.z);
                                float a = Vector3.Angle(v1, dir);

                                a = dir.y < 0 ? a : -a;

                                a = isRight ? a : -a;

                                currentAngle = a;

                                // Tilt values are shown as signed whole degrees, without the C/O
                                // suffix used by the turn readouts.
                                lineLabel.text = a.ToString("F0");

                                if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train||MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train_Softball)
                                {
                                    if (MonoSingleton<MainUIContext>.Instance.PlayerTrainState == PlayerTrainState.Play && TrainActionView.CurrentTrainObjectState == TrainObjectState.ShoulderTilt)
                                    {
                                        SetOutRangeAlert(currentAngle, ref lineLabel);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Outside live capture, the label is still placed from the current
                            // skeleton pose, but the number comes from GetStoreValue and no alert
                            // is evaluated.
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }
                            Vector3 pos1 = people.GetSkeleton(type1).position;
                            Vector3 pos2 = people.GetSkeleton(type2).position;

                            Vector3 center = pos1 + (pos2 - pos1) / 2;
                            Vector3 dir = pos2 - pos1;

                          

                            if (bodyLine == BodyLineType.Shoulders)
                            {
                                SetLabelPoistion(CalculateLabelPosition(center, rightDirection * dir), ref lineLabel);

                                // The stored shoulder turn is shown with the same C/O formatting
                                // and truncating zero test as the live value.
                                float angle = people.GetStoreValue(HitDataCounterType.ShoulderLineAngle);
                                lineLabel.text = (int)angle != 0 ? (Mathf.Abs(angle).ToString("F0") + (angle < 0 ? "<color=#00cc00> C</color>" : "<color=#ffff00> O</color>")) : "0";
                            }
                            else
                            {
                                SetLabelPoistion(CalculateLabelPosition(center, -1 * rightDirection * dir), ref lineLabel);

                                // The stored shoulder tilt is shown as a signed whole number, like
                                // the live tilt.
                                float result = people.GetStoreValue(HitDataCounterType.ShoulderTiltAngle);
                                lineLabel.text = result.ToString("F0");
                            }
                        }

                    }
                    #endregion
                    #region 头转、头倾
                    else if (bodyLine == BodyLineType.Head)
                    {
                        // Head turn replaces the two-bone line with the Head bone's right axis.
                        // The label is anchored at the head and pushed along that axis toward the
                        // side chosen by handedness.
                        if (isSwingPlayer)
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }

                            Vector3 pos1 = people.GetSkeleton(type1).position;
                            Vector3 pos2 = pos1;
                            Vector3 dir = people.GetSkeleton(type1).rotation * Vector3.right;
                            SetLabelPoistion(CalculateLabelPosition(pos2, rightDirection * dir), ref lineLabel);

                            currentAngle = HitDataCalculate.GetAngleYTwist(Vector3.right, new Vector3(dir.x, 0, dir.z));
                            currentAngle = isRight ? -currentAngle : currentAngle;
                            lineLabel.text = (int)currentAngle != 0 ? (Mathf.Abs(currentAngle).ToString("F0") + (currentAngle < 0 ? "<color=#00cc00> C</color>" : "<color=#ffff00> O</color>")) : "0";

                            if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train|| MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train_Softball)
                            {
                                // Head turn, head forward tilt and head side tilt all alert when
                                // the trained object is Head. Each of them checks its own angle
                                // against the same bounds.
                                if (MonoSingleton<MainUIContext>.Instance.PlayerTrainState == PlayerTrainState.Play && TrainActionView.CurrentTrainObjectState == TrainObjectState.Head)
                                {
                                    SetOutRangeAlert(currentAngle, ref lineLabel);
                                }
                            }
                        }
                        else
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }

                            Vector3 pos1 = people.GetSkeleton(type1).position;
                            Vector3 pos2 = pos1;
                            Vector3 dir = people.GetSkeleton(type1).rotation * Vector3.right;

                            SetLabelPoistion(CalculateLabelPosition(pos2, rightDirection * dir), ref lineLabel);

                            // The stored head turn is read from the HeadTurnAngle counter and
                            // shown with C/O formatting.
                            float angle = people.GetStoreValue(HitDataCounterType.HeadTurnAngle);
                            lineLabel.text = (int)angle != 0 ? (Mathf.Abs(angle).ToString("F0") + (angle < 0 ? "<color=#00cc00> C</color>" : "<color=#ffff00> O</color>")) : "0";

                        }

                    }
                    #endregion
                    #region 头高
                    else if (bodyLine == BodyLineType.HeadForwardTilt)
                    {
                        if (isSwingPlayer)
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }

                            Vector3 pos1 = people.GetSkeleton(type1).position;
                            Vector3 pos2 = pos1;
                            // Head forward tilt uses the Head bone's forward axis and is positive
                            // when that axis points up. For example, forward (0, 0.5, 0.866) gives
                            // +30 and (0, -0.5, 0.866) gives -30. Placement follows the unflipped
                            // forward axis, so handedness plays no part here.
                            Vector3 dir = people.GetSkeleton(type1).rotation * Vector3.forward;

                            SetLabelPoistion(CalculateLabelPosition(pos2, dir), ref lineLabel);

                            Vector3 v1 = new Vector3(dir.x, 0, dir.z);
                            float a = Vector3.Angle(v1, dir);
                            a = dir.y < 0 ? -a : a;

                            currentAngle = a;

                            lineLabel.text = (a).ToString("F0");


                            if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train_Softball)
                            {
                                if (MonoSingleton<MainUIContext>.Instance.PlayerTrainState == PlayerTrainState.Play && TrainActionView.CurrentTrainObjectState == TrainObjectState.Head)
                                {
                                    SetOutRangeAlert(currentAngle, ref lineLabel);
                                }
                            }
                        }
                        else
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }

                            Vector3 pos1 = people.GetSkeleton(type1).position;
                            Vector3 pos2 = pos1;
                            Vector3 dir = people.GetSkeleton(type1).rotation * Vector3.forward;

                            SetLabelPoistion(CalculateLabelPosition(pos2, dir), ref lineLabel);

                            // The stored forward tilt comes from HeadForwardTiltAngle and is shown
                            // as a signed whole number.
                            var result = people.GetStoreValue(HitDataCounterType.HeadForwardTiltAngle);
                            lineLabel.text = result.ToString("F0");
                        }

                    }
                    #endregion
                    #region 头低
                    else if (bodyLine == BodyLineType.HeadSideTilt)
                    {
                        if (isSwingPlayer)
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }

                            Vector3 pos1 = people.GetSkeleton(type1).position;
                            Vector3 pos2 = pos1;
                            // Head side tilt measures the elevation of the Head bone's right axis.
                            // It is positive when that axis points down, and the sign is flipped
                            // for left-handed users, as for the shoulder tilt.
                            Vector3 dir = people.GetSkeleton(type1).rotation * Vector3.right;
                            SetLabelPoistion(CalculateLabelPosition(pos2, -1 * rightDirection * dir), ref lineLabel);

                            Vector3 v1 = new Vector3(dir.x, 0, dir.z);
                            float a = Vector3.Angle(v1, dir);

                            a = dir.y < 0 ? a : -a;

                            a = isRight ? a : -a;

                            currentAngle = a;

                            lineLabel.text = (a).ToString("F0");

                            if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train_Softball)
                            {
                                if (MonoSingleton<MainUIContext>.Instance.PlayerTrainState == PlayerTrainState.Play && TrainActionView.CurrentTrainObjectState == TrainObjectState.Head)
                                {
                                    SetOutRangeAlert(currentAngle, ref lineLabel);
                                }
                            }
                        }
                        else
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }

                            Vector3 pos1 = people.GetSkeleton(type1).position;
                            Vector3 pos2 = pos1;
                            Vector3 dir = people.GetSkeleton(type1).rotation * Vector3.right;
                            SetLabelPoistion(CalculateLabelPosition(pos2, -1 * rightDirection * dir), ref lineLabel);

                            // The stored side tilt comes from HeadSideBendAngle, and its label is
                            // placed at the opposite side, like the live one.
                            var result = people.GetStoreValue(HitDataCounterType.HeadSideBendAngle);
                            lineLabel.text = result.ToString("F0");
                        }

                    }
                    #endregion
                    #region 迈步线
                    else if (bodyLine == BodyLineType.StrideLine)
                    {
                        // In live capture this branch sets nothing, so the stride label keeps its
                        // previous activity, position and text; only the font scaling after the
                        // branch chain still applies.
                        if (isSwingPlayer)
                        {

                        }
                        else
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }

                            // Both current foot positions come from the stored hit frame and are
                            // flattened to y = 0. Handedness decides which foot is the start of
                            // the line.
                            Vector3 pos1 = people.CurrentHitData.skeletonsData[(int)type1].position;
                            Vector3 pos2 = people.CurrentHitData.skeletonsData[(int)type2].position;
                            Vector3 line1Pos1 = Vector3.zero;
                            Vector3 line1Pos2 = Vector3.zero;
                            if (isRight)
                            {
                                line1Pos1 = new Vector3(pos2.x, 0, pos2.z);
                                line1Pos2 = new Vector3(pos1.x, 0, pos1.z);
                            }
                            else
                            {
                                line1Pos1 = new Vector3(pos1.x, 0, pos1.z);
                                line1Pos2 = new Vector3(pos2.x, 0, pos2.z);
                            }

                            Vector3 line2Pos1 = Vector3.zero;
                            Vector3 line2Pos2 = Vector3.zero;

                            // The reference line uses the feet at the Idle frame: HitStates maps
                            // HitState.Idle to an index into CurrentSwingClubData.hitData. Without
                            // that entry both reference points stay at zero; the angle against a
                            // zero vector is then 0, and the label reads 0°.
                            if (people.CurrentSwingClubData != null && people.HitStates != null && people.HitStates.ContainsKey(HitState.Idle) && people.HitStates[HitState.Idle] >= 0)
                            {
                                int a = people.HitStates[HitState.Idle];
                                HitData hitData = people.CurrentSwingClubData.hitData[a];
                                Vector3 pos3 = hitData.skeletonsData[(int)SkeletonType.RightFoot].position;
                                Vector3 pos4 = hitData.skeletonsData[(int)SkeletonType.LeftFoot].position;
                                if (isRight)
                                {
                                    line2Pos1 = new Vector3(pos4.x, 0, pos4.z);
                                    line2Pos2 = new Vector3(pos3.x, 0, pos3.z);
                                }
                                else
                                {
                                    line2Pos1 = new Vector3(pos3.x, 0, pos3.z);
                                    line2Pos2 = new Vector3(pos4.x, 0, pos4.z);
                                }
                            }


                            //一个人的位置
                            Vector3 center = line1Pos2;
                            // The label is anchored near the end of the current foot line, 0.2
                            // along it, rather than at its midpoint.
                            Vector3 dir = line1Pos2 - line1Pos1;
                            SetLabelPoistion(CalculateLabelPosition(center, rightDirection * dir, 0.2f), ref lineLabel);
                            //两个线夹角的方向
                            float outD = (isRight ? 1 : -1) * Mathf.Sign(Vector3.Dot(Vector3.Cross(line2Pos2 - line2Pos1, line1Pos2 - line1Pos1), Vector3.up));
                            // The magnitude is the unsigned angle between the two flat lines, from
                            // 0 to 180, so the signed result lies between -180 and 180.
                            float result = outD * Vector3.Angle(line1Pos2 - line1Pos1, line2Pos2 - line2Pos1);
                            // The stride value is wrapped in a fixed blue colour tag with a degree
                            // sign, unlike the white, unsuffixed joint readouts.
                            lineLabel.text = string.Format("<color=#0051A6FF>{0:F0}°</color>", result);
                        }
                    }
                    #endregion
                    #region 臀部、臀倾线,臀高
                    else if (bodyLine == BodyLineType.Pelvis || bodyLine == BodyLineType.HipSideTilt || bodyLine == BodyLineType.HipForwardTilt)
                    {
                        // Pelvis turn, hip side tilt and hip forward tilt all anchor at the
                        // midpoint of the hip joints. The turn label sits 0.3 along the hip line,
                        // and the side tilt label sits at the opposite end at the default 0.65.
                        if (isSwingPlayer)
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }
                            Vector3 pos1 = people.GetSkeleton(type1).position;
                            Vector3 pos2 = people.GetSkeleton(type2).position;
                            Vector3 center = pos1 + (pos2 - pos1) / 2;
                            Vector3 dir = pos2 - pos1;
                            if (bodyLine == BodyLineType.Pelvis)
                            {
                                SetLabelPoistion(CalculateLabelPosition(center, rightDirection * dir, 0.3f), ref lineLabel);

                                // Pelvis turn uses the same flattened twist and handedness
                                // negation as the shoulder turn.
                                currentAngle = HitDataCalculate.GetAngleYTwist(Vector3.right, new Vector3(dir.x, 0, dir.z));
                                currentAngle = isRight ? -currentAngle : currentAngle;
                                lineLabel.text = (int)currentAngle != 0 ? (Mathf.Abs(currentAngle).ToString("F0") + (currentAngle < 0 ? "<color=#00cc00> C</color>" : "<color=#ffff00> O</color>")) : "0";
                            }
                            else if (bodyLine == BodyLineType.HipSideTilt)
                            {
                                SetLabelPoistion(CalculateLabelPosition(center, -1 * rightDirection * dir), ref lineLabel);
                                Vector3 v1 = new Vector3(dir.x, 0, dir.z);
                                float a = Vector3.Angle(v1, dir);
                                // Hip side tilt: the elevation of the hip line, positive when it
                                // points down, and flipped for left-handed users.
                                a = dir.y < 0 ? a : -a;
                                a = isRight ? a : -a;
                                currentAngle = a;
                                lineLabel.text = a.ToString("F0");
                            }
                            else if (bodyLine == BodyLineType.HipForwardTilt)
                            {
                                // Hip forward tilt uses the Hips bone's forward axis rather than
                                // the hip line. It is positive when that axis points up, which is
                                // the same rule as the head forward tilt.
                                Vector3 dir1 = people.GetSkeleton(SkeletonType.Hips).rotation * Vector3.forward;
                                SetLabelPoistion(CalculateLabelPosition(center, dir1), ref lineLabel);
                                Vector3 v1 = new Vector3(dir1.x, 0, dir1.z);
                                float a1 = Vector3.Angle(v1, dir1);
                                a1 = dir1.y < 0 ? -a1 : a1;
                                currentAngle = a1;
                                lineLabel.text = a1.ToString("F0");
                            }

                            // Each visible hip label checks its own angle against the bounds when
                            // the trained object is any of Pelvis, SidePelvis or ForwardPelvis.
                            if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train_Softball)
                            {
                                if (MonoSingleton<MainUIContext>.Instance.PlayerTrainState == PlayerTrainState.Play)
                                {
                                    if (TrainActionView.CurrentTrainObjectState == TrainObjectState.Pelvis || TrainActionView.CurrentTrainObjectState == TrainObjectState.SidePelvis || TrainActionView.CurrentTrainObjectState == TrainObjectState.ForwardPelvis)
                                    {
                                        SetOutRangeAlert(currentAngle, ref lineLabel);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }
                            Vector3 pos1 = people.GetSkeleton(type1).position;
                            Vector3 pos2 = people.GetSkeleton(type2).position;
                            Vector3 center = pos1 + (pos2 - pos1) / 2;
                            Vector3 dir = pos2 - pos1;
                            if (bodyLine == BodyLineType.Pelvis)
                            {
                                // The stored pelvis turn comes from HipTurnAngle, with C/O
                                // formatting; the label sits 0.3 along the hip line.
                                SetLabelPoistion(CalculateLabelPosition(center, rightDirection * dir, 0.3f), ref lineLabel);

                                var result = people.GetStoreValue(HitDataCounterType.HipTurnAngle);
                                lineLabel.text = (int)result != 0 ? (Mathf.Abs(result).ToString("F0") + (result < 0 ? "<color=#00cc00> C</color>" : "<color=#ffff00> O</color>")) : "0";

                            }
                            else if (bodyLine == BodyLineType.HipSideTilt)
                            {
                                SetLabelPoistion(CalculateLabelPosition(center, -1 * rightDirection * dir), ref lineLabel);
                                // The stored hip side tilt comes from HipSideTiltAngle.
                                var result = people.GetStoreValue(HitDataCounterType.HipSideTiltAngle);
                                lineLabel.text = result.ToString("F0");
                            }
                            else if (bodyLine == BodyLineType.HipForwardTilt)
                            {
                                Vector3 dir1 = people.GetSkeleton(SkeletonType.Hips).rotation * Vector3.forward;
                                SetLabelPoistion(CalculateLabelPosition(center, dir1), ref lineLabel);
                                // The stored hip forward tilt comes from HipForwardTiltAngle, and
                                // its label is still placed along the live Hips forward axis.
                                var result = people.GetStoreValue(HitDataCounterType.HipForwardTiltAngle);
                                lineLabel.text = result.ToString("F0");
                            }
                        }
                    }
                    #endregion
                    #region 膝盖线
                    else if (bodyLine == BodyLineType.Knee)
                    {
                        // Knee line, live: the same flattened twist between the two knee positions
                        // as the shoulder turn.
                        if (isSwingPlayer)
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }
                            Vector3 pos1 = people.GetSkeleton(type1).position;
                            Vector3 pos2 = people.GetSkeleton(type2).position;
                            Vector3 center = pos1 + (pos2 - pos1) / 2;
                            Vector3 dir = pos2 - pos1;

                            SetLabelPoistion(CalculateLabelPosition(center, rightDirection * dir), ref lineLabel);

                            currentAngle = HitDataCalculate.GetAngleYTwist(Vector3.right, new Vector3(dir.x, 0, dir.z));
                            currentAngle = isRight ? -currentAngle : currentAngle;
                            lineLabel.text = (int)currentAngle != 0 ? (Mathf.Abs(currentAngle).ToString("F0") + (currentAngle < 0 ? "<color=#00cc00> C</color>" : "<color=#ffff00> O</color>")) : "0";

                            if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train_Softball)
                            {
                                // The knee readout alerts only when the trained object is None.
                                if (MonoSingleton<MainUIContext>.Instance.PlayerTrainState == PlayerTrainState.Play && TrainActionView.CurrentTrainObjectState == TrainObjectState.None)
                                {
                                    SetOutRangeAlert(currentAngle, ref lineLabel);
                                }
                            }
                        }
                        else
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }

                            Vector3 pos1 = people.GetSkeleton(type1).position;
                            Vector3 pos2 = people.GetSkeleton(type2).position;

                            Vector3 center = pos1 + (pos2 - pos1) / 2;
                            Vector3 dir = pos2 - pos1;
                            SetLabelPoistion(CalculateLabelPosition(center, rightDirection * dir), ref lineLabel);

                            // The stored knee value comes from KneeLineAngle, with C/O formatting.
                            var result = people.GetStoreValue(HitDataCounterType.KneeLineAngle);
                            lineLabel.text = (int)result != 0 ? (Mathf.Abs(result).ToString("F0") + (result < 0 ? "<color=#00cc00> C</color>" : "<color=#ffff00> O</color>")) : "0";

                        }
                    }
                    #endregion
                    #region 手臂线
                    else if (bodyLine == BodyLineType.Arms)
                    {
                        // In live mode the arm and forearm lines compute the same flattened twist,
                        // but neither reaches SetOutRangeAlert, so they stay white.
                        if (isSwingPlayer)
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }
                            Vector3 pos1 = people.GetSkeleton(type1).position;
                            Vector3 pos2 = people.GetSkeleton(type2).position;
                            Vector3 center = pos1 + (pos2 - pos1) / 2;
                            Vector3 dir = pos2 - pos1;

                            SetLabelPoistion(CalculateLabelPosition(center, rightDirection * dir), ref lineLabel);

                            currentAngle = HitDataCalculate.GetAngleYTwist(Vector3.right, new Vector3(dir.x, 0, dir.z));
                            currentAngle = isRight ? -currentAngle : currentAngle;
                            lineLabel.text = (int)currentAngle != 0 ? (Mathf.Abs(currentAngle).ToString("F0") + (currentAngle < 0 ? "<color=#00cc00> C</color>" : "<color=#ffff00> O</color>")) : "0";
                        }
                        else
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }

                            Vector3 pos1 = people.GetSkeleton(type1).position;
                            Vector3 pos2 = people.GetSkeleton(type2).position;

                            Vector3 center = pos1 + (pos2 - pos1) / 2;
                            Vector3 dir = pos2 - pos1;

                            SetLabelPoistion(CalculateLabelPosition(center, rightDirection * dir), ref lineLabel);

                            // The stored arm value comes from ArmLineAngle.
                            var result = people.GetStoreValue(HitDataCounterType.ArmLineAngle);
                            lineLabel.text = (int)result != 0 ? (Mathf.Abs(result).ToString("F0") + (result < 0 ? "<color=#00cc00> C</color>" : "<color=#ffff00> O</color>")) : "0";

                        }
                    }
                    #endregion
                    #region 手臂轴线
                    else if (bodyLine == BodyLineType.ArmsFore)
                    {
                        if (isSwingPlayer)
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }

                            Vector3 pos1 = people.GetSkeleton(type1).position;
                            Vector3 pos2 = people.GetSkeleton(type2).position;

                            Vector3 center = pos1 + (pos2 - pos1) / 2;
                            Vector3 dir = pos2 - pos1;
                            SetLabelPoistion(CalculateLabelPosition(center, rightDirection * dir), ref lineLabel);

                            currentAngle = HitDataCalculate.GetAngleYTwist(Vector3.right, new Vector3(dir.x, 0, dir.z));
                            currentAngle = isRight ? -currentAngle : currentAngle;
                            lineLabel.text = (int)currentAngle != 0 ? (Mathf.Abs(currentAngle).ToString("F0") + (currentAngle < 0 ? "<color=#00cc00> C</color>" : "<color=#ffff00> O</color>")) : "0";

                        }
                        else
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }
                            Vector3 pos1 = people.GetSkeleton(type1).position;
                            Vector3 pos2 = people.GetSkeleton(type2).position;
                            Vector3 center = pos1 + (pos2 - pos1) / 2;
                            Vector3 dir = pos2 - pos1;
                            SetLabelPoistion(CalculateLabelPosition(center, rightDirection * dir), ref lineLabel);

                            // The stored forearm value comes from ArmForeLineAngle.
                            var result = people.GetStoreValue(HitDataCounterType.ArmForeLineAngle);
                            lineLabel.text = (int)result != 0 ? (Mathf.Abs(result).ToString("F0") + (result < 0 ? "<color=#00cc00> C</color>" : "<color=#ffff00> O</color>")) : "0";

                        }
                    }
                    #endregion

                    #region 胸线/胸倾线,胸高
                    else if (bodyLine == BodyLineType.Ribcage || bodyLine == BodyLineType.RibcageSideTilt || bodyLine == BodyLineType.RibcageForwardTilt)
                    {
                        // The chest readouts come from the single Spine2 bone: its right axis for
                        // turn and side tilt, and its forward axis for forward tilt. The turn
                        // label sits 0.4 along the right axis.
                        if (isSwingPlayer)
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }

                            Vector3 pos1 = people.GetSkeleton(type1).position;
                            Vector3 pos2 = pos1;
                            Vector3 dir = people.GetSkeleton(type1).rotation * Vector3.right;
                            if (bodyLine == BodyLineType.Ribcage)
                            {
                                SetLabelPoistion(CalculateLabelPosition(pos2, rightDirection * dir, 0.4f), ref lineLabel);

                                currentAngle = HitDataCalculate.GetAngleYTwist(Vector3.right, new Vector3(dir.x, 0, dir.z));
                                currentAngle = isRight ? -currentAngle : currentAngle;
                                lineLabel.text = (int)currentAngle != 0 ? (Mathf.Abs(currentAngle).ToString("F0") + (currentAngle < 0 ? "<color=#00cc00> C</color>" : "<color=#ffff00> O</color>")) : "0";
                            }
                            else if (bodyLine == BodyLineType.RibcageSideTilt)
                            {
                                SetLabelPoistion(CalculateLabelPosition(pos2, -1 * rightDirection * dir), ref lineLabel);
                                Vector3 v1 = new Vector3(dir.x, 0, dir.z);
                                float a = Vector3.Angle(v1, dir);
                                // Chest side tilt follows the shoulder-tilt rule: positive when
                                // the right axis points down, flipped for left-handed users.
                                a = dir.y < 0 ? a : -a;
                                a = isRight ? a : -a;
                                currentAngle = a;
                                lineLabel.text = a.ToString("F0");
                            }
                            else if (bodyLine == BodyLineType.RibcageForwardTilt)
                            {
                                Vector3 dir1 = people.GetSkeleton(SkeletonType.Spine2).rotation * Vector3.forward;
                                SetLabelPoistion(CalculateLabelPosition(pos2, dir1), ref lineLabel);
                                Vector3 v1 = new Vector3(dir1.x, 0, dir1.z);
                                float a1 = Vector3.Angle(v1, dir1);
                                // Chest forward tilt follows the head forward-tilt rule: positive
                                // when Spine2's forward axis points up.
                                a1 = dir1.y < 0 ? -a1 : a1;
                                currentAngle = a1;
                                lineLabel.text = a1.ToString("F0");
                            }


                            // Each visible chest label checks its own angle when the trained
                            // object is Ribcage, ForwardRibcage or SideRibcage.
                            if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train_Softball)
                            {
                                if (MonoSingleton<MainUIContext>.Instance.PlayerTrainState == PlayerTrainState.Play)
                                {
                                    if (TrainActionView.CurrentTrainObjectState == TrainObjectState.Ribcage || TrainActionView.CurrentTrainObjectState == TrainObjectState.ForwardRibcage || TrainActionView.CurrentTrainObjectState == TrainObjectState.SideRibcage)
                                    {
                                        SetOutRangeAlert(currentAngle, ref lineLabel);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }
                            Vector3 pos1 = people.GetSkeleton(type1).position;
                            Vector3 pos2 = pos1;
                            // In the stored path, the right axis comes from CurrentHitData's
                            // Spine2 rotation, which is stored as Euler angles and converted with
                            // Quaternion.Euler. The forward tilt below still takes its placement
                            // axis from the live Spine2 transform.
                            Vector3 dir = Quaternion.Euler(people.CurrentHitData.skeletonsData[(int)type1].rotation) * Vector3.right;

                            if (bodyLine == BodyLineType.Ribcage)
                            {
                                SetLabelPoistion(CalculateLabelPosition(pos2, rightDirection * dir, 0.4f), ref lineLabel);
                                // The stored chest values come from the Spine3TurnAngle,
                                // Spine3SideTiltAngle and Spine3ForwardTiltAngle counters.
                                var result = people.GetStoreValue(HitDataCounterType.Spine3TurnAngle);
                                lineLabel.text = (int)result != 0 ? (Mathf.Abs(result).ToString("F0") + (result < 0 ? "<color=#00cc00> C</color>" : "<color=#ffff00> O</color>")) : "0";
                            }
                            else if (bodyLine == BodyLineType.RibcageSideTilt)
                            {
                                SetLabelPoistion(CalculateLabelPosition(pos2, -1 * rightDirection * dir), ref lineLabel);
                                var result = people.GetStoreValue(HitDataCounterType.Spine3SideTiltAngle);
                                lineLabel.text = result.ToString("F0");
                            }
                            else if (bodyLine == BodyLineType.RibcageForwardTilt)
                            {
                                Vector3 dir1 = people.GetSkeleton(SkeletonType.Spine2).rotation * Vector3.forward;
                                SetLabelPoistion(CalculateLabelPosition(pos2, dir1), ref lineLabel);
                                var result = people.GetStoreValue(HitDataCounterType.Spine3ForwardTiltAngle);
                                lineLabel.text = result.ToString("F0");
                            }
                        }
                    }
                    #endregion
                    #region 脊柱高，后仰
                    else if (bodyLine == BodyLineType.ForwardTilt)
                    {
                        if (isSwingPlayer)
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }
                            Vector3 pos1 = people.GetSkeleton(type1).position;
                            Vector3 pos2 = people.GetSkeleton(type2).position;
                            Vector3 center = pos1 + (pos2 - pos1) / 2;
                            Vector3 dir = pos2 - pos1;
                            SetLabelPoistion(CalculateLabelPosition(center, dir), ref lineLabel);

                            // Spine lean in the y–z plane, measured from world up, positive when
                            // the top of the spine points toward +z. For example, dir (0, 1, 1)
                            // gives 45 and reads "45 F", while (0, 1, -1) gives -45 and reads "45
                            // B". No handedness flip applies.
                            currentAngle = Vector3.Angle(new Vector3(0, dir.y, dir.z), Vector3.up);
                            currentAngle = dir.z > 0 ? currentAngle : -currentAngle;

                            lineLabel.text = (int)currentAngle != 0 ? (Mathf.Abs(currentAngle).ToString("F0") + (currentAngle > 0 ? "<color=#00cc00> F</color>" : "<color=#ffff00> B</color>")) : "0";
                            if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train_Softball)
                            {
                                // The spine forward tilt alerts only when the trained object is
                                // ForwardTilt.
                                if (MonoSingleton<MainUIContext>.Instance.PlayerTrainState == PlayerTrainState.Play && TrainActionView.CurrentTrainObjectState == TrainObjectState.ForwardTilt)
                                {
                                    SetOutRangeAlert(currentAngle, ref lineLabel);
                                }
                            }
                        }
                        else
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }
                            Vector3 pos1 = people.GetSkeleton(type1).position;
                            Vector3 pos2 = people.GetSkeleton(type2).position;
                            Vector3 center = pos1 + (pos2 - pos1) / 2;
                            Vector3 dir = pos2 - pos1;
                            SetLabelPoistion(CalculateLabelPosition(center, dir), ref lineLabel);

                            var result = people.GetStoreValue(HitDataCounterType.SpineForwardTiltAngle);
                            // The stored spine value uses the same F-for-positive, B-for-negative
                            // labelling.
                            lineLabel.text = (int)result != 0 ? (Mathf.Abs(result).ToString("F0") + (result > 0 ? "<color=#00cc00> F</color>" : "<color=#ffff00> B</color>")) : "0";
                        }
                    }
                    #endregion
                    #region 脊柱弯，转体
                    else if (bodyLine == BodyLineType.SideTilt)
                    {
                        if (isSwingPlayer)
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }
                            Vector3 pos1 = people.GetSkeleton(type1).position;
                            Vector3 pos2 = people.GetSkeleton(type2).position;
                            Vector3 center = pos1 + (pos2 - pos1) / 2;
                            Vector3 dir = (pos2 - pos1).normalized;//归一化
                            SetLabelPoistion(CalculateLabelPosition(center, dir), ref lineLabel);

                            // Lean in the x–y plane, measured from world up, signed by x and then
                            // flipped for left-handed users. Positive reads A in green, negative T
                            // in yellow. Example: dir from (1, 1, 0) gives 45 with positive x,
                            // reading "45 A" for a right-handed user and "45 T" otherwise.
                            currentAngle = Vector3.Angle(new Vector3(dir.x, dir.y, 0), Vector3.up);
                            currentAngle = dir.x > 0 ? currentAngle : -currentAngle;
                            currentAngle = isRight ? currentAngle : -currentAngle;

                            lineLabel.text = (int)currentAngle != 0 ? (Mathf.Abs(currentAngle).ToString("F0") + (currentAngle > 0 ? "<color=#00cc00> A</color>" : "<color=#ffff00> T</color>")) : "0";
                            if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train_Softball)
                            {
                                if (MonoSingleton<MainUIContext>.Instance.PlayerTrainState == PlayerTrainState.Play && TrainActionView.CurrentTrainObjectState == TrainObjectState.SideTilt)
                                {
                                    SetOutRangeAlert(currentAngle, ref lineLabel);
                                }
                            }
                        }
                        else
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }
                            Vector3 pos1 = people.GetSkeleton(type1).position;
                            Vector3 pos2 = people.GetSkeleton(type2).position;
                            Vector3 center = pos1 + (pos2 - pos1) / 2;
                            Vector3 dir = pos2 - pos1;
                            // The negative offset pulls this label toward Camera1's view axis
                            // instead of pushing it outward.
                            SetLabelPoistion(CalculateLabelPosition(center, dir, 0.65f, -0.2f), ref lineLabel);
                            var result = people.GetStoreValue(HitDataCounterType.SpineSideTiltAngle);
                            // Here the zero test rounds instead of truncating: 0.6 reads "1 T" and
                            // 0.4 reads "0". In this stored path, negative values get A and
                            // positive values get T.
                            lineLabel.text = Mathf.RoundToInt(result) != 0 ? (Mathf.Abs(result).ToString("F0") + (result < 0 ? "<color=#00cc00> A</color>" : "<color=#ffff00> T</color>")) : "0";


                        }
                    }
                    #endregion
                    #region 前腕角LeadWrist
                    else if (bodyLine == BodyLineType.LeadWrist)//先手手腕角
                    {
                        // The lead wrist readout only acts for Swing or Swing_Softball data. In
                        // any other data type this branch changes nothing, so the label keeps its
                        // previous activity and text, now in white.
                        if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball)
                        {
                            if (isSwingPlayer)
                            {
                                if (!lineLabel.gameObject.activeSelf)
                                {
                                    lineLabel.gameObject.SetActive(true);
                                }

                                // The Club bone's down axis is the second direction in the wrist
                                // angle, and it is also the placement direction.
                                Vector3 dir1 = people.GetSkeleton(SkeletonType.Club).rotation * Vector3.down;

                                // While recording on the Swing page the text is "0". In the other
                                // state that makes isSwingPlayer true, ReadyToRecord, the angle is
                                // measured.
                                if (people.playerState != PlayerState.Recording || MonoSingleton<MainUIContext>.Instance.currentPage != PageType.Swing)
                                {
                                    if (isRight)
                                    {
                                        Vector3 pos2 = people.GetSkeleton(SkeletonType.LeftHand).position;
                                        Vector3 dir2 = people.GetSkeleton(SkeletonType.Club).rotation * Vector3.down; ;
                                        // The label is anchored 0.45 along the club's down axis
                                        // from the lead hand.
                                        SetLabelPoistion(CalculateLabelPosition(pos2, dir2, 0.45f), ref lineLabel);
                                        Vector3 dir3 = (people.GetSkeleton(SkeletonType.LeftForeArm).rotation * (Vector3.right));
                                        // Right-handed: the angle between the left forearm's right
                                        // axis and the shaft. Left-handed: the right forearm's
                                        // left axis is used instead.
                                        var result = Vector3.Angle(dir3, dir1);//第一个是小臂，第二个是持杆位置。
                                        lineLabel.text = string.Format("{0:F0}", result);
                                    }
                                    else
                                    {
                                        Vector3 pos2 = people.GetSkeleton(SkeletonType.RightHand).position;
                                        Vector3 dir2 = people.GetSkeleton(SkeletonType.Club).rotation * Vector3.down; ;
                                        SetLabelPoistion(CalculateLabelPosition(pos2, dir2, 0.45f), ref lineLabel);
                                        Vector3 dir3 = (people.GetSkeleton(SkeletonType.RightForeArm).rotation * (Vector3.left));
                                        var result = Vector3.Angle(dir3, dir1);//第一个位小臂，第二个是持杆位置。
                                        lineLabel.text = string.Format("{0:F0}", result);
                                    }
                                }
                                else
                                {
                                    lineLabel.text = "0";
                                }
                            }
                            else
                            {
                                if (!lineLabel.gameObject.activeSelf)
                                {
                                    lineLabel.gameObject.SetActive(true);
                                }

                                Vector3 dir1 = people.GetSkeleton(SkeletonType.Club).rotation * Vector3.down;

                                if (people.playerState != PlayerState.Recording || MonoSingleton<MainUIContext>.Instance.currentPage != PageType.Swing)
                                {
                                    if (isRight)
                                    {
                                        Vector3 pos2 = people.GetSkeleton(SkeletonType.LeftHand).position;
                                        SetLabelPoistion(CalculateLabelPosition(pos2, dir1, 0.45f), ref lineLabel);
                                        // The stored path reads the LeadWristSetAngle counter for
                                        // both hands; only the anchor hand differs.
                                        var result = people.GetStoreValue(HitDataCounterType.LeadWristSetAngle);
                                        lineLabel.text = string.Format("{0:F0}", result);
                                    }
                                    else
                                    {
                                        Vector3 pos2 = people.GetSkeleton(SkeletonType.RightHand).position;
                                        SetLabelPoistion(CalculateLabelPosition(pos2, dir1, 0.45f), ref lineLabel);
                                        var result = people.GetStoreValue(HitDataCounterType.LeadWristSetAngle);
                                        lineLabel.text = string.Format("{0:F0}", result);
                                    }
                                }
                                else
                                {
                                    lineLabel.text = "0";
                                }
                            }
                            // The font is scaled here and again after the branch chain with the
                            // same formula, so both give the same size.
                            if (lineLabel != null && wowCamera != null)
                            {
                                lineLabel.fontSize = (int)(Base.It.ConfigData.BodyLineUI_Font_Max * wowCamera.distance / wowCamera.CurrentDistance);
                                lineLabel.fontSize = Mathf.Clamp(lineLabel.fontSize, Base.It.ConfigData.BodyLineUI_Font_Min, Base.It.ConfigData.BodyLineUI_Font_Max);
                            }

                        }
                    }
                    #endregion
                    #region 手臂内收 LeadArmAdduction
                    else if (bodyLine == BodyLineType.LeadArmAdduction)
                    {
                        // Besides isSwingPlayer, recording on the Swing page in Screens,
                        // Screen_Softball or Blank also selects the live calculation.
                        if (isSwingPlayer || (people.playerState == PlayerState.Recording && MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing && (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Blank)))
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }

                            if (isRight)
                            {
                                Vector3 pos2 = people.GetSkeleton(SkeletonType.LeftArm).position;
                                Vector3 dir1 = people.GetSkeleton(SkeletonType.LeftArm).rotation * Vector3.right;
                                // The label sits 0.15 along the upper arm's outward axis with no
                                // sideways push.
                                SetLabelPoistion(CalculateLabelPosition(pos2, dir1, 0.15f, 0f), ref lineLabel);

                                Quaternion temp = people.GetSkeleton(SkeletonType.LeftArm).rotation;

                                // Right-handed lead adduction is the angle between the left upper
                                // arm's left axis and Spine2's right axis, from 0 to 180. If both
                                // bones had one rotation, these axes would be opposite and the
                                // reading would be 180.
                                Vector3 ArmLine = temp * Vector3.left;
                                Quaternion tpep = people.GetSkeleton(SkeletonType.Spine2).rotation;
                                Vector3 spineVector = tpep * Vector3.right;
                                currentAngle = Vector3.Angle(ArmLine, spineVector);

                                lineLabel.text = string.Format("{0:F0}", currentAngle);
                            }
                            else
                            {
                                Vector3 pos2 = people.GetSkeleton(SkeletonType.RightArm).position;
                                Vector3 dir1 = people.GetSkeleton(SkeletonType.RightArm).rotation * Vector3.left;
                                SetLabelPoistion(CalculateLabelPosition(pos2, dir1, 0.15f, 0f), ref lineLabel);

                                Quaternion temp = people.GetSkeleton(SkeletonType.RightArm).rotation;

                                // Left-handed adduction mirrors this, using the right upper arm's
                                // right axis against Spine2's left axis.
                                Vector3 ArmLine = temp * Vector3.right;

                                Quaternion tpep = people.GetSkeleton(SkeletonType.Spine2).rotation;

                                Vector3 spineVector = tpep * Vector3.left;

                                currentAngle = Vector3.Angle(ArmLine, spineVector);

                                lineLabel.text = string.Format("{0:F0}", currentAngle);
                            }
                            if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train|| MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train_Softball)
                            {
                                // The adduction readout alerts only when the trained object is
                                // LeadArmAdduction.
                                if (MonoSingleton<MainUIContext>.Instance.PlayerTrainState == PlayerTrainState.Play && TrainActionView.CurrentTrainObjectState == TrainObjectState.LeadArmAdduction)
                                {
                                    SetOutRangeAlert(currentAngle, ref lineLabel);
                                }
                            }
                        }
                        else
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }
                            // Stored path: while recording on the Swing page it shows "0";
                            // otherwise it shows the LeadArmAdduction counter, which is the same
                            // for either hand.
                            if (people.playerState != PlayerState.Recording || MonoSingleton<MainUIContext>.Instance.currentPage != PageType.Swing)
                            {
                                if (isRight)
                                {
                                    Vector3 pos2 = people.GetSkeleton(SkeletonType.LeftArm).position;
                                    Vector3 dir1 = people.GetSkeleton(SkeletonType.LeftArm).rotation * Vector3.right;
                                    SetLabelPoistion(CalculateLabelPosition(pos2, dir1, 0.15f, 0f), ref lineLabel);

                                    var result = people.GetStoreValue(HitDataCounterType.LeadArmAdduction);
                                    lineLabel.text = string.Format("{0:F0}", result);
                                }
                                else
                                {
                                    Vector3 pos2 = people.GetSkeleton(SkeletonType.RightArm).position;
                                    Vector3 dir1 = people.GetSkeleton(SkeletonType.RightArm).rotation * Vector3.left;
                                    SetLabelPoistion(CalculateLabelPosition(pos2, dir1, 0.15f, 0f), ref lineLabel);

                                    var result = people.GetStoreValue(HitDataCounterType.LeadArmAdduction);
                                    lineLabel.text = string.Format("{0:F0}", result);
                                }
                            }
                            else
                            {
                                lineLabel.text = "0";
                            }
                        }
                    }
                    #endregion
                    #region 前肘角 LeadEblowAngle
                    else if (bodyLine == BodyLineType.LeadEblowAngle)
                    {
                        // Unlike the other joint readouts, the lead elbow also takes the live
                        // calculation while recording on the Swing page in Train and
                        // Train_Softball.
                        if (isSwingPlayer || (people.playerState == PlayerState.Recording && MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing && (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Blank || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train||MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train_Softball)))
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }

                            if (isRight)
                            {
                                Vector3 pos2 = people.GetSkeleton(SkeletonType.LeftForeArm).position;
                                Vector3 dir1 = people.GetSkeleton(SkeletonType.LeftForeArm).rotation * Vector3.right;
                                // A length of 0 anchors the label on the forearm bone itself,
                                // pushed 0.15 sideways away from Camera1's axis.
                                SetLabelPoistion(CalculateLabelPosition(pos2, dir1, 0f, 0.15f), ref lineLabel);

                                Quaternion temp = people.GetSkeleton(SkeletonType.LeftArm).rotation;

                                // The elbow angle is between the upper arm's right axis and the
                                // forearm's left axis. When both bones share one rotation the axes
                                // are opposite and the reading is 180.
                                Vector3 ArmLine = temp * Vector3.right;
                                Quaternion tpep = people.GetSkeleton(SkeletonType.LeftForeArm).rotation;
                                Vector3 armForeVector = tpep * Vector3.left;
                                currentAngle = Vector3.Angle(ArmLine, armForeVector);

                                lineLabel.text = string.Format("{0:F0}", currentAngle);
                            }
                            else
                            {
                                Vector3 pos2 = people.GetSkeleton(SkeletonType.RightForeArm).position;
                                Vector3 dir1 = people.GetSkeleton(SkeletonType.RightForeArm).rotation * Vector3.left;
                                SetLabelPoistion(CalculateLabelPosition(pos2, dir1, 0f, 0.15f), ref lineLabel);

                                Quaternion temp = people.GetSkeleton(SkeletonType.RightArm).rotation;

                                // Left-handed lead elbow mirrors the axes: the right upper arm's
                                // left axis against the right forearm's right axis.
                                Vector3 ArmLine = temp * Vector3.left;
                                Quaternion tpep = people.GetSkeleton(SkeletonType.RightForeArm).rotation;

                                Vector3 armForeVector = tpep * Vector3.right;
                                currentAngle = Vector3.Angle(ArmLine, armForeVector);


                                lineLabel.text = string.Format("{0:F0}", currentAngle);
                            }

                            if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train_Softball)
                            {
                                // The lead elbow alerts only when the trained object is LeadElbow.
                                if (MonoSingleton<MainUIContext>.Instance.PlayerTrainState == PlayerTrainState.Play && TrainActionView.CurrentTrainObjectState == TrainObjectState.LeadElbow)
                                {
                                    SetOutRangeAlert(currentAngle, ref lineLabel);
                                }
                            }
                        }
                        else
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }
                            if (people.playerState != PlayerState.Recording || MonoSingleton<MainUIContext>.Instance.currentPage != PageType.Swing)
                            {
                                if (isRight)
                                {
                                    Vector3 pos2 = people.GetSkeleton(SkeletonType.LeftForeArm).position;
                                    Vector3 dir1 = people.GetSkeleton(SkeletonType.LeftForeArm).rotation * Vector3.right;
                                    SetLabelPoistion(CalculateLabelPosition(pos2, dir1, 0f, 0.15f), ref lineLabel);

                                    // The stored path reads the LeadElbow counter for either hand
                                    // and places the label on the lead forearm.
                                    var result = people.GetStoreValue(HitDataCounterType.LeadElbow);
                                    lineLabel.text = string.Format("{0:F0}", result);
                                }
                                else
                                {

                                    Vector3 pos2 = people.GetSkeleton(SkeletonType.RightForeArm).position;
                                    Vector3 dir1 = people.GetSkeleton(SkeletonType.RightForeArm).rotation * Vector3.left;
                                    SetLabelPoistion(CalculateLabelPosition(pos2, dir1, 0f, 0.15f), ref lineLabel);

                                    var result = people.GetStoreValue(HitDataCounterType.LeadElbow);
                                    lineLabel.text = string.Format("{0:F0}", result);
                                }
                            }
                            else
                            {
                                lineLabel.text = "0";
                            }
                        }
                    }
                    #endregion
                    #region 后肘角 TrailElbowAngle
                    else if (bodyLine == BodyLineType.TrailElbowAngle)
                    {
                        if (isSwingPlayer || (people.playerState == PlayerState.Recording && MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing && (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Blank)))
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }

                            if (isRight)
                            {
                                // For right-handed users the trailing arm is the right one,
                                // measured with the same mirrored axis pair as a left-handed lead
                                // elbow.
                                Vector3 pos2 = people.GetSkeleton(SkeletonType.RightForeArm).position;
                                Vector3 dir1 = people.GetSkeleton(SkeletonType.RightForeArm).rotation * Vector3.left;
                                SetLabelPoistion(CalculateLabelPosition(pos2, dir1, 0f, 0.15f), ref lineLabel);

                                Quaternion temp = people.GetSkeleton(SkeletonType.RightArm).rotation;

                                Vector3 ArmLine = temp * Vector3.left;
                                Quaternion tpep = people.GetSkeleton(SkeletonType.RightForeArm).rotation;
                                Vector3 armForeVector = tpep * Vector3.right;

                                currentAngle = Vector3.Angle(ArmLine, armForeVector);

                                lineLabel.text = string.Format("{0:F0}", currentAngle);
                            }
                            else
                            {
                                Vector3 pos2 = people.GetSkeleton(SkeletonType.LeftForeArm).position;
                                Vector3 dir1 = people.GetSkeleton(SkeletonType.LeftForeArm).rotation * Vector3.left;
                                SetLabelPoistion(CalculateLabelPosition(pos2, dir1, 0f, 0.15f), ref lineLabel);

                                Quaternion temp = people.GetSkeleton(SkeletonType.LeftArm).rotation;

                                Vector3 ArmLine = temp * Vector3.right;

                                Quaternion tpep = people.GetSkeleton(SkeletonType.LeftForeArm).rotation;

                                Vector3 armForeVector = tpep * Vector3.left;


                                currentAngle = Vector3.Angle(ArmLine, armForeVector);

                                lineLabel.text = string.Format("{0:F0}", currentAngle);
                            }

                            if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train_Softball)
                            {
                                // The trail elbow alerts only when the trained object is
                                // TrailElbow.
                                if (MonoSingleton<MainUIContext>.Instance.PlayerTrainState == PlayerTrainState.Play && TrainActionView.CurrentTrainObjectState == TrainObjectState.TrailElbow)
                                {
                                    SetOutRangeAlert(currentAngle, ref lineLabel);
                                }
                            }
                        }
                        else
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }
                            if (people.playerState != PlayerState.Recording || MonoSingleton<MainUIContext>.Instance.currentPage != PageType.Swing)
                            {
                                if (isRight)
                                {
                                    Vector3 pos2 = people.GetSkeleton(SkeletonType.RightForeArm).position;
                                    Vector3 dir1 = people.GetSkeleton(SkeletonType.RightForeArm).rotation * Vector3.left;
                                    SetLabelPoistion(CalculateLabelPosition(pos2, dir1, 0f, 0.15f), ref lineLabel);

                                    // The stored trail elbow comes from the TrailElbow counter;
                                    // while recording on the Swing page it reads "0".
                                    var result = people.GetStoreValue(HitDataCounterType.TrailElbow);
                                    lineLabel.text = string.Format("{0:F0}", result);
                                }
                                else
                                {

                                    Vector3 pos2 = people.GetSkeleton(SkeletonType.LeftForeArm).position;
                                    Vector3 dir1 = people.GetSkeleton(SkeletonType.LeftForeArm).rotation * Vector3.right;
                                    SetLabelPoistion(CalculateLabelPosition(pos2, dir1, 0f, 0.15f), ref lineLabel);

                                    var result = people.GetStoreValue(HitDataCounterType.TrailElbow);
                                    lineLabel.text = string.Format("{0:F0}", result);
                                }
                            }
                            else
                            {
                                lineLabel.text = "0";
                            }
                        }
                    }
                    #endregion
                    #region 前膝角 LeadKneeAngle
                    else if (bodyLine == BodyLineType.LeadKneeAngle)
                    {
                        if (isSwingPlayer || (people.playerState == PlayerState.Recording && MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing && (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Blank)))
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }
                            if (isRight)
                            {
                                Vector3 pos2 = people.GetSkeleton(SkeletonType.LeftLeg).position;
                                // The knee angle is between the thigh's up axis and the lower
                                // leg's down axis, so bones sharing one rotation read 180. For
                                // right-handed users the lead knee is the left one.
                                Vector3 dir1 = people.GetSkeleton(SkeletonType.LeftLeg).rotation * Vector3.up;
                                SetLabelPoistion(CalculateLabelPosition(pos2, dir1, 0f, 0.15f), ref lineLabel);

                                Quaternion temp = people.GetSkeleton(SkeletonType.LeftUpLeg).rotation;
                                Vector3 originVectorLeg = temp * Vector3.up;
                                Quaternion tpep = people.GetSkeleton(SkeletonType.LeftLeg).rotation;
                                Vector3 legVector = tpep * Vector3.down;

                                currentAngle = Vector3.Angle(originVectorLeg, legVector);

                                lineLabel.text = string.Format("{0:F0}", currentAngle);
                            }
                            else
                            {
                                Vector3 pos2 = people.GetSkeleton(SkeletonType.RightLeg).position;
                                Vector3 dir1 = people.GetSkeleton(SkeletonType.RightLeg).rotation * Vector3.up;
                                SetLabelPoistion(CalculateLabelPosition(pos2, dir1, 0f, 0.15f), ref lineLabel);

                                Quaternion temp = people.GetSkeleton(SkeletonType.RightUpLeg).rotation;

                                Vector3 originVectorLeg = temp * Vector3.up;
                                Quaternion tpep = people.GetSkeleton(SkeletonType.RightLeg).rotation;
                                Vector3 legVector = tpep * Vector3.down;

                                currentAngle = Vector3.Angle(originVectorLeg, legVector);

                                lineLabel.text = string.Format("{0:F0}", currentAngle);
                            }

                            if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train_Softball)
                            {
                                // The lead knee alerts only when the trained object is LeadKnee.
                                if (MonoSingleton<MainUIContext>.Instance.PlayerTrainState == PlayerTrainState.Play && TrainActionView.CurrentTrainObjectState == TrainObjectState.LeadKnee)
                                {
                                    SetOutRangeAlert(currentAngle, ref lineLabel);
                                }
                            }
                        }
                        else
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }
                            if (people.playerState != PlayerState.Recording || MonoSingleton<MainUIContext>.Instance.currentPage != PageType.Swing)
                            {
                                if (isRight)
                                {
                                    Vector3 pos2 = people.GetSkeleton(SkeletonType.LeftLeg).position;
                                    Vector3 dir1 = people.GetSkeleton(SkeletonType.LeftLeg).rotation * Vector3.up;
                                    SetLabelPoistion(CalculateLabelPosition(pos2, dir1, 0f, 0.15f), ref lineLabel);

                                    // The stored lead knee comes from the LeadKnee counter for
                                    // either side.
                                    var result = people.GetStoreValue(HitDataCounterType.LeadKnee);
                                    lineLabel.text = string.Format("{0:F0}", result);
                                }
                                else
                                {
                                    Vector3 pos2 = people.GetSkeleton(SkeletonType.RightLeg).position;
                                    Vector3 dir1 = people.GetSkeleton(SkeletonType.RightLeg).rotation * Vector3.up;
                                    SetLabelPoistion(CalculateLabelPosition(pos2, dir1, 0f, 0.15f), ref lineLabel);

                                    var result = people.GetStoreValue(HitDataCounterType.LeadKnee);
                                    lineLabel.text = string.Format("{0:F0}", result);
                                }
                            }
                            else
                            {
                                lineLabel.text = "0";
                            }
                        }
                    }
                    #endregion
                    #region 后膝角 TrailKneeAngle
                    else if (bodyLine == BodyLineType.TrailKneeAngle)
                    {
                        if (isSwingPlayer || (people.playerState == PlayerState.Recording && MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing && (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Blank)))
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }
                            if (isRight)
                            {
                                // For right-handed users the trailing knee is the right one,
                                // measured with the same thigh-up against shin-down axes.
                                Vector3 pos2 = people.GetSkeleton(SkeletonType.RightLeg).position;
                                Vector3 dir1 = people.GetSkeleton(SkeletonType.RightLeg).rotation * Vector3.up;
                                SetLabelPoistion(CalculateLabelPosition(pos2, dir1, 0f, 0.15f), ref lineLabel);

                                Quaternion temp = people.GetSkeleton(SkeletonType.RightUpLeg).rotation;

                                Vector3 originVectorLeg = temp * Vector3.up;

                                Quaternion tpep = people.GetSkeleton(SkeletonType.RightLeg).rotation;
                                Vector3 legVector = tpep * Vector3.down;

                                currentAngle = Vector3.Angle(originVectorLeg, legVector);

                                lineLabel.text = string.Format("{0:F0}", currentAngle);
                            }
                            else
                            {
                                Vector3 pos2 = people.GetSkeleton(SkeletonType.LeftLeg).position;
                                Vector3 dir1 = people.GetSkeleton(SkeletonType.LeftLeg).rotation * Vector3.up;
                                SetLabelPoistion(CalculateLabelPosition(pos2, dir1, 0f, 0.15f), ref lineLabel);

                                Quaternion temp = people.GetSkeleton(SkeletonType.LeftUpLeg).rotation;

                                Vector3 originVectorLeg = temp * Vector3.up;

                                Quaternion tpep = people.GetSkeleton(SkeletonType.LeftLeg).rotation;
                                Vector3 legVector = tpep * Vector3.down;

                                currentAngle = Vector3.Angle(originVectorLeg, legVector);

                                lineLabel.text = string.Format("{0:F0}", currentAngle);
                            }

                            if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train_Softball)
                            {
                                // The trail knee alerts only when the trained object is TrailKnee.
                                if (MonoSingleton<MainUIContext>.Instance.PlayerTrainState == PlayerTrainState.Play && TrainActionView.CurrentTrainObjectState == TrainObjectState.TrailKnee)
                                {
                                    SetOutRangeAlert(currentAngle, ref lineLabel);
                                }
                            }
                        }
                        else
                        {
                            if (!lineLabel.gameObject.activeSelf)
                            {
                                lineLabel.gameObject.SetActive(true);
                            }
                            if (people.playerState != PlayerState.Recording || MonoSingleton<MainUIContext>.Instance.currentPage != PageType.Swing)
                            {
                                if (isRight)
                                {
                                    Vector3 pos2 = people.GetSkeleton(SkeletonType.RightLeg).position;
                                    Vector3 dir1 = people.GetSkeleton(SkeletonType.RightLeg).rotation * Vector3.up;
                                    SetLabelPoistion(CalculateLabelPosition(pos2, dir1, 0f, 0.15f), ref lineLabel);

                                    // The stored trail knee comes from the TrailKnee counter.
                                    var result = people.GetStoreValue(HitDataCounterType.TrailKnee);
                                    lineLabel.text = string.Format("{0:F0}", result);
                                }
                                else
                                {

                                    Vector3 pos2 = people.GetSkeleton(SkeletonType.LeftLeg).position;
                                    Vector3 dir1 = people.GetSkeleton(SkeletonType.LeftLeg).rotation * Vector3.up;
                                    SetLabelPoistion(CalculateLabelPosition(pos2, dir1, 0f, 0.15f), ref lineLabel);

                                    var result = people.GetStoreValue(HitDataCounterType.TrailKnee);
                                    lineLabel.text = string.Format("{0:F0}", result);
                                }
                            }
                            else
                            {
                                lineLabel.text = "0";
                            }
                        }
                    }
                    #endregion
                    #region 后手腕角 TrailWrist AngleBetween(armForeVector, handVector);
                    else if (bodyLine == BodyLineType.TrailWrist)
                    {
                        // The trail wrist has no live/stored split and no alert. It is measured
                        // from the live forearm and hand whenever the person is not recording, and
                        // reads "0" while recording on any page.
                        if (!lineLabel.gameObject.activeSelf)
                        {
                            lineLabel.gameObject.SetActive(true);
                        }
                        // The hand's outward axis is chosen by handedness. It serves both as the
                        // placement direction and as the second vector of the angle.
                        Vector3 handVector = isRight ? people.GetSkeleton(SkeletonType.RightHand).rotation * Vector3.right : people.GetSkeleton(SkeletonType.LeftHand).rotation * Vector3.left;
                        if (people.playerState != PlayerState.Recording)
                        {
                            if (isRight)
                            {
                                Vector3 pos2 = people.GetSkeleton(SkeletonType.RightForeArm).position;
                                SetLabelPoistion(CalculateLabelPosition(pos2, handVector, 0.45f), ref lineLabel);
                                Vector3 dir3 = (people.GetSkeleton(SkeletonType.RightForeArm).rotation * (Vector3.left));
                                // Forearm axis against hand axis: with a shared rotation these
                                // axes are opposite, giving 180, for either handedness.
                                var result = Vector3.Angle(dir3, handVector);//第二个是持杆的方向
                                lineLabel.text = string.Format("{0:F0}", result);
                            }
                            else
                            {
                                Vector3 pos2 = people.GetSkeleton(SkeletonType.LeftForeArm).position;
                                SetLabelPoistion(CalculateLabelPosition(pos2, handVector, 0.45f), ref lineLabel);
                                Vector3 dir3 = (people.GetSkeleton(SkeletonType.LeftForeArm).rotation * (Vector3.right));
                                var result = Vector3.Angle(dir3, handVector);//第二个位值棍。
                                lineLabel.text = string.Format("{0:F0}", result);
                            }
                        }
                        else
                        {
                            lineLabel.text = "0";
                        }
                    }
                    #endregion
                    #region 后手臂内收  TrailArmAdduction
                    else if (bodyLine == BodyLineType.TrailArmAdduction)
                    {
                        // The trail arm adduction is always measured from the live skeleton,
                        // whatever the recording state, and never alerts.
                        if (!lineLabel.gameObject.activeSelf)
                        {
                            lineLabel.gameObject.SetActive(true);
                        }

                        if (isRight)
                        {
                            Vector3 pos2 = people.GetSkeleton(SkeletonType.RightArm).position;
                            Vector3 dir1 = people.GetSkeleton(SkeletonType.RightArm).rotation * Vector3.left;
                            SetLabelPoistion(CalculateLabelPosition(pos2, dir1, 0.15f, 0f), ref lineLabel);

                            Quaternion temp = people.GetSkeleton(SkeletonType.RightArm).rotation;

                            // For right-handed users this compares the right upper arm's right
                            // axis with Spine2's left axis, which mirrors the lead adduction pair.
                            Vector3 ArmLine = temp * Vector3.right;

                            Quaternion tpep = people.GetSkeleton(SkeletonType.Spine2).rotation;

                            Vector3 spineVector = tpep * Vector3.left;

                            currentAngle = Vector3.Angle(ArmLine, spineVector);

                            lineLabel.text = string.Format("{0:F0}", currentAngle);
                        }
                        else
                        {
                            Vector3 pos2 = people.GetSkeleton(SkeletonType.LeftArm).position;
                            Vector3 dir1 = people.GetSkeleton(SkeletonType.LeftArm).rotation * Vector3.right;
                            SetLabelPoistion(CalculateLabelPosition(pos2, dir1, 0.15f, 0f), ref lineLabel);

                            Quaternion temp = people.GetSkeleton(SkeletonType.LeftArm).rotation;

                            Vector3 ArmLine = temp * Vector3.left;

                            Quaternion tpep = people.GetSkeleton(SkeletonType.Spine2).rotation;

                            Vector3 spineVector = tpep * Vector3.right;

                            currentAngle = Vector3.Angle(ArmLine, spineVector);

                            lineLabel.text = string.Format("{0:F0}", currentAngle);
                        }
                    }
                    #endregion
                }

                // Runs on every call that shows the label with a hit frame, including the call
                // that just created it, so a new label starts at the right size.
                if (lineLabel != null && wowCamera != null)
                {
                    lineLabel.fontSize = (int)(Base.It.ConfigData.BodyLineUI_Font_Max * wowCamera.distance / wowCamera.CurrentDistance);
                    lineLabel.fontSize = Mathf.Clamp(lineLabel.fontSize, Base.It.ConfigData.BodyLineUI_Font_Min, Base.It.ConfigData.BodyLineUI_Font_Max);
                }
            }
            else
            {
                // Hiding keeps the instance for reuse, and a label that was never created is
                // simply skipped.
                if (lineLabel!=null&&lineLabel.gameObject.activeSelf)
                {
                    lineLabel.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Turns the label red when the angle breaks the current training condition and white
        /// otherwise, and copies that verdict into TrainActionView.isOutRange. Outside Train or
        /// Train_Softball Play it returns at once, leaving both colour and flag untouched.
        /// </summary>
        private void SetOutRangeAlert(float angle, ref Text lineLabel)
        {
            if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType != OpenDataType.Train && MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType != OpenDataType.Train_Softball )
            {
                return;
            }
            if (MonoSingleton<MainUIContext>.Instance.PlayerTrainState != PlayerTrainState.Play)
            {
                return;
            }

            // Greater condition. For a negative target on the objects listed below, the value is
            // out of range when it is above the target; in every other case it is out of range at
            // or below the target. For example, with target -20, -10 is red and -30 white; with
            // target 20, 15 and 20 are red and 25 is white.
            if (TrainActionView.CurrentConditionState == TrainConditionState.Greater)
            {
                float topValue = float.Parse(TrainActionView.strGreaterData);
                if (topValue < 0 && (TrainActionView.CurrentTrainObjectState == TrainObjectState.None || TrainActionView.CurrentTrainObjectState == TrainObjectState.Thighs ||
                    TrainActionView.CurrentTrainObjectState == TrainObjectState.Pelvis || TrainActionView.CurrentTrainObjectState == TrainObjectState.Shoulders ||
                    TrainActionView.CurrentTrainObjectState == TrainObjectState.Ribcage || TrainActionView.CurrentTrainObjectState == TrainObjectState.Head ||
                    TrainActionView.CurrentTrainObjectState == TrainObjectState.ForwardTilt || TrainActionView.CurrentTrainObjectState == TrainObjectState.SideTilt))
                {
                    if (angle > topValue)
                    {
                        lineLabel.color = Color.red;
                        TrainActionView.isOutRange = true;
                    }
                    else
                    {
                        lineLabel.color = Color.white;
                        TrainActionView.isOutRange = false;
                    }
                }
                else
                {
                    if (angle <= topValue)
                    {
                        lineLabel.color = Color.red;
                        TrainActionView.isOutRange = true;
                    }
                    else
                    {
                        lineLabel.color = Color.white;
                        TrainActionView.isOutRange = false;
                    }
                }
            }
            else if (TrainActionView.CurrentConditionState == TrainConditionState.Less)
            {
                float bottomValue = float.Parse(TrainActionView.strLessData);
                if (bottomValue < 0 && (TrainActionView.CurrentTrainObjectState == TrainObjectState.None || TrainActionView.CurrentTrainObjectState == TrainObjectState.Thighs ||
                   TrainActionView.CurrentTrainObjectState == TrainObjectState.Pelvis || TrainActionView.CurrentTrainObjectState == TrainObjectState.Shoulders ||
                   TrainActionView.CurrentTrainObjectState == TrainObjectState.Ribcage || TrainActionView.CurrentTrainObjectState == TrainObjectState.Head
                   ||TrainActionView.CurrentTrainObjectState == TrainObjectState.ForwardTilt || TrainActionView.CurrentTrainObjectState == TrainObjectState.SideTilt))
                {
                    if (angle < bottomValue)
                    {
                        lineLabel.color = Color.red;
                        TrainActionView.isOutRange = true;
                    }
                    else
                    {
                        lineLabel.color = Color.white;
                        TrainActionView.isOutRange = false;
                    }
                }
                else
                {
                    if (angle >= bottomValue)
                    {
                        lineLabel.color = Color.red;
                        TrainActionView.isOutRange = true;
                    }
                    else
                    {
                        lineLabel.color = Color.white;
                        TrainActionView.isOutRange = false;
                    }
                }
            }
            else
            {
                // The range condition sorts the two parsed values, so either order works, and both
                // ends count as out of range. With 10 and 40, 10, 40 and 45 are red while 25 is
                // white.
                float topValue = float.Parse(TrainActionView.strMinData);
                float bottomValue = float.Parse(TrainActionView.strMaxData);
                float max = topValue >= bottomValue ? topValue : bottomValue;
                float min = topValue <= bottomValue ? topValue : bottomValue;              
                if (angle <= min || angle >= max)
                {
                    lineLabel.color = Color.red;
                    TrainActionView.isOutRange = true;
                }
                else
                {
                    lineLabel.color = Color.white;
                    TrainActionView.isOutRange = false;
                }
            }
            // The Circle widget is fed the angle only for the six turn-type objects, which is the
            // same set for which Update shows the circle markers.
            if (TrainActionView.CurrentTrainObjectState == TrainObjectState.None || TrainActionView.CurrentTrainObjectState == TrainObjectState.Thighs ||
                    TrainActionView.CurrentTrainObjectState == TrainObjectState.Pelvis || TrainActionView.CurrentTrainObjectState == TrainObjectState.Shoulders ||
                    TrainActionView.CurrentTrainObjectState == TrainObjectState.Ribcage || TrainActionView.CurrentTrainObjectState == TrainObjectState.Head)
            {
                MonoSingleton<Circle>.Instance.SetVisibleCircleElements(angle);
            }
        }

        /// <summary>
        /// 刷新迈步角标签
        /// </summary>
        private void RefreashUpLegCenterLabel()
        {
            // The thigh line is handled outside RefreshLabel: it joins the midpoints of the two
            // thighs and creates, places and colours its own label. isRight and isSwingPlayer are
            // derived as in RefreshLabel, but before any visibility check, so people's user info
            // is read on every frame.
            bool isRight = people.CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle;
            bool isSwingPlayer = people.playerState == PlayerState.ReadyToRecord ||
                                  (people.playerState == PlayerState.Recording &&
                                   MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing &&
                                   (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitcher || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball
                                    || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitching_Softball || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Blank))
                                      ? true
                                      : false;


            if (people.bodyLine.isShowUpLegCenterLine)
            {
                if (upLegCenterLabel == null)
                {
                    // The label is created only once a hit frame exists. It is placed and filled
                    // from the next call on.
                    if (people.CurrentHitData == null)
                    {
                        return;
                    }
                    GameObject labelObj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_BODYLINEUI);
                    if (labelObj != null)
                    {
                        upLegCenterLabel = Common.GetComponet<Text>(labelObj);
                    }
                }
                else
                {

                    if (isSwingPlayer)
                    {
                        // In live mode the label is hidden while there is no hit frame, or while
                        // recording on the Swing page with Swing or Swing_Softball data. The early
                        // return also skips the font scaling.
                        if (people.CurrentHitData == null || (people.playerState == PlayerState.Recording && MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing && (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball)))
                        {
                            if (upLegCenterLabel.gameObject != null)
                            {
                                upLegCenterLabel.gameObject.SetActive(false);
                                return;
                            }
                        }

                        if (!upLegCenterLabel.gameObject.activeSelf)
                        {
                            upLegCenterLabel.gameObject.SetActive(true);
                        }

                        Vector3 pos1 = people.GetSkeleton(SkeletonType.LeftUpLeg).position;
                        Vector3 pos2 = people.GetSkeleton(SkeletonType.LeftLeg).position;
                        Vector3 pos3 = people.GetSkeleton(SkeletonType.RightUpLeg).position;
                        Vector3 pos4 = people.GetSkeleton(SkeletonType.RightLeg).position;

                        // Each thigh midpoint lies halfway between its UpLeg and Leg positions,
                        // and the line runs from the left midpoint to the right one. Example: left
                        // (0, 0.7, 0) and right (0.3, 0.7, 0) give center (0.15, 0.7, 0) and dir
                        // (0.3, 0, 0).
                        Vector3 line1Center = pos4 + (pos3 - pos4) / 2;
                        Vector3 line2Center = pos2 + (pos1 - pos2) / 2;

                        Vector3 center = line2Center + (line1Center - line2Center) / 2;
                        Vector3 dir = line1Center - line2Center;



                        // For right-handed users the label goes toward the right thigh midpoint;
                        // for others it goes toward the left one.
                        if (isRight)
                        {
                            SetLabelPoistion(CalculateLabelPosition(center, dir), ref upLegCenterLabel);
                        }
                        else
                        {
                            SetLabelPoistion(CalculateLabelPosition(center, -dir), ref upLegCenterLabel);
                        }
                        // Same flattened twist, handedness negation and C/O formatting as the
                        // pelvis turn.
                        currentAngle = HitDataCalculate.GetAngleYTwist(Vector3.right, new Vector3(dir.x, 0, dir.z));
                        currentAngle = isRight ? -currentAngle : currentAngle;
                        upLegCenterLabel.text = (int)currentAngle != 0 ? (Mathf.Abs(currentAngle).ToString("F0") + (currentAngle < 0 ? "<color=#00cc00> C</color>" : "<color=#ffff00> O</color>")) : "0";

                        // RefreshLabel's white reset never reaches this label, so white is set
                        // here explicitly. SetOutRangeAlert only takes over during Thighs training
                        // in Play.
                        if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train_Softball)
                        {
                            if (MonoSingleton<MainUIContext>.Instance.PlayerTrainState == PlayerTrainState.Play && TrainActionView.CurrentTrainObjectState == TrainObjectState.Thighs)
                            {
                                SetOutRangeAlert(currentAngle, ref upLegCenterLabel);
                            }
                            else
                            {
                                upLegCenterLabel.color = Color.white;
                            }
                        }
                        else
                        {
                            upLegCenterLabel.color = Color.white;
                        }
                    }
                    else
                    {
                        // Stored path: it hides when there is no hit frame, otherwise it is forced
                        // white and shows the ThighLineAngle counter.
                        if (people.CurrentHitData == null && upLegCenterLabel.gameObject != null)
                        {
                            upLegCenterLabel.gameObject.SetActive(false);
                            return;
                        }

                        if (!upLegCenterLabel.gameObject.activeSelf)
                        {
                            upLegCenterLabel.gameObject.SetActive(true);
                        }

                      
                        upLegCenterLabel.color = Color.white;

                        Vector3 pos1 = people.GetSkeleton(SkeletonType.LeftUpLeg).position;
                        Vector3 pos2 = people.GetSkeleton(SkeletonType.LeftLeg).position;
                        Vector3 pos3 = people.GetSkeleton(SkeletonType.RightUpLeg).position;
                        Vector3 pos4 = people.GetSkeleton(SkeletonType.RightLeg).position;

                        Vector3 line1Center = pos4 + (pos3 - pos4) / 2;
                        Vector3 line2Center = pos2 + (pos1 - pos2) / 2;

                        Vector3 center = line2Center + (line1Center - line2Center) / 2;
                        Vector3 dir = line1Center - line2Center;



                        if (isRight)
                        {
                            SetLabelPoistion(CalculateLabelPosition(center, dir), ref upLegCenterLabel);
                        }
                        else
                        {
                            SetLabelPoistion(CalculateLabelPosition(center, -dir), ref upLegCenterLabel);
                        }

                        // The stored thigh value uses the same truncating zero test and C/O
                        // formatting as the live one.
                        var result = people.GetStoreValue(HitDataCounterType.ThighLineAngle);
                        upLegCenterLabel.text = (int)result != 0 ? (Mathf.Abs(result).ToString("F0") + (result < 0 ? "<color=#00cc00> C</color>" : "<color=#ffff00> O</color>")) : "0";
                    }
                }
            }
            else
            {
                // Turning the line off only deactivates the label, which is kept for later.
                if (upLegCenterLabel != null)
                {
                    if (upLegCenterLabel.gameObject.activeSelf)
                    {
                        upLegCenterLabel.gameObject.SetActive(false);
                    }
                }
            }

            // The same distance-based font scaling as the other labels. It also runs while the
            // label is hidden.
            if (upLegCenterLabel != null && wowCamera != null)
            {
                upLegCenterLabel.fontSize = (int)(Base.It.ConfigData.BodyLineUI_Font_Max * wowCamera.distance / wowCamera.CurrentDistance);                  
                upLegCenterLabel.fontSize = Mathf.Clamp(upLegCenterLabel.fontSize, Base.It.ConfigData.BodyLineUI_Font_Min, Base.It.ConfigData.BodyLineUI_Font_Max);
            }
        }

        /// <summary>
        /// Returns the angle between pos1→pos2 and its projection onto the y–z plane, from 0 to 90;
        /// this is how far the line leans along x, whichever side it leans to. For example, (1, 1,
        /// 0) gives 45 and (0, 1, 1) gives 0.
        /// </summary>
        public float getAngleSideTilt(Vector3 pos1, Vector3 pos2)
        {
            Vector3 dir = pos2 - pos1;
            Vector3 v = new Vector3(0, dir.y, dir.z);
            float angle = Vector3.Angle(dir, v);
            return angle;
        }

        /// <summary>
        /// Signed heading of pos1→pos2 on the horizontal plane, measured from world right.
        /// Flattening removes the vertical part, Vector3.Angle gives 0 to 180, and the sign is
        /// negative when up · (dir × right) is below 0. For example, dir (0, 0, 1) gives the cross
        /// product (0, 1, 0), so the result is +90, while (0, 0, -1) gives -90; a purely vertical
        /// line flattens to zero and returns 0.
        /// </summary>
        public float getAngle(Vector3 pos1, Vector3 pos2)
        {
            Vector3 dir = pos2 - pos1;
            dir -= Vector3.Project(dir, Vector3.up);
            Vector3 proj = Vector3.Project(dir, Vector3.up);
            dir -= proj;
            float angle = Vector3.Angle(dir, Vector3.right);
            float f = Vector3.Dot(Vector3.up, Vector3.Cross(dir, Vector3.right)) < 0 ? -1 : 1;
            angle *= f;
            return angle;
        }

        /// <summary>
        /// The same signed horizontal heading as the two-point overload, but it takes the direction
        /// directly.
        /// </summary>
        public float getAngle(Vector3 dir)
        {
            dir -= Vector3.Project(dir, Vector3.up);
            Vector3 proj = Vector3.Project(dir, Vector3.up);
            dir -= proj;
            float angle = Vector3.Angle(dir, Vector3.right);
            float f = Vector3.Dot(Vector3.up, Vector3.Cross(dir, Vector3.right)) < 0 ? -1 : 1;
            angle *= f;
            return angle;
        }

        /// <summary>
        /// Moves a label over a world point. PeopleCamera projects the point to screen pixels, and
        /// RectTransformUtility converts those pixels into the canvas rectangle's local space using
        /// the canvas's worldCamera. PeopleCamera and _canvas must already be bound by init.
        /// </summary>
        public void SetLabelPoistion(Vector3 worldPosition, ref Text valeuLabel)
        {
            Camera camera = PeopleCamera;
            Vector2 temp;
            Vector3 temPos = camera.WorldToScreenPoint(worldPosition);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvas.transform as RectTransform, temPos, _canvas.worldCamera, out temp);
            if (valeuLabel != null)
            {
                // Reparenting on every call also adopts labels that were instantiated elsewhere in
                // the hierarchy. The anchored position is then written in the local space of this
                // object, which is the canvas the point was converted into.
                valeuLabel.transform.SetParent(this.transform);
                valeuLabel.rectTransform.anchoredPosition = temp;
            }

        }


        /// <summary>
        /// Computes a body-line angle from one stored HitData frame. It uses the positions and
        /// Euler-angle rotations from skeletonsData rather than live transforms, negating the turn
        /// lines for right-handed users. Types not handled below return 0.
        /// </summary>
        public float getLastAngle(BodyLineType type, HitData hitData, bool isRight)
        {
            SkeletonData skeleton;
            Vector3 pos1 = Vector3.zero;
            Vector3 pos2 = Vector3.zero;
            Vector3 dir = Vector3.zero;
            float angle = 0;
            if (type == BodyLineType.Shoulders)
            {
                // The shoulder, pelvis, knee, arm and forearm lines all run from the right joint
                // to the left one and are flattened before GetAngleYTwist.
                pos1 = hitData.skeletonsData[(int)SkeletonType.RightArm].position;
                pos2 = hitData.skeletonsData[(int)SkeletonType.LeftArm].position;
                dir = pos2 - pos1;
                angle = HitDataCalculate.GetAngleYTwist(Vector3.right, new Vector3(dir.x, 0, dir.z));
                angle = isRight ? -angle : angle;
            }
            else if (type == BodyLineType.Pelvis)
            {
                pos1 = hitData.skeletonsData[(int)SkeletonType.RightUpLeg].position;
                pos2 = hitData.skeletonsData[(int)SkeletonType.LeftUpLeg].position;
                dir = pos2 - pos1;
                angle = HitDataCalculate.GetAngleYTwist(Vector3.right, new Vector3(dir.x, 0, dir.z));
                angle = isRight ? -angle : angle;
            }
            else if (type == BodyLineType.Knee)
            {
                pos1 = hitData.skeletonsData[(int)SkeletonType.RightLeg].position;
                pos2 = hitData.skeletonsData[(int)SkeletonType.LeftLeg].position;
                dir = pos2 - pos1;
                angle = HitDataCalculate.GetAngleYTwist(Vector3.right, new Vector3(dir.x, 0, dir.z));
                angle = isRight ? -angle : angle;
            }
            else if (type == BodyLineType.Arms)
            {
                pos1 = hitData.skeletonsData[(int)SkeletonType.RightArm].position;
                pos2 = hitData.skeletonsData[(int)SkeletonType.LeftArm].position;
                dir = pos2 - pos1;
                angle = HitDataCalculate.GetAngleYTwist(Vector3.right, new Vector3(dir.x, 0, dir.z));
                angle = isRight ? -angle : angle;
            }
            else if (type == BodyLineType.ArmsFore)
            {
                pos1 = hitData.skeletonsData[(int)SkeletonType.RightForeArm].position;
                pos2 = hitData.skeletonsData[(int)SkeletonType.LeftForeArm].position;
                dir = pos2 - pos1;
                angle = HitDataCalculate.GetAngleYTwist(Vector3.right, new Vector3(dir.x, 0, dir.z));
                angle = isRight ? -angle : angle;
            }
            else if (type == BodyLineType.Ribcage)
            {
                // Ribcage turn uses Spine2's right axis, built from the stored Euler rotation.
                skeleton = hitData.skeletonsData[(int)SkeletonType.Spine2];
                pos1 = skeleton.position;
                dir = Quaternion.Euler(skeleton.rotation) * Vector3.right;
                angle = HitDataCalculate.GetAngleYTwist(Vector3.right, new Vector3(dir.x, 0, dir.z));
                angle = isRight ? -angle : angle;
            }
            else if (type == BodyLineType.ForwardTilt)
            {
                pos1 = hitData.skeletonsData[(int)SkeletonType.Hips].position;
                pos2 = hitData.skeletonsData[(int)SkeletonType.Spine2].position;
                // Forward tilt uses Spine2's rotated up axis and its lean in the y–z plane from
                // world up, positive toward +z. For example, up (0, 0.866, 0.5) gives +30.
                Quaternion rot = Quaternion.Euler(hitData.skeletonsData[(int)SkeletonType.Spine2].rotation);
                Vector3 v = rot * Vector3.up;
                angle = Vector3.Angle(new Vector3(0, v.y, v.z), Vector3.up);
                angle = v.z > 0 ? angle : -angle;
            }
            else if (type == BodyLineType.SideTilt)
            {
                pos1 = hitData.skeletonsData[(int)SkeletonType.Hips].position;
                pos2 = hitData.skeletonsData[(int)SkeletonType.Spine2].position;
                // Side tilt uses the same up axis, leaning in the x–y plane and positive toward
                // +x. No handedness flip is applied here.
                Quaternion rot = Quaternion.Euler(hitData.skeletonsData[(int)SkeletonType.Spine2].rotation);
                Vector3 v = rot * Vector3.up;
                angle = Vector3.Angle(new Vector3(v.x, v.y, 0), Vector3.up);
                angle = v.x > 0 ? angle : -angle;
            }
            else if (type == BodyLineType.LeadArmAdduction)
            {
                // Adduction here uses the lead arm (left for right-handed users) and its left axis.
                Quaternion temp1 = Quaternion.Euler(hitData.skeletonsData[(int)(isRight ? SkeletonType.LeftArm : SkeletonType.RightArm)].rotation);
                Vector3 armVector = temp1 * Vector3.left;
                Quaternion tpep = Quaternion.Euler(hitData.skeletonsData[(int)SkeletonType.Spine2].rotation);
                Vector3 spineVector = tpep * Vector3.right;
                // The angle between the lead arm axis and Spine2's right axis, from 0 to 180.
                angle = Vector3.Angle(armVector, spineVector);
            }
            else if (type == BodyLineType.Thighs)
            {
                Vector3 rightUpLeg = hitData.skeletonsData[(int)SkeletonType.RightUpLeg].position;
                Vector3 rightLeg = hitData.skeletonsData[(int)SkeletonType.RightLeg].position;
                Vector3 leftUpLeg = hitData.skeletonsData[(int)SkeletonType.LeftUpLeg].position;
                Vector3 leftLeg = hitData.skeletonsData[(int)SkeletonType.LeftLeg].position;
                // Thigh midpoints lie halfway along each thigh, and the line runs from the right
                // midpoint to the left one before being flattened.
                pos2 = leftLeg + (leftUpLeg - leftLeg) / 2;
                pos1 = rightLeg + (rightUpLeg - rightLeg) / 2;
                dir = pos2 - pos1;
                angle = HitDataCalculate.GetAngleYTwist(Vector3.right, new Vector3(dir.x, 0, dir.z));
                angle = isRight ? -angle : angle;
            }

            // Returns 0 for any type without a case above, including the tilt and joint types not
            // listed.
            return angle;
        }
        #endregion
    }
}
