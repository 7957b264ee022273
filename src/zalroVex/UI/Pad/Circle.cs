/*
 * Draws a ring of 360 small elements around the world origin, one per degree, and colors the arc a
 * live angle has swept through, along with boundary lines and a fixed range. Start clones the
 * elements and subscribes to Messenger events. Those handlers show or hide the skin-specific
 * background, redraw the boundary lines and the range, and reset the sweep.
 * SetVisibleCircleElements is the public entry that feeds angles in: it updates listAngle, a run
 * of integer degrees anchored at its first entry, and then repaints every element from that list.
 * Visibility and colors depend on shared state read from MainUIContext, TrainActionView,
 * SkinManager and DataManager, and the mirror set from grasp_ClubeStyle (cubePos x-scale and
 * zero-line position) is written in several methods that use the same values.
 */
using System.Collections.Generic;
using UnityEngine;
using Client.Utils;
using Client.Skin;
using zalroVex.Data;

namespace zalroVex.UI.Pad
{   
    public class Circle : MonoSingleton<Circle>
    {
        /// <summary>
        /// Template cloned once per degree in Start; its local scale is copied onto every clone.
        /// </summary>
        public GameObject circleModel;
        public GameObject darkBackground;
        public GameObject lightBackground;
        public GameObject darkMinLine;
        public GameObject darkMaxLine;
        public GameObject lightMinLine;
        public GameObject lightMaxLine;
        /// <summary>
        /// Parent of all ring elements. Setting its x-scale to -1 mirrors the whole ring at once;
        /// several methods set it to -1 or 1 according to grasp_ClubeStyle.
        /// </summary>
        public Transform cubePos;
		/// <summary>
		/// Moved between local x of +4.345 and -4.345 by the same grasp_ClubeStyle checks that flip
		/// cubePos.
		/// </summary>
		public GameObject zeroLineDark;
		public GameObject zeroLineLight;
        /// <summary>
        /// Number of ring elements, one per degree. It is also the modulus for incoming angles and
        /// the offset that maps a negative angle to an element index (-30 maps to 330).
        /// </summary>
        private const int Count = 360;
        public List<GameObject> circleList = new List<GameObject>();
        /// <summary>
        /// Distance from the world origin for both the ring elements and the boundary lines, so the
        /// lines sit on the ring.
        /// </summary>
        public float radius=0.956f;
        //标记圆边界的角度列表
        private List<int> listAngle = new List<int>();
        /// <summary>
        /// alarmColor replaces normalColor on the swept arc while TrainActionView.isOutRange is
        /// set; the two range colors paint the Section range, dark for the Normal skin and light
        /// otherwise.
        /// </summary>
        private Color alarmColor = new Color(214/255f, 7/255f, 7/255f, 1);
        private Color normalColor = new Color(0, 81/255f, 166/255f, 1);
        private Color darkRangeColor = new Color(46/255f, 64/255f, 74/255f, 1);
        private Color lightRangeColor = new Color(94/255f, 105/255f, 107/255f, 1);
        

        /// <summary>
        /// Seeds the sweep anchor at 0, builds the ring, then subscribes. The order matters only in
        /// that elements exist before any handler loops over circleList.
        /// </summary>
        private void Start()
        {
            InitListAngle();
            float i = 0;
            for (int n = 0; n < Count; n++)    
            {
                GameObject go = Object.Instantiate(circleModel);
                // i is the element's angle in degrees: n = 90 gives rad = π/2 and position (0, 0,
                // 0.956), and n = 180 gives (-0.956, 0, 0).
                float rad = i / 180 * Mathf.PI;

                float px = radius * Mathf.Cos(rad);
                float pz = radius * Mathf.Sin(rad);
                go.transform.position = new Vector3(px, 0, pz);
                // Assigning transform.parent keeps the world position, so the clone stays on the
                // ring. Scale is set after parenting so each clone's local scale matches the
                // template regardless of cubePos's scale.
                go.transform.parent = cubePos;
                go.transform.localScale = circleModel.transform.localScale;
                // Points each element's forward axis at the world origin, which is the ring's
                // center because positions above are computed around it.
                go.transform.LookAt(Vector3.zero);
                this.circleList.Add(go);
                i++;
            }
            // Each subscription here has a matching RemoveListener with the same key and handler
            // in OnDestroy; adding one means adding its removal there too.
            Messenger.AddListener ("m_ui_evt_mainui_current_opendatatype_changed", OnOpenDataChange);
			Messenger.AddListener ("m_ui_evt_mainui_current_page_changed", OnPageChange);
			Messenger.AddListener ("m_evt_people_current_playertrainstate_change", OnTrainStateChange);
			Messenger.AddListener ("m_ui_evt_current_trainobject_changed", OnTrainObjectChange);
			Messenger.AddListener ("m_evt_current_apply_user_id_changed", OnCurrentApplyUserChange);
        }

