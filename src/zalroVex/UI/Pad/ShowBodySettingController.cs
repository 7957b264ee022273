/*
 * Builds a settings panel of toggles from the settings table and keeps each toggle's state in the
 * shared SettingControlProcess.valuesToggles array, indexed by the entry's SettingNumId. Start
 * creates one section per shown table row and one toggle per entry, and stores each toggle at its
 * id in toggleArray. It then copies toggleArray into listTogs, so a list position equals a setting
 * id. Clicks reach OnValueChange or OnClickBodyAllCheck through the PointerClick triggers
 * installed by Sets; these write valuesToggles and keep the "All" toggle in step. OnEnable
 * re-syncs the toggles from valuesToggles, RestUIOptions hides or greys specific ids by data type
 * and page, and Close refreshes the graphs before closing the window.
 */
using System;
using System.Collections.Generic;
using Client.Skin;
using Client.TableConversion;
using Client.Utils;
using UI.Pad.Swing;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace zalroVex.UI.Pad
{
	public class ShowBodySettingController : MonoBehaviour
	{
		/// <summary>
		/// Holds valuesToggles, the stored on/off state behind every toggle here; Init sets it from
		/// the singleton, creating one if none exists.
		/// </summary>
		public SettingControlProcess ProcessTog;

		/// <summary>
		/// Rows are read 1-based, as GetElement(i + 1) for loop index i.
		/// </summary>
		private MT_Table_Settings settingTable;

		public Transform content;

		public Transform content_graph;

		/// <summary>
		/// Instantiated once per shown row; it needs "title", "gridContent" and "All" children and
		/// a LayoutElement.
		/// </summary>
		public GameObject BodyPrefab;

		/// <summary>
		/// Instantiated once per table entry; it needs a Toggle and a Text child.
		/// </summary>
		public GameObject childPrefab;

		/// <summary>
		/// Assigned only when table row 0 is shown, so checkAllSelect null-checks it.
		/// </summary>
		public Toggle bodyAlltog;

		[SerializeField]
		private List<Toggle> listTogs = new List<Toggle>();

		/// <summary>
		/// Indexed by SettingNumId and sized to the total entry count, so every id must fall in
		/// 0..count-1 or the store in Start throws.
		/// </summary>
		[SerializeField]
		private Toggle[] toggleArray;

		/// <summary>
		/// Index 0 switches to the body content and index 1 to the graph content.
		/// </summary>
		[SerializeField]
		private List<Toggle> typeTgls = new List<Toggle>();

		/// <summary>
		/// Looked up by the graphTypeId of each toggle's SettingGraphsItem; index 4 is shown only
		/// for the swing data types.
		/// </summary>
		[SerializeField]
		private List<Toggle> tglGraphs = new List<Toggle>();

		/// <summary>
		/// Goes from 0 to 1 on the first All click and stays there.
		/// </summary>
		private int CountTimeBody;

		private void Init()
		{
			ProcessTog = MonoSingleton<SettingControlProcess>.Instance;
			if (ProcessTog == null)
			{
				GameObject gameObject = new GameObject("SettingControlProcess");
				gameObject.transform.SetParent(base.transform.parent);
				ProcessTog = gameObject.gameObject.AddComponent<SettingControlProcess>();
				// Re-reads the singleton, so ProcessTog is whatever instance the accessor returns
				// after the component is added.
				ProcessTog = MonoSingleton<SettingControlProcess>.Instance;
			}
			// Runs on every Start, so the stored settings are reset each time this controller
			// starts.
			ProcessTog.resetAllSetting();
		}

		/// <summary>
		/// Unity calls OnEnable before Start on first activation, so here listTogs may hold only
		/// its serialized entries.
		/// </summary>
		private void OnEnable()
		{
			for (int i = 0; i < listTogs.Count; i++)
			{
				// Setting isOn does not raise the PointerClick triggers, so this copy never writes
				// back into valuesToggles.
				listTogs[i].isOn = ProcessTog.valuesToggles[i];
			}
			// RestUIOptions may force some toggles off in the UI only; checkAllSelect then counts
			// from valuesToggles.
			RestUIOptions();
			checkAllSelect();
		}

		private void Start()
		{
			Init();
			int num = 0;
			settingTable = TableManager.Instance.TableSettings;
			int num2 = 0;
			// First pass only totals the entries so toggleArray can be sized; rows of 10, 5 and 5
			// entries give 20 slots.
			for (int i = 0; i < settingTable.Count(); i++)
			{
				MT_Data_Settings element = settingTable.GetElement(i + 1);
				num2 += element.Conent.Count;
			}
			toggleArray = new Toggle[num2];
			for (int j = 0; j < settingTable.Count(); j++)
			{
				MT_Data_Settings element2 = settingTable.GetElement(j + 1);
				Transform transform = null;
				// Rows with IsShow 0 get no section, but their entries still get toggles so every
				// id has a slot.
				if (element2.IsShow == 1)
				{
					GameObject gameObject = UnityEngine.Object.Instantiate(BodyPrefab);
					gameObject.SetActive(value: true);
					gameObject.transform.SetParent(content);
					gameObject.transform.localScale = Vector3.one;
					gameObject.transform.Find("title").GetComponent<Text>().text = element2.title;
					gameObject.gameObject.name = element2.title;
					transform = gameObject.transform.Find("gridContent");
					// Uses integer division: 12 entries give 12/5*36+120 = 192. Rows 0–4 overwrite
					// this value below; row 5 and later keep it.
					gameObject.gameObject.GetComponent<LayoutElement>().preferredHeight = element2.Conent.Count / 5 * 36 + 120;
					Toggle component = gameObject.transform.Find("All").GetComponent<Toggle>();
					// Only row 0's All toggle is wired, to OnClickBodyAllCheck; the All toggles of
					// the other rows are hidden.
					if (j == 0)
					{
						bodyAlltog = component;
						Sets(bodyAlltog.gameObject, OnClickBodyAllCheck);
					}
					else
					{
						component.gameObject.SetActive(value: false);
					}
					// Fixed layouts per row: rows 0–3 use 5 columns of 182x36 cells, row 4 uses 4
					// columns of 240, and row 5 uses 3 columns.
					if (j == 0)
					{
						gameObject.gameObject.GetComponent<LayoutElement>().preferredHeight = 280f;
						transform.gameObject.GetComponent<GridLayoutGroup>().padding = new RectOffset(95, 0, 62, 0);
						transform.gameObject.GetComponent<GridLayoutGroup>().constraintCount = 5;
						transform.gameObject.GetComponent<GridLayoutGroup>().cellSize = new Vector2(182f, 36f);
					}
					else if (j == 1)
					{
						gameObject.gameObject.GetComponent<LayoutElement>().preferredHeight = 132f;
						transform.gameObject.GetComponent<GridLayoutGroup>().padding = new RectOffset(95, 0, 26, 0);
						transform.gameObject.GetComponent<GridLayoutGroup>().constraintCount = 5;
						transform.gameObject.GetComponent<GridLayoutGroup>().cellSize = new Vector2(182f, 36f);
					}
					else if (j == 2)
					{
						gameObject.gameObject.GetComponent<LayoutElement>().preferredHeight = 132f;
						transform.gameObject.GetComponent<GridLayoutGroup>().padding = new RectOffset(95, 0, 26, 0);
						transform.gameObject.GetComponent<GridLayoutGroup>().constraintCount = 5;
						transform.gameObject.GetComponent<GridLayoutGroup>().cellSize = new Vector2(182f, 36f);
					}
					else if (j == 3)
					{
						gameObject.gameObject.GetComponent<LayoutElement>().preferredHeight = 132f;
						transform.gameObject.GetComponent<GridLayoutGroup>().padding = new RectOffset(95, 0, 26, 0);
						transform.gameObject.GetComponent<GridLayoutGroup>().constraintCount = 5;
						transform.gameObject.GetComponent<GridLayoutGroup>().cellSize = new Vector2(182f, 36f);
					}
					else if (j == 4)
					{
						gameObject.gameObject.GetComponent<LayoutElement>().preferredHeight = 180f;
						transform.gameObject.GetComponent<GridLayoutGroup>().padding = new RectOffset(95, 0, 26, 0);
						transform.gameObject.GetComponent<GridLayoutGroup>().constraintCount = 4;
						transform.gameObject.GetComponent<GridLayoutGroup>().cellSize = new Vector2(240f, 36f);
					}
					else if (j == 5)
					{
						transform.gameObject.GetComponent<GridLayoutGroup>().constraintCount = 3;
						transform.gameObject.GetComponent<GridLayoutGroup>().cellSize = new Vector2(240f, 36f);
					}
				}
				for (int k = 0; k < element2.Conent.Count; k++)
				{
					// The id becomes the object's name, which OnValueChange parses back to find
					// the setting.
					num = element2.SettingNumId[k];
					if (element2.IsShow == 0)
					{
						// Parented to this object rather than to a grid, so these toggles take id
						// slots without belonging to any section.
						GameObject gameObject2 = UnityEngine.Object.Instantiate(childPrefab);
						gameObject2.gameObject.name = num + string.Empty;
						toggleArray[num] = gameObject2.gameObject.GetComponent<Toggle>();
						gameObject2.transform.SetParent(base.gameObject.transform);
					}
					else
					{
						GameObject gameObject3 = UnityEngine.Object.Instantiate(childPrefab);
						gameObject3.SetActive(value: true);
						gameObject3.transform.SetParent(transform);
						gameObject3.transform.localScale = Vector3.one;
						// For any other language, the label keeps the prefab's text.
						if (global::Client.Language.LocalLanguage.instance.CurrentLanguage == EnumLanguage.English)
						{
							gameObject3.GetComponentInChildren<Text>().text = element2.Conent[k].Trim();
						}
						else if (global::Client.Language.LocalLanguage.instance.CurrentLanguage == EnumLanguage.Chinese)
						{
							gameObject3.GetComponentInChildren<Text>().text = element2.Conent_CH[k].Trim();
						}
						else if (global::Client.Language.LocalLanguage.instance.CurrentLanguage == EnumLanguage.Japanese)
						{
							gameObject3.GetComponentInChildren<Text>().text = element2.Conent_JP[k].Trim();
						}
						gameObject3.gameObject.name = num + string.Empty;
						gameObject3.gameObject.GetComponent<Toggle>().isOn = ProcessTog.valuesToggles[num];
						// Installs OnValueChange as the only PointerClick handler, replacing any
						// triggers the prefab carried.
						Sets(gameObject3, OnValueChange);
						toggleArray[num] = gameObject3.gameObject.GetComponent<Toggle>();
					}
				}
			}
			// List position equals setting id only while listTogs starts empty at this point.
			for (int l = 0; l < toggleArray.Length; l++)
			{
				listTogs.Add(toggleArray[l]);
			}
			typeTgls[0].onValueChanged.AddListener(OnValueChanged_Body);
			typeTgls[1].onValueChanged.AddListener(OnValueChanged_Graph);
			// Starts on the body content.
			OnValueChanged_Body(isOn: true);
			RestUIOptions();
			checkAllSelect();
		}

		private void OnValueChanged_Body(bool isOn)
		{
			// False is ignored, so only the tab being turned on switches the visible content.
			if (isOn)
			{
				content.gameObject.SetActive(isOn);
				content_graph.gameObject.SetActive(!isOn);
			}
		}

		private void OnValueChanged_Graph(bool isOn)
		{
			if (isOn)
			{
				content.gameObject.SetActive(!isOn);
				content_graph.gameObject.SetActive(isOn);
			}
		}

		public bool GetGraphsTglOnOff(int graphType)
		{
			// Returns the state of the first graph toggle whose graphTypeId matches, or false if
			// none matches.
			for (int i = 0; i < tglGraphs.Count; i++)
			{
				SettingGraphsItem component = tglGraphs[i].GetComponent<SettingGraphsItem>();
				if (component != null && component.graphTypeId == graphType)
				{
					return tglGraphs[i].isOn;
				}
			}
			return false;
		}

		public void AdustSizeAccordingToSize(Text text)
		{
			// Stretches the text over its parent with a bottom-left pivot. With these anchors,
			// sizeDelta (8, -1) makes it 8 units wider and 1 shorter than the parent; texts of 12
			// or more characters get no extra width.
			text.rectTransform.anchorMin = new Vector2(0f, 0f);
			text.rectTransform.anchorMax = new Vector2(1f, 1f);
			text.rectTransform.pivot = Vector2.zero;
			if (text.text.Length < 12)
			{
				text.rectTransform.sizeDelta = new Vector2(8f, -1f);
			}
			else
			{
				text.rectTransform.sizeDelta = new Vector2(0f, -1f);
			}
		}

		private void checkAllSelect()
		{
			int num = 0;
			int num2 = 0;
			// Counts ids 0–17, the same 18 toggles that OnClickBodyAllCheck sets. Screen and
			// pitcher types skip id 17, so they need 17 ids on instead of 18.
			for (int i = 0; i < 18; i++)
			{
				if ((MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitcher || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitching_Softball) && i == 17)
				{
					continue;
				}
				// An index failure simply leaves that id uncounted.
				try
				{
					if (ProcessTog.valuesToggles[i])
					{
						num2++;
					}
					else
					{
						num++;
					}
				}
				catch (Exception)
				{
				}
			}
			// Example: for a swing type with ids 0–16 on and 17 off, num2 is 17, so All turns off.
			// Data types not listed in either branch leave All unchanged.
			if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball)
			{
				if (num2 == 18)
				{
					if (bodyAlltog != null)
					{
						bodyAlltog.isOn = true;
					}
				}
				else if (bodyAlltog != null)
				{
					bodyAlltog.isOn = false;
				}
			}
			else if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitcher || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitching_Softball)
			{
				if (num2 == 17)
				{
					if (bodyAlltog != null)
					{
						bodyAlltog.isOn = true;
					}
				}
				else
				{
					try
					{
						if (bodyAlltog != null)
						{
							bodyAlltog.isOn = false;
						}
					}
					catch (Exception)
					{
					}
				}
			}
		}

		private void RestUIOptions()
		{
			// The filter runs first; the type branches below then override visibility for ids 17,
			// 24 and 38 and graph toggle 4.
			new ShowBodySettingFilter().Filt(listTogs);
			if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball)
			{
				if (tglGraphs != null && tglGraphs.Count > 0)
				{
					tglGraphs[4].gameObject.SetActive(value: true);
				}
				if (listTogs == null || listTogs.Count == 0)
				{
					return;
				}
				if (listTogs[17] != null)
				{
					listTogs[17].gameObject.SetActive(value: true);
				}
				if (listTogs[24] != null)
				{
					listTogs[24].gameObject.SetActive(value: true);
				}
				if (listTogs[38] != null)
				{
					listTogs[38].interactable = true;
					UISkinColor component = listTogs[38].transform.Find("Label").GetComponent<UISkinColor>();
					component.enabled = true;
					component.SetColor();
				}
			}
			else if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Blank || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitcher || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitching_Softball || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train_Softball)
			{
				if (tglGraphs != null && tglGraphs.Count > 0)
				{
					tglGraphs[4].gameObject.SetActive(value: false);
				}
				if (listTogs == null || listTogs.Count == 0)
				{
					return;
				}
				if (listTogs[17] != null)
				{
					listTogs[17].gameObject.SetActive(value: false);
				}
				if (listTogs[24] != null)
				{
					listTogs[24].gameObject.SetActive(value: false);
				}
				// Only the UI toggle is forced off here; ResetFun is what clears the stored values
				// for these ids.
				if (listTogs[38] != null)
				{
					listTogs[38].isOn = false;
					listTogs[38].interactable = false;
					listTogs[38].transform.Find("Label").GetComponent<UISkinColor>().enabled = false;
					listTogs[38].transform.Find("Label").GetComponent<Text>().color = Color.gray;
				}
			}
			// Id 54 is disabled and greyed on the swing page or for screen types; otherwise it is
			// enabled and its skin colour restored. This read needs listTogs to hold at least 55
			// entries.
			int index = 54;
			Toggle toggle = listTogs[index];
			if (toggle != null)
			{
				if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball)
				{
					toggle.isOn = false;
					toggle.interactable = false;
					toggle.transform.Find("Label").GetComponent<UISkinColor>().enabled = false;
					toggle.transform.Find("Label").GetComponent<Text>().color = Color.gray;
				}
				else
				{
					toggle.interactable = true;
					UISkinColor component2 = toggle.transform.Find("Label").GetComponent<UISkinColor>();
					component2.enabled = true;
					component2.SetColor();
				}
			}
		}

		private void ResetFun()
		{
			// Clears the stored values of ids 17, 24 and 38 for screen and blank types, matching
			// the toggles RestUIOptions hides or disables.
			if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Blank)
			{
				ProcessTog.valuesToggles[17] = false;
				ProcessTog.valuesToggles[24] = false;
				ProcessTog.valuesToggles[38] = false;
			}
		}

		public void Sets(GameObject go, Action<BaseEventData> ac)
		{
			EventTrigger eventTrigger = go.gameObject.GetComponent<EventTrigger>();
			if (eventTrigger == null)
			{
				eventTrigger = go.gameObject.AddComponent<EventTrigger>();
			}
			// Replacing the whole trigger list means repeated calls never stack handlers on the
			// same object.
			eventTrigger.triggers = new List<EventTrigger.Entry>();
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerClick;
			entry.callback = new EventTrigger.TriggerEvent();
			UnityEngine.Events.UnityAction<BaseEventData> call = new UnityEngine.Events.UnityAction<BaseEventData>(ac.Invoke);
			entry.callback.AddListener(call);
			eventTrigger.triggers.Add(entry);
		}

		public void OnValueChange(BaseEventData arg0)
		{
			int num = -1;
			bool flag = false;
			try
			{
				// The id comes from the name of the EventSystem's selected object, set to the
				// SettingNumId in Start. If parsing fails, num stays -1 and nothing is stored.
				num = int.Parse(arg0.selectedObject.name);
				flag = arg0.selectedObject.GetComponent<Toggle>().isOn;
				// Ids 31 and 35, and ids 37 and 51, exclude each other. Turning one on clears the
				// other in both the UI and valuesToggles.
				if (num == 31 && flag && listTogs[35].isOn)
				{
					listTogs[35].isOn = false;
					ProcessTog.valuesToggles[35] = false;
				}
				if (num == 35 && flag && listTogs[31].isOn)
				{
					listTogs[31].isOn = false;
					ProcessTog.valuesToggles[31] = false;
				}
				if (num == 37 && flag && listTogs[51].isOn)
				{
					listTogs[51].isOn = false;
					ProcessTog.valuesToggles[51] = false;
				}
				if (num == 51 && flag && listTogs[37].isOn)
				{
					listTogs[37].isOn = false;
					ProcessTog.valuesToggles[37] = false;
				}
			}
			catch (Exception)
			{
			}
			if (num != -1)
			{
				// flag is read before the exclusion checks, so the clicked toggle's state is
				// stored even if a later step throws.
				ProcessTog.valuesToggles[num] = flag;
				checkAllSelect();
			}
		}

		public void OnClickBodyAllCheck(BaseEventData arg0)
		{
			if (CountTimeBody == 0)
			{
				CountTimeBody++;
			}
			bool isOn = arg0.selectedObject.GetComponent<Toggle>().isOn;
			// Copies the All toggle's state into ids 0–17, both UI and stored values;
			// checkAllSelect is not needed since All already matches.
			for (int i = 0; i < 18; i++)
			{
				listTogs[i].isOn = isOn;
				ProcessTog.valuesToggles[i] = isOn;
			}
		}

		public void Close()
		{
			// The process is refreshed before the graphs reload, so the reload sees the new
			// settings.
			ProcessTog.RefreshShowAfterCloseSettingsWnd();
			MainUI windowObject = Singleton<ApplicationUI>.Instance.getWindowObject<MainUI>(WINDOWOBJECT_TYPE.IP_MAINUI);
			if (windowObject != null)
			{
				// The swing and review pages reload the simple graphs, and compare reloads the
				// vertical graphs. Swing also re-selects the sensor toggle when the top menu is
				// Swing or Sensors.
				if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing)
				{
					windowObject.rightUI.graphUI.simpleGraphController.ReLoadAllGraphs();
					if (MonoSingleton<SenserContext>.Instance.CurrenTopSwitchMenuType == TopSwitchMenuEnum.Swing || MonoSingleton<SenserContext>.Instance.CurrenTopSwitchMenuType == TopSwitchMenuEnum.Sensors)
					{
						windowObject.rightUI.OnClickSensorToggle(isOn: true);
					}
				}
				else if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Review)
				{
					windowObject.rightUI.graphUI.simpleGraphController.ReLoadAllGraphs();
				}
				else if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Compare)
				{
					windowObject.rightUI.graphUI.compareGraphController.ReLoadVerticelGraphs();
				}
			}
			Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.IP_SETTINGSWINDOW, SHOW_EFFECT.ZOOM, false);
		}
	}
}
