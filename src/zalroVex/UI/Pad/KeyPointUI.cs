/*
 * Drives the row of key point markers on a playback progress bar. Init registers the points by
 * state, hands each point the slider and this controller, and activates only the states returned
 * for the opened data type. The active points then feed the overlap grouping, which passes each
 * grouped point its overlap data. During playback, UpdateProgress colours the points already
 * reached, moves every active point to its index on the bar and regroups them. Edits go through
 * UpdatePlay, which writes new indices into the first person's hit states; they are then either
 * saved to the swing mapping file or rolled back to each point's original index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Client.Utils;


namespace zalroVex.UI.Pad
{
	public class KeyPointUI : MonoBehaviour
	{
		public const int points_index_p1 = 0;
		public const int points_index_p4 = 1;
		public const int points_index_p7 = 2;
		public const int points_index_p10 = 3;

		public bool isEditing;
		public PlayerUI _playerUI;
		public KeyPoint[] points;
		public Dictionary<HitState, KeyPoint> points_dic = new Dictionary<HitState, KeyPoint>();
		public Slider progress;
		public RectTransform progressUI;
		public RectTransform[] progressCompareUI;
		public People[] peoples;

		public GameObject SpeedButtonObject;
		public GameObject FreezeAvatarBtn;
		public Toggle loopToggle;

		public OpenDataType currentDataType;

		public Color blue = new Color(0 / 255.0f, 81 / 255.0f, 166 / 255.0f);
		public Color grey = new Color(94 / 255.0f, 95 / 255.0f, 113 / 255.0f);
		public Color grey133 = new Color(133 / 255.0f, 133 / 255.0f, 133 / 255.0f);
		public Color lightGrey = new Color(160 / 255.0f, 163 / 255.0f, 182 / 255.0f);
		public Color lightGreyText = new Color(61 / 255.0f, 61 / 255.0f, 61 / 255.0f);

		public GameObject KeyPointEditUIObject
		{
			get
			{
				return Singleton<ApplicationUI>.Instance.getWindowObject<MainUI>(WINDOWOBJECT_TYPE.IP_MAINUI).centerUI.keyPointEditUI.gameObject;
			}
		}

		/// <summary>
		/// Dictionary.Add throws if two points share a state, so each state may appear only once in
		/// points.
		/// </summary>
		public void Init(PlayerUI _playerUI, KeyPoint[] points, Slider _slider, RectTransform _progressUI, OpenDataType _dataType = OpenDataType.None)
		{
			this._playerUI = _playerUI;
			this.points = points;
			points_dic.Clear();
			for (var i = 0; i < points.Length; i++)
			{
				points_dic.Add(points[i].state, points[i]);
				points[i].Init(points[i].peopleId, _slider, this);
			}

			progress = _slider;
			progressUI = _progressUI;
			progressCompareUI = _playerUI.progressCompareUI;
			peoples = _playerUI.peoples;
			currentDataType = _dataType;
			var configs = StatePointCalcUtils.GetShowKeyType(currentDataType);
			ShowPoint(points, configs);
		}

		//显示哪些点
		private List<KeyPoint> showPoints = new List<KeyPoint>();
		/// <summary>
		/// A point is shown when its state appears in config. showPoints is rebuilt from scratch on
		/// each call, so the overlap pass sees only the currently active points.
		/// </summary>
		private void ShowPoint(KeyPoint[] points, HitState[] config)
		{
			showPoints.Clear();
			for (var i = 0; i < points.Length; i++)
			{
				var _point = points[i];
				var showState = false;
				for (var j = 0; j < config.Length; j++)
				{
					if (_point.state == config[j])
					{
						showState = true;
						break;
					}
				}

				if (showState)
				{
					_point.gameObject.SetActive(true);
					showPoints.Add(_point);
				}
				else
				{
					_point.gameObject.SetActive(false);
				}
			}

			CalcOverlapFactor();
		}

		/// <summary>
		/// Returns the used marker with the largest index when isMax is true, otherwise the
		/// smallest. Ties keep the earlier marker, and null is returned when no marker is used.
		/// </summary>
		public MakerPoint CheckMakerPointIndex(bool isMax)
		{
			var playUi = _playerUI;
			MakerPoint[] maker_points = playUi.makerPointUI.makerPointArray;
			MakerPoint index_max = null;
			for (int i = 0; i < maker_points.Length; i++)
			{
				if (maker_points[i].isUsed)
				{
					if (index_max == null)
					{
						index_max = maker_points[i];
					}
					else
					{
						if (!isMax)
						{
							if (maker_points[i].index < index_max.index)
							{
								index_max = maker_points[i];
							}
						}
						if (isMax)
						{
							if (maker_points[i].index > index_max.index)
							{
								index_max = maker_points[i];
							}
						}
					}
				}
			}
			return index_max;
		}

		public KeyPoint GetKeyPoint(HitState type)
		{
			if (points_dic.ContainsKey(type))
			{
				return points_dic[type];
			}
			return null;
		}

		///-----------------咬合处理---------------

		private void CalcOverlapFactor()
		{
			// Members of each group receive their overlap data through Show. Every shown point
			// outside a group gets its short name stored in curShowName and displayed, and that is
			// the text KeyPointTip restores after a hover.
			List<List<KeyPointOverlap.OverlapObject>> collect_objs = KeyPointOverlap.CalcOverlapFactor(showPoints);

			List<HitState> found = new List<HitState>();
			for (int i = 0; i < collect_objs.Count; i++)
			{
				List<KeyPointOverlap.OverlapObject> objgroup = collect_objs[i];
				if (objgroup.Count > 1)
				{
					for (int j = 0; j < objgroup.Count; j++)
					{
						objgroup[j].current.Show(objgroup[j]);
						found.Add(objgroup[j].current.state);
					}
				}
			}

			for (int i = 0; i < showPoints.Count; i++)
			{
				if (!found.Contains(showPoints[i].state))
				{

					//修复原来的位置名称显示 normal-release 出错bug
					showPoints[i].curShowName = KeyPointUtils.GetKeyPointShortHand(showPoints[i].state);
					showPoints[i].SetKeyPointText(showPoints[i].curShowName);
				}
			}
		}


		/// <summary>
		/// A keyindex of -1 means no change. The index is written only when the first person has
		/// both hit config and swing data. The graph refresh runs only if that write happened and
		/// isUpdateUI is true, which lets cancel restore values without redrawing.
		/// </summary>
		public void UpdatePlay(HitState state, int keyindex, bool isUpdateUI = true)
		{
			if (keyindex != -1)
			{
				bool shouldUpdateUI = false;
				if (MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentHitConfigData != null &&
					MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentSwingClubData != null)
				{
					shouldUpdateUI = true;
					MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].HitStates[state] = keyindex;
					MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentSwingClubData.peakData =
						MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].HitStates;
					MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].SetPlayRange();
				}

				if (isUpdateUI && shouldUpdateUI)
				{
					MainUI mainUi = Singleton<ApplicationUI>.Instance.getWindowObject<MainUI>(WINDOWOBJECT_TYPE.IP_MAINUI);
					if (mainUi != null)
					{
						mainUi.rightUI.graphUI.UpdateP7Line(MonoSingleton<PeopleMag>.Instance.G_PeopleList[0]);
						mainUi.rightUI.graphUI.simpleGraphController.keyDataGraph.UpdateUI(MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentSwingClubData);
					}
				}
			}
		}

		///编辑事件

		public void OnClickSaveKeyButton()
		{
			int multiples = Base.It.ConfigData.insertFrameCount;
			for (int i = 0; i < points.Length; i++)
			{
				// Only active points changed since the last save or cancel are stored; ClearModify
				// then resets them so they are not stored again. The file is written afterwards
				// even when nothing changed.
				if (points[i].gameObject.activeInHierarchy && points[i].isModify)
				{
					//保存只能保存当前的
					StatePointEnum enumType = KeyPointMap.keyPointMap[points[i].state];
					// Integer division maps the interpolated play index back to a stored frame,
					// the inverse of MakerPoint.Init; with insertFrameCount 4, index 37 is saved
					// as frame 9.
					int resultForWriteToSwingMapping = points[i].ModifyIndex / multiples;
					zalroVex.Data.StatePointObject statePointObject = new zalroVex.Data.StatePointObject(enumType, resultForWriteToSwingMapping);
					MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentHitConfigData.statePoints.UpdateStatePoint(statePointObject);
					points[i].ClearModify();
				}
			}
			//写文件
			Singleton<zalroVex.Data.DataManager>.Instance.WriteSwingMapping
				(MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentHitConfigData);
			isEditing = false;
			ShowKeyPointEditUI(false);
			CalcOverlapFactor();
		}

		public void OnClickCancelKeyButton()
		{

			isEditing = false;
			ShowKeyPointEditUI(false);
			// Each modified active point gets its original index back through UpdatePlay without a
			// graph refresh, and UpdatePointPos then moves the markers to the restored positions.
			for (int i = 0; i < points.Length; i++)
			{
				if (points[i].gameObject.activeInHierarchy)
				{
					if (points[i].isModify)
					{
						UpdatePlay(points[i].state, points[i].OriginIndex, false);
					}
					//表盘恢复
					points[i].ClearModify();
				}
			}

			UpdatePointPos(MonoSingleton<PeopleMag>.Instance.G_PeopleList[0]);
		}

		/// <summary>
		/// The edit panel and its mask window open or close together, and only when the panel's
		/// state actually changes, so repeated calls do not open the mask twice.
		/// </summary>
		public void ShowKeyPointEditUI(bool state)
		{
			if (state)
			{
				if (!KeyPointEditUIObject.activeInHierarchy)
				{
					KeyPointEditUIObject.SetActive(true);
					Singleton<ApplicationUI>.Instance.openWindowObject(WINDOWOBJECT_TYPE.PC_KeyPointEditMaskWindow, SHOW_EFFECT.NONE, false, true);
				}
			}
			else
			{
				if (KeyPointEditUIObject.activeInHierarchy)
				{
					KeyPointEditUIObject.SetActive(false);
					Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.PC_KeyPointEditMaskWindow, SHOW_EFFECT.NONE, false);
				}
			}
		}




		///--------------------进度条控制-------------------------
		///进度条
		private float GetProgress(float current, float all)
		{
			return current / all;
		}

		public void UpdateProgress(People people, Slider _slider, KeyPoint[] points)
		{
			// Progress is the current index over the last index; for example, index 40 of 101
			// frames gives 0.4.
			float current = people.PlayCurrentIndex;
			float all = people.HitDatas.Count - 1;

			_slider.value = GetProgress(current, all);

			for (int i = 0; i < points.Length; i++)
			{
				var state = points[i].state;
				if (people.HitStates.ContainsKey(state))
				{
					// A point counts as reached when the slider is at or past its own fraction.
					// The 0.00001 margin keeps the point at the current frame blue despite float
					// rounding, for example slider 0.4 against 40/100.
					if (_slider.value > ((float)people.HitStates[state] / (float)(int)all) - 0.00001f)
					{
						points[i].image.color = blue;
						switch (ClientConfig.skinType)
						{
							case EnumSkinSetting.Normal:
								points[i].GetKeyPointText().color = lightGrey;
								break;
							case EnumSkinSetting.Sunshine:
								points[i].GetKeyPointText().color = lightGreyText;
								break;
						}
					}
					else
					{
						// Unreached points take a skin-specific grey, and their text takes a
						// colour from the skin table.
						switch (ClientConfig.skinType)
						{
							case EnumSkinSetting.Normal:
								points[i].image.color = grey;
								break;
							case EnumSkinSetting.Sunshine:
								points[i].image.color = grey133;
								break;
						}
						points[i].GetKeyPointText().color = Client.Skin.SkinManager.instance.GetColorFromExcel("PlayerUI.Text_points");
					}
				}
			}
			// Positions are updated before regrouping because the grouping reads each point's
			// index.
			UpdatePointPos(people);
			CalcOverlapFactor();
		}


		public bool UpdatePointPos(People people)
		{
			return UpdatePointPos(people.HitStates, people.HitDatas.Count, points);
		}
		/// <summary>
		/// Returns false only when max is 0 and the loop finished; any exception is swallowed and
		/// true is returned. Inactive points and states without a hit index are not moved.
		/// </summary>
		private bool UpdatePointPos(Dictionary<HitState, int> hitState, int max, KeyPoint[] _point)
		{
			try
			{
				for (int i = 0; i < _point.Length; i++)
				{
					var state = _point[i].state;
					if (hitState.ContainsKey(state) && _point[i].gameObject.activeInHierarchy)
					{
						// The index is clamped to max and then placed at value/(max-1) of the bar
						// width. For example, index 50 with 101 frames on a 500-wide bar sits at
						// 250; in Compare mode, the first compare bar's width is used when it is
						// present.
						int value = hitState[state];
						if (value > max)
						{
							value = max;
						}
						float barWidth = progressUI.rect.width;
						if (MonoSingleton<PeopleMag>.Instance.SystemState == SystemState.Compare)
						{
							RectTransform compareSlider = progressCompareUI [0];
							if (compareSlider != null)
							{
								barWidth = compareSlider.rect.width;
							}
						}
						float pos_x = (float)value / ((float)max - 1) * barWidth;
						//点位Index
						KeyPoint keyPoint = _point [i].GetComponent<KeyPoint> ();
						if (keyPoint == null) {
							_point [i].gameObject.AddComponent<KeyPoint> ();
							keyPoint = _point [i].GetComponent<KeyPoint> ();
						}
						keyPoint.index = value;
						// value uses max as its denominator, so 50 of 101 gives about 0.495.
						keyPoint.value = (float)value / (float)max;
						_point[i].transform.localPosition = new Vector3(pos_x, 0, 0);
					}
				}

				if (max == 0)
				{
					return false;
				}
			}
			catch
			{
			}
			return true;
		}
	}
}