        void OnDestroy()
        {
			Messenger.RemoveListener ("m_ui_evt_mainui_current_opendatatype_changed", OnOpenDataChange);
			Messenger.RemoveListener ("m_ui_evt_mainui_current_page_changed", OnPageChange);
			Messenger.RemoveListener("m_evt_people_current_playertrainstate_change", OnTrainStateChange);
			Messenger.RemoveListener ("m_ui_evt_current_trainobject_changed", OnTrainObjectChange);
            Messenger.RemoveListener("m_evt_current_apply_user_id_changed", OnCurrentApplyUserChange);
        }

        /// <summary>
        /// listAngle holds the swept arc as integer degrees, expected in -179..180, ordered from
        /// its first entry (the anchor) to the latest angle. Resetting it to just 0 makes the next
        /// sweep start from 0.
        /// </summary>
        private void InitListAngle()
        {
            listAngle.Clear();
            listAngle.Add(0);
        }

		/// <summary>
		/// Shows the background for the current skin only when the open data type is Train or
		/// Train_Softball and the train object is one of the six listed states; otherwise hides the
		/// background and every ring element. Boundary lines are not touched here.
		/// </summary>
		public void OnOpenDataChange()
		{ 
			if(MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Train || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Train_Softball)
			{
                if (TrainActionView.CurrentTrainObjectState == TrainObjectState.Hip || TrainActionView.CurrentTrainObjectState == TrainObjectState.Thighs
                    || TrainActionView.CurrentTrainObjectState == TrainObjectState.Pelvis || TrainActionView.CurrentTrainObjectState == TrainObjectState.Shoulders
                    || TrainActionView.CurrentTrainObjectState == TrainObjectState.Ribcage || TrainActionView.CurrentTrainObjectState == TrainObjectState.Head)
                {
                    // The Normal skin uses the dark set of objects and any other skin uses the
                    // light set; the same rule holds for backgrounds, lines and range colors
                    // throughout the class.
                    if(SkinManager.instance.CurrentSkin == EnumSkinSetting.Normal)
                    {
                        if (darkBackground != null)
                            darkBackground.SetActive(true);
                        if (lightBackground != null)
                            lightBackground.SetActive(false);
                    }
                    else
                    {
                        if (darkBackground != null)
                            darkBackground.SetActive(false);
                        if (lightBackground != null)
                            lightBackground.SetActive(true);
                    }
                }
				else
				{
					HideCircle ();
				}

			}else
			{
				HideCircle ();
			}

		}

        

        /// <summary>
        /// Places the boundary lines for the current condition while playing with one of the six
        /// object states, and hides the current skin's lines otherwise. The dark and light branches
        /// do the same work on their own set of objects.
        /// </summary>
        private void ShowBoundaryLine()
        {
            if (MainUIContext.Instance.PlayerTrainState == PlayerTrainState.Play
                && (TrainActionView.CurrentTrainObjectState == TrainObjectState.Hip || TrainActionView.CurrentTrainObjectState == TrainObjectState.Thighs
                || TrainActionView.CurrentTrainObjectState == TrainObjectState.Pelvis || TrainActionView.CurrentTrainObjectState == TrainObjectState.Shoulders
                || TrainActionView.CurrentTrainObjectState == TrainObjectState.Ribcage || TrainActionView.CurrentTrainObjectState == TrainObjectState.Head))
            {
                string data = string.Empty;
                if (SkinManager.instance.CurrentSkin == EnumSkinSetting.Normal)
                {
                    // Greater has a single limit, taken from strGreaterData and drawn with the min
                    // line; the max line is hidden first so a line left from another condition
                    // does not remain.
                    if (TrainActionView.CurrentConditionState == TrainConditionState.Greater)
                    {
                        darkMaxLine.SetActive(false);
                        data = TrainActionView.strGreaterData;
                        // float.Parse throws on text that isn't a number, so these strings must
                        // hold a number whenever this branch runs.
                        var value1 = float.Parse(data);
                        // When grasp_ClubeStyle is false the angle is reflected as 180 - value and
                        // the ring is mirrored. For example, "30" becomes 150°, giving rad ≈ 2.618
                        // and position (-0.828, 0, 0.478). Otherwise the zero line and cubePos
                        // scale are restored.
                        if (!DataManager.Instance.usersData.CurrentApplyUser.userBaseInfo.grasp_ClubeStyle)
                        {
                            value1 = 180 - value1;
                            zeroLineDark.transform.localPosition = new Vector3(-4.345f, 0f, 0f);
                            cubePos.localScale = new Vector3(-1f, 1f, 1f);
                        }
                        else
                        {
                            zeroLineDark.transform.localPosition = new Vector3(4.345f, 0f, 0f);
                            cubePos.localScale = Vector3.one;
                        }

                        float rad = value1 / 180 * Mathf.PI;

                        float px = radius * Mathf.Cos(rad);
                        float pz = radius * Mathf.Sin(rad);
                        // Sets the world position directly, so the point computed here is where
                        // the line lands even when cubePos is mirrored.
                        darkMinLine.transform.position = new Vector3(px, 0, pz);
                        darkMinLine.transform.LookAt(Vector3.zero);
                        darkMinLine.SetActive(true);
                    }
                    else if (TrainActionView.CurrentConditionState == TrainConditionState.Less)
                    {
                        // Less mirrors Greater: its single limit comes from strLessData and is
                        // drawn with the max line, while the min line is hidden.
                        darkMinLine.SetActive(false);
                        data = TrainActionView.strLessData;
                        var value1 = float.Parse(data);
                        if (!DataManager.Instance.usersData.CurrentApplyUser.userBaseInfo.grasp_ClubeStyle)
                        {
                            value1 = 180 - value1;
                            zeroLineDark.transform.localPosition = new Vector3(-4.345f, 0f, 0f);
                            cubePos.localScale = new Vector3(-1f, 1f, 1f);
                        }
                        else
                        {
                            zeroLineDark.transform.localPosition = new Vector3(4.345f, 0f, 0f);
                            cubePos.localScale = Vector3.one;
                        }

                        float rad = value1 / 180 * Mathf.PI;

                        float px = radius * Mathf.Cos(rad);
                        float pz = radius * Mathf.Sin(rad);
                        darkMaxLine.transform.position = new Vector3(px, 0, pz);
                        darkMaxLine.transform.LookAt(Vector3.zero);
                        darkMaxLine.SetActive(true);
                    }
                    else
                    {
                        // Any other condition draws both limits, min from strMinData and max from
                        // strMaxData, without hiding either line first.
                        data = TrainActionView.strMinData;
                        var value1 = float.Parse(data);
                        if (!DataManager.Instance.usersData.CurrentApplyUser.userBaseInfo.grasp_ClubeStyle)
                        {
                            value1 = 180 - value1;
                            zeroLineDark.transform.localPosition = new Vector3(-4.345f, 0f, 0f);
                            cubePos.localScale = new Vector3(-1f, 1f, 1f);
                        }
                        else
                        {
                            zeroLineDark.transform.localPosition = new Vector3(4.345f, 0f, 0f);
                            cubePos.localScale = Vector3.one;
                        }

                        // A limit of 0 after reflection is skipped, so that line keeps whatever
                        // position and active state it already had; for example, "180" with
                        // grasp_ClubeStyle false becomes 0 and is skipped.
                        if (value1 != 0)
                        {
                            float rad = value1 / 180 * Mathf.PI;

                            float px = radius * Mathf.Cos(rad);
                            float pz = radius * Mathf.Sin(rad);
                            darkMinLine.transform.position = new Vector3(px, 0, pz);
                            darkMinLine.transform.LookAt(Vector3.zero);
                            darkMinLine.SetActive(true);
                        }


                        data = TrainActionView.strMaxData;
                        value1 = float.Parse(data);
                        if (!DataManager.Instance.usersData.CurrentApplyUser.userBaseInfo.grasp_ClubeStyle)
                        {
                            // The max limit is reflected as -180 - value, which differs from 180 -
                            // value by exactly 360 and so lands on the same point. For example,
                            // "30" gives -210°, the same spot as 150°. The zero line and scale
                            // were already set above.
                            value1 = -180 - value1;
                        }

                        if (value1 != 0)
                        {
                            float rad = value1 / 180 * Mathf.PI;

                            float px = radius * Mathf.Cos(rad);
                            float pz = radius * Mathf.Sin(rad);
                            darkMaxLine.transform.position = new Vector3(px, 0, pz);
                            darkMaxLine.transform.LookAt(Vector3.zero);
                            darkMaxLine.SetActive(true);
                        }

                        
                    }
                }
                else
                {
                    if (TrainActionView.CurrentConditionState == TrainConditionState.Greater)
                    {
                        lightMaxLine.SetActive(false);
                        data = TrainActionView.strGreaterData;
                        var value1 = float.Parse(data);
                        if (!DataManager.Instance.usersData.CurrentApplyUser.userBaseInfo.grasp_ClubeStyle)
                        {
                            value1 = 180 - value1;
                            zeroLineLight.transform.localPosition = new Vector3(-4.345f, 0f, 0f);
                            cubePos.localScale = new Vector3(-1f, 1f, 1f);
                        }
                        else
                        {
                            zeroLineLight.transform.localPosition = new Vector3(4.345f, 0f, 0f);
                            cubePos.localScale = Vector3.one;
                        }
                        float rad = value1 / 180 * Mathf.PI;

                        float px = radius * Mathf.Cos(rad);
                        float pz = radius * Mathf.Sin(rad);
                        lightMinLine.transform.position = new Vector3(px, 0, pz);
                        lightMinLine.transform.LookAt(Vector3.zero);
                        lightMinLine.SetActive(true);
                    }
                    else if (TrainActionView.CurrentConditionState == TrainConditionState.Less)
                    {
                        lightMinLine.SetActive(false);
                        data = TrainActionView.strLessData;
                        var value1 = float.Parse(data);
                        if (!DataManager.Instance.usersData.CurrentApplyUser.userBaseInfo.grasp_ClubeStyle)
                        {
                            value1 = 180 - value1;
                            zeroLineLight.transform.localPosition = new Vector3(-4.345f, 0f, 0f);
                            cubePos.localScale = new Vector3(-1f, 1f, 1f);
                        }
                        else
                        {
                            zeroLineLight.transform.localPosition = new Vector3(4.345f, 0f, 0f);
                            cubePos.localScale = Vector3.one;
                        }
                        float rad = value1 / 180 * Mathf.PI;

                        float px = radius * Mathf.Cos(rad);
                        float pz = radius * Mathf.Sin(rad);
                        lightMaxLine.transform.position = new Vector3(px, 0, pz);
                        lightMaxLine.transform.LookAt(Vector3.zero);
                        lightMaxLine.SetActive(true);
                    }
                    else
                    {
                        data = TrainActionView.strMinData;
                        var value1 = float.Parse(data);
                        if (!DataManager.Instance.usersData.CurrentApplyUser.userBaseInfo.grasp_ClubeStyle)
                        {
                            value1 = 180 - value1;
                            zeroLineLight.transform.localPosition = new Vector3(-4.345f, 0f, 0f);
                            cubePos.localScale = new Vector3(-1f, 1f, 1f);
                        }
                        else
                        {
                            zeroLineLight.transform.localPosition = new Vector3(4.345f, 0f, 0f);
                            cubePos.localScale = Vector3.one;
                        }

                        if (value1 != 0)
                        {
                            float rad = value1 / 180 * Mathf.PI;

                            float px = radius * Mathf.Cos(rad);
                            float pz = radius * Mathf.Sin(rad);
                            lightMinLine.transform.position = new Vector3(px, 0, pz);
                            lightMinLine.transform.LookAt(Vector3.zero);
                            lightMinLine.SetActive(true);
                        }

                        data = TrainActionView.strMaxData;
                        value1 = float.Parse(data);
                        if (!DataManager.Instance.usersData.CurrentApplyUser.userBaseInfo.grasp_ClubeStyle)
                        {
                            value1 = -180 - value1;
                        }

                        if (value1 != 0)
                        {
                            float rad = value1 / 180 * Mathf.PI;

                            float px = radius * Mathf.Cos(rad);
                            float pz = radius * Mathf.Sin(rad);
                            lightMaxLine.transform.position = new Vector3(px, 0, pz);
                            lightMaxLine.transform.LookAt(Vector3.zero);
                            lightMaxLine.SetActive(true);
                        }
                            
                    }
                }
            }else
            {
                // Hides only the lines of the current skin; the other skin's lines keep their
                // state.
                if(SkinManager.instance.CurrentSkin == EnumSkinSetting.Normal)
                {
                    if (darkMinLine.activeInHierarchy) darkMinLine.SetActive(false);
                    if (darkMaxLine.activeInHierarchy) darkMaxLine.SetActive(false);
                }else
                {
                    if (lightMinLine.activeInHierarchy) lightMinLine.SetActive(false);
                    if (lightMaxLine.activeInHierarchy) lightMaxLine.SetActive(false);
                }
            }
            
        }

		/// <summary>
		/// Every page change hides the ring and backgrounds. On the Swing page the mirror is
		/// reapplied for the current user, but the backgrounds are not shown again here.
		/// </summary>
		private void OnPageChange()
		{
            HideCircle();

            if(MainUIContext.Instance.currentPage == PageType.Swing)
            {
                OnCurrentApplyUserChange();
            }
		}

        /// <summary>
        /// The flag is not read; the mirror state is always re-derived from the current apply user.
        /// </summary>
        private void OnCurrentHandednessChange(bool isflag)
        {
            OnCurrentApplyUserChange();
        }

        /// <summary>
        /// Applies the grasp_ClubeStyle mirror to both zero lines and cubePos using the same values
        /// as ShowBoundaryLine, without moving or showing any boundary line.
        /// </summary>
        void OnCurrentApplyUserChange()
        {
            if (!DataManager.Instance.usersData.CurrentApplyUser.userBaseInfo.grasp_ClubeStyle)
            {
                zeroLineLight.transform.localPosition = new Vector3(-4.345f, 0f, 0f);
                zeroLineDark.transform.localPosition = new Vector3(-4.345f, 0f, 0f);
                cubePos.localScale = new Vector3(-1f, 1f, 1f);
            }
            else
            {
                zeroLineDark.transform.localPosition = new Vector3(4.345f, 0f, 0f);
                zeroLineLight.transform.localPosition = new Vector3(4.345f, 0f, 0f);
                cubePos.localScale = new Vector3(1f, 1f, 1f);
            }
        }

		/// <summary>
		/// Makes the same show-or-hide decision as OnOpenDataChange and also writes a log line
		/// through Debug.LogError when showing.
		/// </summary>
		void SetAnnulusVis()
		{
			if(MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Train || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Train_Softball)
			{
				if( TrainActionView.CurrentTrainObjectState == TrainObjectState.Hip || TrainActionView.CurrentTrainObjectState == TrainObjectState.Thighs
					|| TrainActionView.CurrentTrainObjectState == TrainObjectState.Pelvis || TrainActionView.CurrentTrainObjectState == TrainObjectState.Shoulders
					|| TrainActionView.CurrentTrainObjectState == TrainObjectState.Ribcage || TrainActionView.CurrentTrainObjectState == TrainObjectState.Head )
				{
					Debug.LogError ("===================SetAnnulusVis 2===============");
                    if (SkinManager.instance.CurrentSkin == EnumSkinSetting.Normal)
                    {
                        if (darkBackground != null)
                            darkBackground.SetActive(true);
                        if (lightBackground != null)
                            lightBackground.SetActive(false);
                    }
                    else
                    {
                        if (darkBackground != null)
                            darkBackground.SetActive(false);
                        if (lightBackground != null)
                            lightBackground.SetActive(true);
                    }
                }
				else
				{
					HideCircle ();
				}

			}else
			{
				HideCircle ();
			}
		}
        /// <summary>
        /// 设置角度可视区域
        /// </summary>
        /// <param name="angle">传入角度</param>
        public void SetVisibleCircleElements(float angle)
        {
            // The cast truncates toward zero and C# % keeps the dividend's sign. So 370.6 becomes
            // 10, -45.9 becomes -45, and -370 becomes -10; results therefore stay within
            // -359..359.
            int newAngle = (int)angle%Count;
            // If the angle equals the latest recorded one, nothing changes and no repaint happens;
            // an angle found elsewhere in the list is still appended.
            if (listAngle.Contains(newAngle))
            {
                if (listAngle[listAngle.Count - 1] == newAngle)
                    return;
            }
            listAngle.Add(newAngle);
            // Returning to the anchor after moving away collapses the sweep to the anchor alone
            // and returns without repainting, so the ring keeps its previous look until a
            // different angle arrives.
            if (newAngle == listAngle[0])
            {
                listAngle.Clear();
                listAngle.Add(newAngle);
                return;
            }

            // The anchor stays first because every rebuild below starts its run from it.
            int lastAngle = listAngle[0];//listAngle最早添加进来的角度

            bool isVisable = false;
            // Count here includes the angle just appended, so it is the previous run length plus
            // one.
            if (listAngle.Count <= 90 )//判断是90度以下就正常计算，90度以上可能出现正反角度，需要特殊判断
            {
                isVisable = true;
            }
            else if(listAngle.Count >=270 && ((newAngle > lastAngle && listAngle[listAngle.Count - 2] < lastAngle) ||
                (newAngle < lastAngle && listAngle[listAngle.Count - 2] > lastAngle)))
            { 
                // With 270 or more entries, if the previous entry and the new angle lie on
                // opposite sides of the anchor, the sweep has just passed the anchor and the
                // direct arc is used.
                isVisable = true;
            }
            else
            {
                // angle1 counts recorded angles strictly between the anchor and the new angle
                // along the direct route. angle2 counts those on the other route, through the ±180
                // seam. The route holding more of the history wins, and ties go direct.
                int angle1 = 0, angle2 = 0;
                if (lastAngle > newAngle)
                {
                    for (int i = newAngle + 1; i < lastAngle; i++)
                    {
                        if (listAngle.Contains(i))
                            angle1++;
                    }
                    // Example: anchor 0, list 0 down to -120 (121 entries), new angle 150, so
                    // Count is 122. angle1 counts 1..149, giving 0; angle2 counts 151..180 (0)
                    // plus -179..-1 (120), giving 120. Since 0 < 120, the sweep goes through the
                    // seam.
                    for (int i = newAngle - 1; i >= -179; i--)
                    {
                        if (listAngle.Contains(i))
                            angle2++;
                    }
                    for (int i = 180; i > lastAngle; i--)
                    {
                        if (listAngle.Contains(i))
                            angle2++;
                    }
                    if (angle1 >= angle2)
                        isVisable = true;
                }
                else
                {
                    for (int i = newAngle - 1; i > lastAngle; i--)
                    {
                        if (listAngle.Contains(i))
                            angle1++;
                    }
                    for (int i = newAngle + 1; i <= 180; i++)
                    {
                        if (listAngle.Contains(i))
                            angle2++;
                    }
                    for (int i = -179; i < lastAngle; i++)
                    {
                        if (listAngle.Contains(i))
                            angle2++;
                    }
                    if (angle1 >= angle2)
                        isVisable = true;
                }
            }

            // The list is rebuilt as a contiguous run of integer degrees from the anchor, which
            // fills gaps between sparse samples and keeps the anchor first. Example: list [0], new
            // angle 10, Count 2, direct route, so the list becomes [0, 1, ..., 10].
            listAngle.Clear();
            if (isVisable)
            {
                if (newAngle >= lastAngle)
                {
                    for (int i = lastAngle; i <= newAngle; i++)
                    {
                        listAngle.Add(i);
                    }
                }
                else
                {
                    for (int i = lastAngle; i >= newAngle; i--)
                    {
                        listAngle.Add(i);
                    }
                }
            }
            else
            {
                // Continuing the seam example: 150 ≥ anchor 0, so the run becomes 0 down to -179
                // and then 180 down to 150, 211 entries in all.
                if (newAngle >= lastAngle)
                {
                    for (int i = lastAngle; i >= -179; i--)
                    {
                        listAngle.Add(i);
                    }
                    for (int i = 180; i >= newAngle; i--)
                    {
                        listAngle.Add(i);
                    }
                }
                else
                {
                    for (int i = lastAngle; i <= 180; i++)
                    {
                        listAngle.Add(i);
                    }
                    for (int i = -179; i <= newAngle; i++)
                    {
                        listAngle.Add(i);
                    }
                }
            }
            // Repaints the whole ring from the rebuilt list.
            SetVisibleCircleElementColor(angle);
        }


        /// <summary>
        /// 设置圆环可视部分的颜色
        /// </summary>
        /// <param name="angle">传入角度，用于表示超出</param>
        private void SetVisibleCircleElementColor(float angle)
        {
            //根据可见范围设置颜色，第一遍设置可视区域颜色
            for (int i = 0; i < circleList.Count; i++)
            {
                // Every element is reset to normal and hidden first so elements from an earlier,
                // larger sweep don't linger. Each access to Renderer.material gives that element
                // its own material instance, so colors are set per element.
                circleList[i].GetComponent<Renderer>().material.color = normalColor;
                circleList[i].SetActive(false);
            }
            
            // The Section range is painted before the sweep, so where the two overlap the sweep
            // color replaces the range color.
            SetSectionColor();

            // Element i sits at i degrees, so a list angle a matches index a for 0..180 and index
            // a + 360 for negative angles; for example, -30 lights element 330.
            for (int i = 0; i < circleList.Count; i++)
            {
                //角度限制只能从负180到180
                if (listAngle.Contains(i) || listAngle.Contains(i - Count))
                {
                    //第二遍设置超出可视范围后当前可视范围的颜色
                    circleList[i].GetComponent<Renderer>().material.color = normalColor;

                    // While out of range, the entire swept arc turns alarm red, not just the part
                    // beyond a limit.
                    if (TrainActionView.isOutRange)
                    {
                        circleList[i].GetComponent<Renderer>().material.color = alarmColor;
                    }

                    circleList[i].SetActive(true);
                }
                   
            }
        }

        /// <summary>
        /// Paints the fixed Section range from strMinData and strMaxData in the skin's range color
        /// and shows those elements. It runs only while playing, with one of the six object states
        /// and the Section condition, and is called both on train-state changes and on every sweep
        /// repaint.
        /// </summary>
        private void SetSectionColor()
        {
            if (MainUIContext.Instance.PlayerTrainState != PlayerTrainState.Play) return;
            if (TrainActionView.CurrentTrainObjectState != TrainObjectState.Hip && TrainActionView.CurrentTrainObjectState != TrainObjectState.Thighs
                && TrainActionView.CurrentTrainObjectState != TrainObjectState.Pelvis && TrainActionView.CurrentTrainObjectState != TrainObjectState.Shoulders
                && TrainActionView.CurrentTrainObjectState != TrainObjectState.Ribcage && TrainActionView.CurrentTrainObjectState != TrainObjectState.Head) 
                return;
            if (TrainActionView.CurrentConditionState != TrainConditionState.Section) return;

            // Parsing then casting truncates toward zero: "12.7" gives 12 and "-12.7" gives -12.
            // Non-numeric text throws.
            int min = (int)float.Parse(TrainActionView.strMinData);
            int max = (int)float.Parse(TrainActionView.strMaxData);
            // Ordering the two limits means swapped min and max strings paint the same range.
            int min2 = min <= max ? min : max;
            int max2 = min >= max ? min : max;

            // Both limits non-negative: an open interval, so 10 and 40 paint elements 11..39 and
            // leave the limit elements themselves unpainted.
            if (min2 >= 0)
            {
                for (int i = min2 + 1; i < max2; i++)
                {
                    if (SkinManager.instance.CurrentSkin == EnumSkinSetting.Normal)
                        circleList[i].GetComponent<Renderer>().material.color = darkRangeColor;
                    else
                        circleList[i].GetComponent<Renderer>().material.color = lightRangeColor;

                    circleList[i].SetActive(true);
                }
            }
            else if (max2 < 0)
            {
                // Both limits negative: an inclusive run shifted by 359, so -30 and -10 paint
                // elements 329..349. Indices outside 0..359 throw, so the limits must keep these
                // loops inside the ring.
                for (int i = min2 + 359; i <= max2 + 359; i++)
                {
                    if (SkinManager.instance.CurrentSkin == EnumSkinSetting.Normal)
                        circleList[i].GetComponent<Renderer>().material.color = darkRangeColor;
                    else
                        circleList[i].GetComponent<Renderer>().material.color = lightRangeColor;

                    circleList[i].SetActive(true);
                }
            }
            else
            {
                // The range straddles 0 and is painted in two pieces: -20 and 40 paint elements
                // 0..39 and 341..359.
                for (int i = 0; i < max2; i++)
                {
                    if (SkinManager.instance.CurrentSkin == EnumSkinSetting.Normal)
                        circleList[i].GetComponent<Renderer>().material.color = darkRangeColor;
                    else
                        circleList[i].GetComponent<Renderer>().material.color = lightRangeColor;

                    circleList[i].SetActive(true);
                }
                for (int i = min2 + 361; i < Count; i++)
                {
                    if (SkinManager.instance.CurrentSkin == EnumSkinSetting.Normal)
                        circleList[i].GetComponent<Renderer>().material.color = darkRangeColor;
                    else
                        circleList[i].GetComponent<Renderer>().material.color = lightRangeColor;

                    circleList[i].SetActive(true);
                }
            }
            
        }

        /// <summary>
        /// Same background decision as OnOpenDataChange, but without checking the open data type.
        /// </summary>
        void OnTrainObjectChange()
        {
            if(TrainActionView.CurrentTrainObjectState == TrainObjectState.Hip || TrainActionView.CurrentTrainObjectState == TrainObjectState.Thighs
                || TrainActionView.CurrentTrainObjectState == TrainObjectState.Pelvis || TrainActionView.CurrentTrainObjectState == TrainObjectState.Shoulders
                || TrainActionView.CurrentTrainObjectState == TrainObjectState.Ribcage || TrainActionView.CurrentTrainObjectState == TrainObjectState.Head)
            {
                Debug.LogError("===================OnTrainObjectChange ===============");
                if (SkinManager.instance.CurrentSkin == EnumSkinSetting.Normal)
                {
                    if (darkBackground != null)
                        darkBackground.SetActive(true);
                    if (lightBackground != null)
                        lightBackground.SetActive(false);
                }
                else
                {
                    if (darkBackground != null)
                        darkBackground.SetActive(false);
                    if (lightBackground != null)
                        lightBackground.SetActive(true);
                }
            }else
            {
                HideCircle();
            }
        }

        /// <summary>
        /// Clears the ring to hidden normal elements, redraws the boundary lines and Section range
        /// for the new state, and then resets the sweep so the next angle starts a fresh run
        /// anchored at 0.
        /// </summary>
        void OnTrainStateChange()
        {
            for (int i = 0; i < circleList.Count; i++)
            {
                circleList[i].SetActive(false);
                circleList[i].GetComponent<Renderer>().material.color = normalColor;
            }

            ShowBoundaryLine();
            SetSectionColor();
            // This comes last so the reset sweep is not repainted until SetVisibleCircleElements
            // is next called.
            InitListAngle();
        }
 
        /// <summary>
        /// Hides the backgrounds and all ring elements but leaves the boundary lines, zero lines
        /// and listAngle as they are, so the next angle continues the existing sweep.
        /// </summary>
        private void HideCircle()
        {
            if (darkBackground != null)
                darkBackground.SetActive(false);
            if (lightBackground != null)
                lightBackground.SetActive(false);

            for (int i = 0; i < circleList.Count; i++)
            {
                circleList[i].SetActive(false);
            }
        }
    }
}
