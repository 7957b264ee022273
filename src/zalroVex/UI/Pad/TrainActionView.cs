/*
 * Drives a Unity panel where the user sets up a training rule: a class (Rotation, Tilt, Angle or
 * Com), one of 19 body objects, a condition (Greater, Less or Section) with typed values,
 * direction sign toggles and a voice toggle. The current class, object and condition, and the
 * typed value strings, are kept in static fields, so every instance and any other code read the
 * same selection. Start runs Init to reset everything and subscribes to three Messenger events; a
 * page or data change resets again, and a train-state change locks and greys the controls during
 * Play. Selecting an object updates the highlight and sign toggles and broadcasts
 * M_UI_EVT_CURRENT_TRAINOBJECT_CHANGED.
 */
using UnityEngine;
using Client.Utils;
using Client.Skin;
using UnityEngine.UI;
using PdfSharp.Pdf;

namespace zalroVex.UI.Pad
{
	/// <summary>
	/// MonoBehaviour whose public fields are wired in the inspector; the 4 class slots and 19
	/// object slots are index-paired across their parallel arrays, and the graying and interactable
	/// loops index them without null checks, so every slot must be filled.
	/// </summary>
	public class TrainActionView : MonoBehaviour 
	{
		/// <summary>
		/// Panel holding the single greater/less input; SetConditionObjVis shows it for Greater and
		/// Less and hides it for Section.
		/// </summary>
		public GameObject greaterLessObj;
		/// <summary>
		/// Panel holding the min and max inputs; shown only while the condition is Section.
		/// </summary>
		public GameObject sectionObj;
		
		/// <summary>
		/// Shared across all instances; set from the dropdown index by OnClickConditionDropList and
		/// reset to Greater by Init.
		/// </summary>
		public static TrainConditionState CurrentConditionState;
			
		//---------------------class------------------------
		public Toggle[] toggleClassesArray = new Toggle[4];
		/// <summary>
		/// The graying loops cast index i to TrainClassState, so element i is paired with the enum
		/// member whose value is i; SetClassButtonVis uses 0 Rotation, 1 Tilt, 2 Angle, 3 Com.
		/// </summary>
		public Image[] toggleClassesBgGrayArray = new Image[4];
		public Image[] toggleClassesBgArray = new Image[4];
		public Text[] toggleClassesLabelArray = new Text[4];
		
		/// <summary>
		/// Per-class containers; SetClassButtonVis keeps exactly one of trainRotation, trainTilt
		/// and trainAngle active for the three non-Com classes and leaves them untouched for Com.
		/// </summary>
		public Transform trainRotation;
		public Transform trainTilt;
		public Transform trainAngle;
		public Transform trainObject;
		public Transform trainCondition;
		public Transform trainVoice;
		
		/// <summary>
		/// Shared selected class; Init resets it to Rotation and the OnClick class handlers change
		/// it.
		/// </summary>
		public static TrainClassState CurrentTrainClassState;
		//---------------------class------------------------
		
		
		public const string M_UI_EVT_CURRENT_TRAINOBJECT_CHANGED = "m_ui_evt_current_trainobject_changed";
		//---------------------object------------------------
		public Toggle[] toggleObjectsArray = new Toggle[19];
		/// <summary>
		/// Object slot i is highlighted by SetObjectButtonVis in the order Knees 0, Thighs 1
		/// through TrailKnee 18, and the graying loops cast i to TrainObjectState, so array order
		/// must follow that pairing.
		/// </summary>
		public Image[] toggleObjectsBgGrayArray = new Image[19];
		public Image[] toggleObjectsBgArray = new Image[19];
		public Text[] toggleObjectsLabelArray = new Text[19];
		
		/// <summary>
		/// Shared selected object; Init resets it to Knees and each OnClick object handler changes
		/// it before broadcasting.
		/// </summary>
		public static TrainObjectState CurrentTrainObjectState;
		//---------------------object------------------------
		
		private Color lightDisableTextColor = new Color(0.6f, 0.6f, 0.6f);
		/// <summary>
		/// The light* colours are used when the skin is anything other than EnumSkinSetting.Normal;
		/// the dark* colours are used for Normal.
		/// </summary>
		private Color lightDisableBgGrayColor = new Color(0.8941f, 0.8941f, 0.8941f);
		private Color lightDisableOutlineColor = new Color(0.6863f, 0.6863f, 0.6863f);
		private Color darkDisableTextColor = new Color(0.3686f, 0.3725f, 0.4431f);
		private Color darkDisableBgGrayColor = new Color(0.1843f, 0.1922f, 0.2392f);
		private Color darkDisableOutlineColor = new Color(0.1608f, 0.3294f, 0.3529f);
		private Color lightDisableArrowBg = new Color(0.8509f, 0.8509f, 0.8509f);
		private Color darkDisableArrowBg = new Color(0.1137f, 0.1216f, 0.1725f);
		/// <summary>
		/// Sign colours are RGB in 0..1, e.g. rotationOpenSignColor = (238/255, 201/255, 0) ≈
		/// (0.93, 0.79, 0.00), a yellow; the close, forward and away signs use (0, 204/255, 0) ≈
		/// (0, 0.80, 0), a green.
		/// </summary>
		private Color rotationOpenSignColor = new Color(238f/255f, 201f/255, 0f);
		private Color rotationCloseSignColor = new Color(0f, 204f/255, 0f);
		private Color tiltForwardSignColor = new Color(0f, 204f/255, 0f);
		private Color tiltBackSignColor = new Color(238f/255f, 201f/255, 0f);
		private Color tiltAwaySignColor = new Color(0f, 204f/255, 0f);
		private Color tiltTowardSignColor = new Color(238f/255f, 201f/255, 0f);
		
		/// <summary>
		/// Baseline local positions captured once in Awake; AdjustConditionAndVoicePos always
		/// offsets from these, never from the current position, so repeated calls do not drift.
		/// </summary>
		private Vector3 trainConditionPos;
		private Vector3 trainVoicePos;
		/// <summary>
		/// Downward shift in local units applied to the condition and voice panels while the class
		/// is Tilt.
		/// </summary>
		private const int delatHeight = 55;
		
		/// <summary>
		/// Dropdown index 0, 1, 2 maps to Greater, Less, Section in OnClickConditionDropList.
		/// </summary>
		public Dropdown dropDownCondition;
		public Text dropDownText;
		public Image dropDownArrowBg;
		public Image dropDownArrow;
		
		/// <summary>
		/// Single value field shown for Greater and Less; its sign toggle cycles per object group.
		/// </summary>
		public InputField greaterLessData;
		/// <summary>
		/// Static value strings are emptied by ClearInputData whenever inputs are reset; this class
		/// never fills them itself.
		/// </summary>
		public static string strGreaterData = string.Empty;
		public static string strLessData = string.Empty;
		public Text greaterLessText;
		public Toggle greaterLessSignToggle;
		public Image greaterLessSignBg;
		public Text greaterLessSignText;
		
		/// <summary>
		/// Min and max fields used for the Section condition, each with its own sign toggle and
		/// label.
		/// </summary>
		public InputField minInputField;
		public static string strMinData = string.Empty;
		public static string strMaxData = string.Empty;
		public Text minText;
		public Toggle minSignToggle;
		public Image minSignBg;
		public Text minSignText;
		public InputField maxInputField;
		public Text maxText;
		public Toggle maxSignToggle;
		public Image maxSignBg;
		public Text maxSignText;
		
		/// <summary>
		/// Voice toggle; only its background is recoloured when graying.
		/// </summary>
		public Toggle voiceToggle;
		public Image voiceBg;
		
		/// <summary>
		/// Static flag that OnTrainStateChange clears on every train-state change.
		/// </summary>
		public static bool isOutRange = false;
		
		/// <summary>
		/// Awake runs before Start, so the baseline positions are stored before Init can move the
		/// panels for the Tilt class.
		/// </summary>
		void Awake()
		{
			// Positions are recorded only when both transforms carry a RectTransform; otherwise
			// the baselines stay at Vector3.zero.
			if(trainCondition.GetComponent<RectTransform>() != null &&
                trainVoice.GetComponent<RectTransform>() != null)
			{
				trainConditionPos = trainCondition.GetComponent<RectTransform>().localPosition;
				trainVoicePos = trainVoice.GetComponent<RectTransform>().localPosition;
			}		
		}
		
		/// <summary>
		/// Init must run before the listeners are added, so the panel is in its default state
		/// before any event can arrive.
		/// </summary>
		void Start () 
		{
			Init();
			
			// These three names must match the RemoveListener calls in OnDestroy exactly for the
			// subscriptions to be removed.
			Messenger.AddListener("m_evt_people_current_playertrainstate_change", OnTrainStateChange);
			Messenger.AddListener("m_ui_evt_mainui_current_opendatatype_changed", OnOpenDataChange);
			Messenger.AddListener("m_ui_evt_mainui_current_page_changed", OnPageChange);
		}
		
		
		/// <summary>
		/// Mirrors the subscriptions made in Start for this component.
		/// </summary>
		void OnDestroy()
		{
			Messenger.RemoveListener("m_evt_people_current_playertrainstate_change", OnTrainStateChange);
			Messenger.RemoveListener("m_ui_evt_mainui_current_opendatatype_changed", OnOpenDataChange);
			Messenger.RemoveListener("m_ui_evt_mainui_current_page_changed", OnPageChange);
		}
		
		/// <summary>
		/// A change of opened data type discards all selections and typed values by running the
		/// full Init reset.
		/// </summary>
		public void OnOpenDataChange()
		{
			Init();
		}
		/// <summary>
		/// A page change also runs the full Init reset, so returning to this panel starts from
		/// Rotation, Knees and Greater.
		/// </summary>
		public void OnPageChange()
		{
			Init();
		}
		
		/// <summary>
		/// While the player train state is Play the whole panel is locked and greyed; any other
		/// state unlocks it and restores skin colours.
		/// </summary>
		public void OnTrainStateChange()
		{
			if(MainUIContext.Instance.PlayerTrainState == PlayerTrainState.Play)
			{
				SetUIInteractable(false);
				SetUISkinGrayed(true);
			}
			else
			{
				SetUIInteractable(true);
				SetUISkinGrayed(false);
			}
			// The flag is cleared on every train-state change, whichever branch ran.
			isOutRange = false;
		}
		
		/// <summary>
		/// Applies the same interactable flag to all 4 class toggles, all 19 object toggles, the
		/// dropdown, the three inputs, the voice toggle and the three sign toggles; none are
		/// null-checked.
		/// </summary>
		private void SetUIInteractable(bool state)
		{
			for(int i = 0; i < toggleClassesArray.Length; i++)
			{
				toggleClassesArray[i].interactable = state;
			}
			
			for(int i = 0; i < toggleObjectsArray.Length; i++)
			{
				toggleObjectsArray[i].interactable = state;
			}
			
			dropDownCondition.interactable = state;
			greaterLessData.interactable = state;
			minInputField.interactable = state;
			maxInputField.interactable = state;
			voiceToggle.interactable = state;
			
			greaterLessSignToggle.interactable = state;
			minSignToggle.interactable = state;
			maxSignToggle.interactable = state;
		}
		
		/// <summary>
		/// Greys the class buttons: the selected class keeps its colours so it still reads as
		/// chosen, while every other button gets the disable background and text colours.
		/// </summary>
		private void SetClassSkinGrayed(bool isGray)
		{
			if(isGray)
			{
				// Normal skin takes the dark disable palette; any other skin takes the light
				// palette below.
				if(SkinManager.instance.CurrentSkin == EnumSkinSetting.Normal)
				{
					for(int i = 0; i < toggleClassesBgGrayArray.Length; i++)
					{
							// Skips the selected class so its highlight colours survive the lock;
							// the outline below is still recoloured for every button, selected
							// included.
							if((TrainClassState)i != CurrentTrainClassState)
							{
								toggleClassesBgGrayArray[i].color = darkDisableBgGrayColor;
								toggleClassesLabelArray[i].color = darkDisableTextColor;
							}
							if(toggleClassesBgGrayArray[i].GetComponent<Outline>() != null)
						    {
								toggleClassesBgGrayArray[i].GetComponent<Outline>().effectColor = darkDisableBgGrayColor;
						    }	
					}
				}
				else 
				{
					for(int i = 0; i < toggleClassesBgGrayArray.Length; i++)
					{
							if((TrainClassState)i != CurrentTrainClassState)
							{
							    toggleClassesBgGrayArray[i].color = lightDisableBgGrayColor;
							    toggleClassesLabelArray[i].color = lightDisableTextColor;
							}
							
							if(toggleClassesBgGrayArray[i].GetComponent<Outline>() != null)
							{
								toggleClassesBgGrayArray[i].GetComponent<Outline>().effectColor = lightDisableOutlineColor;								
							}
					}
				}
			}
			else 
			{
				// Restoring relies on TrainUISkinColor and TrainUIOutlineColor components calling
				// SetColor; an element without them keeps the grey it was given.
				for(int i = 0; i < toggleClassesBgGrayArray.Length; i++)
				{
					if(toggleClassesBgGrayArray[i].GetComponent<TrainUISkinColor>() != null)
				    {
				        toggleClassesBgGrayArray[i].GetComponent<TrainUISkinColor>().SetColor();
				    }
				    if(toggleClassesLabelArray[i].GetComponent<TrainUISkinColor>() != null)
				    {
				    	toggleClassesLabelArray[i].GetComponent<TrainUISkinColor>().SetColor();
				    }
				    if(toggleClassesBgGrayArray[i].GetComponent<TrainUIOutlineColor>() != null)
					{
					    toggleClassesBgGrayArray[i].GetComponent<TrainUIOutlineColor>().SetColor();
					}
				}
			}
		}
		
		/// <summary>
		/// Same scheme as SetClassSkinGrayed over the 19 object buttons, keeping the selected
		/// object's colours while graying.
		/// </summary>
		private void SetObjectSkinGrayed(bool isGray)
		{
			if(isGray)
			{
				if(SkinManager.instance.CurrentSkin == EnumSkinSetting.Normal)
				{
					for(int i = 0; i < toggleObjectsBgGrayArray.Length; i++)
					{
							// The cast pairs slot i with the TrainObjectState whose value is i; a
							// mismatch would grey the selected object and leave another untouched.
							if((TrainObjectState)i != CurrentTrainObjectState)
							{
								toggleObjectsBgGrayArray[i].color = darkDisableBgGrayColor;
								toggleObjectsLabelArray[i].color = darkDisableTextColor;
							}
							if(toggleObjectsBgGrayArray[i].GetComponent<Outline>() != null)
						    {
								toggleObjectsBgGrayArray[i].GetComponent<Outline>().effectColor = darkDisableBgGrayColor;
						    }	
					}
				}
				else 
				{
					for(int i = 0; i < toggleObjectsBgGrayArray.Length; i++)
					{
							if((TrainObjectState)i != CurrentTrainObjectState)
							{
							    toggleObjectsBgGrayArray[i].color = lightDisableBgGrayColor;
							    toggleObjectsLabelArray[i].color = lightDisableTextColor;
							}
							if(toggleObjectsBgGrayArray[i].GetComponent<Outline>() != null)
							{
								toggleObjectsBgGrayArray[i].GetComponent<Outline>().effectColor = lightDisableOutlineColor;
							}
					}
				}
			}
			else 
			{
				// Restores by calling SetColor on any TrainUIOutlineColor and TrainUISkinColor
				// attached to each background and label.
				for(int i = 0; i < toggleObjectsBgGrayArray.Length; i++)
				{
				    if(toggleObjectsBgGrayArray[i].GetComponent<TrainUIOutlineColor>() != null)
				    {
					    toggleObjectsBgGrayArray[i].GetComponent<TrainUIOutlineColor>().SetColor();
				    }
				    if(toggleObjectsBgGrayArray[i].GetComponent<TrainUISkinColor>() != null)
					{
					    toggleObjectsBgGrayArray[i].GetComponent<TrainUISkinColor>().SetColor();
					}
				    if(toggleObjectsLabelArray[i].GetComponent<TrainUISkinColor>() != null)
				    {
				    	toggleObjectsLabelArray[i].GetComponent<TrainUISkinColor>().SetColor();
				    }
				}
			}
		}
		
		
		/// <summary>
		/// Greys the dropdown and the three value inputs; every reference is null-checked, so
		/// missing pieces are skipped.
		/// </summary>
		private void SetConditionSkinGrayed(bool isGray)
		{
			if(isGray)
			{
				// With the Normal skin only text, arrow and sign backgrounds change; the field
				// backgrounds and outlines are left as they are.
				if(SkinManager.instance.CurrentSkin == EnumSkinSetting.Normal)
				{
					//dropDown
					if(dropDownText != null)
					{
						dropDownText.color = darkDisableTextColor;
					}
					if(dropDownArrow != null)
					{
						dropDownArrow.color = darkDisableTextColor;
					}
				    if(dropDownArrowBg != null)
				    {
					    dropDownArrowBg.color = darkDisableArrowBg;
				    }
					//greaterLess
					if(greaterLessText != null)
					{
						greaterLessText.color = darkDisableTextColor;
					}
					if(greaterLessSignBg != null)
					{
						greaterLessSignBg.color = darkDisableArrowBg;
					}
					
					//min
					if(minText != null)
					{
						minText.color = darkDisableTextColor;
					}
					if(minSignBg != null)
					{
						minSignBg.color = darkDisableArrowBg;
					}
					
					//max
					if(maxText != null)
					{
						maxText.color = darkDisableTextColor;
					}
					if(maxSignBg != null)
					{
						maxSignBg.color = darkDisableArrowBg;
					}
				}
				else 
				{
					//dropDown
					if(dropDownCondition != null)
					{
						// The light skin additionally recolours the dropdown's own Image and
						// Outline, and the same is done for each input field below.
						if(dropDownCondition.GetComponent<Image>() != null)
						{
						    dropDownCondition.GetComponent<Image>().color = lightDisableBgGrayColor;
						}
						if(dropDownCondition.GetComponent<Outline>() != null)
						{
						    dropDownCondition.GetComponent<Outline>().effectColor = lightDisableOutlineColor;
						}
					}
					if(dropDownText != null)
					{
						dropDownText.color = lightDisableTextColor;
					}
					if(dropDownArrow != null)
					{
						dropDownArrow.color = lightDisableTextColor;
					}
				    if(dropDownArrowBg != null)
				    {
					    dropDownArrowBg.color = lightDisableArrowBg;
				    }
					
					//greaterLess
					if(greaterLessData != null)
					{
						if(greaterLessData.GetComponent<Image>() != null)
					    {
						    greaterLessData.GetComponent<Image>().color = lightDisableBgGrayColor;
					    }
					    if(greaterLessData.GetComponent<Outline>() != null)
					    {
						    greaterLessData.GetComponent<Outline>().effectColor = lightDisableOutlineColor;
					    }
					}
					if(greaterLessText != null)
					{
						greaterLessText.color = lightDisableTextColor;
					}
					if(greaterLessSignBg != null)
					{
						greaterLessSignBg.color = lightDisableArrowBg;
					}
					
					//min
					if(minInputField != null)
					{
						if(minInputField.GetComponent<Image>() != null)
					    {
						    minInputField.GetComponent<Image>().color = lightDisableBgGrayColor;
					    }
					    if(minInputField.GetComponent<Outline>() != null)
					    {
						    minInputField.GetComponent<Outline>().effectColor = lightDisableOutlineColor;
					    }
					}
					if(minText != null)
					{
						minText.color = lightDisableTextColor;
					}
					if(minSignBg != null)
					{
						minSignBg.color = lightDisableArrowBg;
					}
					
					//max
					if(maxInputField != null)
					{
						if(maxInputField.GetComponent<Image>() != null)
					    {
						    maxInputField.GetComponent<Image>().color = lightDisableBgGrayColor;
					    }
					    if(maxInputField.GetComponent<Outline>() != null)
					    {
						    maxInputField.GetComponent<Outline>().effectColor = lightDisableOutlineColor;
					    }
					}
					if(maxText != null)
					{
						maxText.color = lightDisableTextColor;
					}
					if(maxSignBg != null)
					{
						maxSignBg.color = lightDisableArrowBg;
					}
				}
			}
			else 
			{
				//dropDown
				if(dropDownCondition != null)
				{
					// Restoring calls SetColor on whichever TrainUISkinColor or
					// TrainUIOutlineColor components each element carries.
					if(dropDownCondition.GetComponent<TrainUISkinColor>() != null)
				    {
				        dropDownCondition.GetComponent<TrainUISkinColor>().SetColor();
				    }
				    if(dropDownCondition.GetComponent<TrainUIOutlineColor>() != null)
				    {
				        dropDownCondition.GetComponent<TrainUIOutlineColor>().SetColor();
				    }
				}
				if(dropDownText != null && dropDownText.GetComponent<TrainUISkinColor>() != null)
				{
					dropDownText.GetComponent<TrainUISkinColor>().SetColor();
				}
				if(dropDownArrow != null && dropDownArrow.GetComponent<TrainUISkinColor>() != null)
				{
					dropDownArrow.GetComponent<TrainUISkinColor>().SetColor();
				}
			    if(dropDownArrowBg != null && dropDownArrowBg.GetComponent<TrainUISkinColor>() != null)
			    {
				    dropDownArrowBg.GetComponent<TrainUISkinColor>().SetColor();
			    }
				
				//greaterLess
				if(greaterLessData != null)
				{
					if(greaterLessData.GetComponent<TrainUISkinColor>() != null)
				    {
				        greaterLessData.GetComponent<TrainUISkinColor>().SetColor();
				    }
				    if(greaterLessData.GetComponent<TrainUIOutlineColor>() != null)
				    {
				        greaterLessData.GetComponent<TrainUIOutlineColor>().SetColor();
				    }
				}
				if(greaterLessText != null && greaterLessText.GetComponent<TrainUISkinColor>() != null)
				{
				    greaterLessText.GetComponent<TrainUISkinColor>().SetColor();
				}
				if(greaterLessSignBg != null && greaterLessSignBg.GetComponent<TrainUISkinColor>() != null)
				{
					greaterLessSignBg.GetComponent<TrainUISkinColor>().SetColor();
				}
				
				//min
				if(minInputField != null)
				{
					if(minInputField.GetComponent<TrainUISkinColor>() != null)
				    {
				        minInputField.GetComponent<TrainUISkinColor>().SetColor();
				    }
				    if(minInputField.GetComponent<TrainUIOutlineColor>() != null)
				    {
				        minInputField.GetComponent<TrainUIOutlineColor>().SetColor();
				    }
				}
				if(minText != null && minText.GetComponent<TrainUISkinColor>() != null)
				{
				    minText.GetComponent<TrainUISkinColor>().SetColor();
				}
				if(minSignBg != null && minSignBg.GetComponent<TrainUISkinColor>() != null)
				{
					minSignBg.GetComponent<TrainUISkinColor>().SetColor();
				}
				
				//max
				if(maxInputField != null)
				{
					if(maxInputField.GetComponent<TrainUISkinColor>() != null)
				    {
				        maxInputField.GetComponent<TrainUISkinColor>().SetColor();
				    }
				    if(maxInputField.GetComponent<TrainUIOutlineColor>() != null)
				    {
				        maxInputField.GetComponent<TrainUIOutlineColor>().SetColor();
				    }
				}
				if(maxText != null && maxText.GetComponent<TrainUISkinColor>() != null)
				{
				    maxText.GetComponent<TrainUISkinColor>().SetColor();
				}
				if(maxSignBg != null && maxSignBg.GetComponent<TrainUISkinColor>() != null)
				{
					maxSignBg.GetComponent<TrainUISkinColor>().SetColor();
				}
			}
		}
		
		/// <summary>
		/// Only the voice background and its outline are greyed; the toggle's interactable state is
		/// handled by SetUIInteractable.
		/// </summary>
		private void SetVoiceSkinGrayed(bool isGray)
		{
		    if(isGray)
			{
				// Normal skin picks the dark background and outline; other skins pick the light
				// ones.
				if(SkinManager.instance.CurrentSkin == EnumSkinSetting.Normal)
				{
					//voice
					if(voiceBg != null)
					{
					    voiceBg.color = darkDisableBgGrayColor;
						if(voiceBg.GetComponent<Outline>() != null)
						{
						    voiceBg.GetComponent<Outline>().effectColor = darkDisableOutlineColor;
						}
					}
				}
				else
				{
					//voice
					if(voiceBg != null)
					{
					    voiceBg.color = lightDisableBgGrayColor;
						if(voiceBg.GetComponent<Outline>() != null)
						{
						    voiceBg.GetComponent<Outline>().effectColor = lightDisableOutlineColor;
						}
					}
				}
			}
			else
			{
				// Restores via SetColor on the background's TrainUISkinColor and
				// TrainUIOutlineColor, when attached.
				if(voiceBg != null)
			    {
			        if(voiceBg.GetComponent<TrainUISkinColor>() != null)
				    {
					    voiceBg.GetComponent<TrainUISkinColor>().SetColor();
				    }
				    if(voiceBg.GetComponent<TrainUIOutlineColor>() != null)
				    {
					    voiceBg.GetComponent<TrainUIOutlineColor>().SetColor();
				    }
			    }
			}
		}
		
		/// <summary>
		/// Applies one grey or restore pass to class buttons, object buttons, condition controls
		/// and voice in turn; each part is independent, so the order does not change the result.
		/// </summary>
		private void SetUISkinGrayed(bool isGray)
		{
			SetClassSkinGrayed(isGray);
			SetObjectSkinGrayed(isGray);
			SetConditionSkinGrayed(isGray);
			SetVoiceSkinGrayed(isGray);
		}
		
		/// <summary>
		/// Handler for the condition dropdown: maps the index to the static condition, swaps
		/// panels, wipes typed values and re-derives the sign toggles.
		/// </summary>
		public void OnClickConditionDropList()
		{
			if(dropDownCondition != null)
			{
				// Only indexes 0, 1 and 2 are mapped; any other value leaves CurrentConditionState
				// as it was.
				switch(dropDownCondition.value)
				{
					case 0:
					    CurrentConditionState = TrainConditionState.Greater;
					    break;
					case 1:
					    CurrentConditionState = TrainConditionState.Less;
				    	break;
					case 2:
					    CurrentConditionState = TrainConditionState.Section;
				    	break;				
				}
				
				// Panels must be swapped before the signs are set, because the sign helpers test
				// activeInHierarchy, which reads false for toggles under a hidden panel.
				SetConditionObjVis();
				// Switching condition discards every typed value, both in the fields and in the
				// static strings.
				ClearInputData();
                // Greater and Less use the single greater/less sign, Section uses the min and max
                // signs, so the toggles are recomputed for the new condition.
                SetInputDataSign();
			}
		}
		
		/// <summary>
		/// Full reset to Greater, Rotation and Knees with empty inputs and "O" signs; called from
		/// Start and from the page and data-type events.
		/// </summary>
		private void Init()
		{
			if(dropDownCondition != null)
			{
			    // Sets the dropdown to its first entry so it matches the Greater state set below.
			    dropDownCondition.value = 0;
			}
			// The statics are reset here, so any other instance or reader sees the defaults as
			// soon as Init runs.
			CurrentConditionState = TrainConditionState.Greater;
			    CurrentTrainClassState = TrainClassState.Rotation;
			    CurrentTrainObjectState = TrainObjectState.Knees;
			// Visibility is refreshed for class, condition panel and object before positions,
			// inputs and signs are reset.
			SetClassButtonVis();
			SetConditionObjVis();
			SetObjectButtonVis();
			AdjustConditionAndVoicePos();
			// Empties fields and static strings so no value from a previous page survives.
			ClearInputData();
	        // Knees is a rotation object, so the "O"/yellow default matches the O/C pair used by
	        // SetRotationInputDataSign.
	        InitInputDataSign();
		}
		
		/// <summary>
		/// Empties the three input fields, when assigned, and always clears the four static value
		/// strings.
		/// </summary>
		private void ClearInputData()
		{
			if(greaterLessData != null)
			{
			    greaterLessData.text = string.Empty;
			}
			if(minInputField != null)
			{
			    minInputField.text = string.Empty;
			}
			if(maxInputField != null)
			{
			    maxInputField.text = string.Empty;
			}
			
			TrainActionView.strMaxData = string.Empty;
			TrainActionView.strMinData = string.Empty;
			TrainActionView.strGreaterData = string.Empty;
			TrainActionView.strLessData = string.Empty;
		}
		
		/// <summary>
		/// Reactivates the greater/less sign toggle and sets all three sign labels to "O" in the
		/// open colour.
		/// </summary>
		private void InitInputDataSign()
		{
			if(!greaterLessSignToggle.gameObject.activeInHierarchy)
			{
				greaterLessSignToggle.gameObject.SetActive(true);
			}
			greaterLessSignText.text = "O";
			greaterLessSignText.color = rotationOpenSignColor;
			
			minSignText.text = "O";
			minSignText.color = rotationOpenSignColor;
			
			maxSignText.text = "O";
			maxSignText.color = rotationOpenSignColor;
		}
		
		/// <summary>
		/// Each object handler does nothing when the object is already selected, so re-clicking
		/// neither redraws nor broadcasts; on change it highlights slot 0, refreshes signs and
		/// broadcasts.
		/// </summary>
		public void OnClickKnees()
		{
			if(CurrentTrainObjectState != TrainObjectState.Knees)
			{
				CurrentTrainObjectState = TrainObjectState.Knees;
			    SetObjectButtonVis();
				SetInputDataSign();
				// Typed values are kept on an object change; only the signs are recomputed before
				// this broadcast is sent with the DONT_REQUIRE_LISTENER mode.
				Messenger.Broadcast(M_UI_EVT_CURRENT_TRAINOBJECT_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
		
		/// <summary>
		/// Selects slot 1; Thighs, like Knees, uses the O/C sign pair.
		/// </summary>
		public void OnClickThighs()
		{
			if(CurrentTrainObjectState != TrainObjectState.Thighs)
			{
				CurrentTrainObjectState = TrainObjectState.Thighs;
			    SetObjectButtonVis();
				SetInputDataSign();
				Messenger.Broadcast(M_UI_EVT_CURRENT_TRAINOBJECT_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
		
		/// <summary>
		/// Selects slot 2 with the O/C sign pair.
		/// </summary>
		public void OnClickPelvis()
		{
			if(CurrentTrainObjectState != TrainObjectState.Pelvis)
			{
				CurrentTrainObjectState = TrainObjectState.Pelvis;
			    SetObjectButtonVis();
				SetInputDataSign();
				Messenger.Broadcast(M_UI_EVT_CURRENT_TRAINOBJECT_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
		
		/// <summary>
		/// Selects slot 3 with the O/C sign pair.
		/// </summary>
		public void OnClickShoulders()
		{
			if(CurrentTrainObjectState != TrainObjectState.Shoulders)
			{
				CurrentTrainObjectState = TrainObjectState.Shoulders;
			    SetObjectButtonVis();
				SetInputDataSign();
				Messenger.Broadcast(M_UI_EVT_CURRENT_TRAINOBJECT_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
		
		/// <summary>
		/// Selects slot 4 with the O/C sign pair.
		/// </summary>
		public void OnClickRibcage()
		{
			if(CurrentTrainObjectState != TrainObjectState.Ribcage)
			{
				CurrentTrainObjectState = TrainObjectState.Ribcage;
			    SetObjectButtonVis();
				SetInputDataSign();
				Messenger.Broadcast(M_UI_EVT_CURRENT_TRAINOBJECT_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
		
		/// <summary>
		/// Selects slot 5, the last object using the O/C sign pair.
		/// </summary>
		public void OnClickHead()
		{
			if(CurrentTrainObjectState != TrainObjectState.Head)
			{
				CurrentTrainObjectState = TrainObjectState.Head;
			    SetObjectButtonVis();
				SetInputDataSign();
				Messenger.Broadcast(M_UI_EVT_CURRENT_TRAINOBJECT_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
		
		/// <summary>
		/// Selects slot 6; SetInputDataSign switches the signs to the F/B pair, defaulting to "F"
		/// in green.
		/// </summary>
		public void OnClickForwardTilt()
		{
			if(CurrentTrainObjectState != TrainObjectState.ForwardTilt)
			{
				CurrentTrainObjectState = TrainObjectState.ForwardTilt;
			    SetObjectButtonVis();
				SetInputDataSign();
				Messenger.Broadcast(M_UI_EVT_CURRENT_TRAINOBJECT_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
		
		/// <summary>
		/// Selects slot 7; this object falls to the default case in SetInputDataSign, so all sign
		/// toggles are hidden and emptied.
		/// </summary>
		public void OnClickForwardPelvis()
		{
			if(CurrentTrainObjectState != TrainObjectState.ForwardPelvis)
			{
				CurrentTrainObjectState = TrainObjectState.ForwardPelvis;
			    SetObjectButtonVis();
				SetInputDataSign();
				Messenger.Broadcast(M_UI_EVT_CURRENT_TRAINOBJECT_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
		
		public void OnClickForwardRibcage()
		{
			if(CurrentTrainObjectState != TrainObjectState.ForwardRibcage)
			{
				CurrentTrainObjectState = TrainObjectState.ForwardRibcage;
			    SetObjectButtonVis();
				SetInputDataSign();
				Messenger.Broadcast(M_UI_EVT_CURRENT_TRAINOBJECT_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
		
		/// <summary>
		/// Selects slot 9; the signs switch to the A/T pair, defaulting to "A" in green.
		/// </summary>
		public void OnClickSideTilt()
		{
			if(CurrentTrainObjectState != TrainObjectState.SideTilt)
			{
				CurrentTrainObjectState = TrainObjectState.SideTilt;
			    SetObjectButtonVis();
				SetInputDataSign();
				Messenger.Broadcast(M_UI_EVT_CURRENT_TRAINOBJECT_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
		
		public void OnClickSidePelvis()
		{
			if(CurrentTrainObjectState != TrainObjectState.SidePelvis)
			{
				CurrentTrainObjectState = TrainObjectState.SidePelvis;
			    SetObjectButtonVis();
				SetInputDataSign();
				Messenger.Broadcast(M_UI_EVT_CURRENT_TRAINOBJECT_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
		
		public void OnClickSideRibcage()
		{
			if(CurrentTrainObjectState != TrainObjectState.SideRibcage)
			{
				CurrentTrainObjectState = TrainObjectState.SideRibcage;
			    SetObjectButtonVis();
				SetInputDataSign();
				Messenger.Broadcast(M_UI_EVT_CURRENT_TRAINOBJECT_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
		
		/// <summary>
		/// Selects slot 12; no sign pair applies, so the sign toggles are hidden.
		/// </summary>
		public void OnClickShoulderTilt()
		{
			if(CurrentTrainObjectState != TrainObjectState.ShoulderTilt)
			{
				CurrentTrainObjectState = TrainObjectState.ShoulderTilt;
			    SetObjectButtonVis();
				SetInputDataSign();
				Messenger.Broadcast(M_UI_EVT_CURRENT_TRAINOBJECT_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
		
		/// <summary>
		/// Selects slot 13; like the remaining lead and trail objects it has no sign pair, so the
		/// toggles are hidden.
		/// </summary>
		public void OnClickLeadWrist()
		{
			if(CurrentTrainObjectState != TrainObjectState.LeadWrist)
			{
				CurrentTrainObjectState = TrainObjectState.LeadWrist;
			    SetObjectButtonVis();
				SetInputDataSign();
				Messenger.Broadcast(M_UI_EVT_CURRENT_TRAINOBJECT_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
		
		public void OnClickLeadArmAdduction()
		{
			if(CurrentTrainObjectState != TrainObjectState.LeadArmAdduction)
			{
				CurrentTrainObjectState = TrainObjectState.LeadArmAdduction;
			    SetObjectButtonVis();
				SetInputDataSign();
				Messenger.Broadcast(M_UI_EVT_CURRENT_TRAINOBJECT_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
		
		public void OnClickLeadElbow()
		{
			if(CurrentTrainObjectState != TrainObjectState.LeadElbow)
			{
				CurrentTrainObjectState = TrainObjectState.LeadElbow;
			    SetObjectButtonVis();
				SetInputDataSign();
				Messenger.Broadcast(M_UI_EVT_CURRENT_TRAINOBJECT_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
		
		public void OnClickTrailElbow()
		{
			if(CurrentTrainObjectState != TrainObjectState.TrailElbow)
			{
				CurrentTrainObjectState = TrainObjectState.TrailElbow;
			    SetObjectButtonVis();
				SetInputDataSign();
				Messenger.Broadcast(M_UI_EVT_CURRENT_TRAINOBJECT_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
		
		public void OnClickLeadKnee()
		{
			if(CurrentTrainObjectState != TrainObjectState.LeadKnee)
			{
				CurrentTrainObjectState = TrainObjectState.LeadKnee;
			    SetObjectButtonVis();
				SetInputDataSign();
				Messenger.Broadcast(M_UI_EVT_CURRENT_TRAINOBJECT_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
		
		public void OnClickTrailKnee()
		{
			if(CurrentTrainObjectState != TrainObjectState.TrailKnee)
			{
				CurrentTrainObjectState = TrainObjectState.TrailKnee;
			    SetObjectButtonVis();
				SetInputDataSign();
				Messenger.Broadcast(M_UI_EVT_CURRENT_TRAINOBJECT_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
		
		/// <summary>
		/// Used for objects without a direction pair: empties the three sign labels and deactivates
		/// any sign toggle still showing.
		/// </summary>
		private void SetOtherInputDataSign()
		{
			// Emptying the text also means the next pair-based helper sees neither valid letter
			// and resets to its default.
			greaterLessSignText.text = string.Empty;
			if(greaterLessSignToggle.gameObject.activeInHierarchy)
		    {
			    greaterLessSignToggle.gameObject.SetActive(false);
		    }
			minSignText.text = string.Empty;
			if(minSignToggle.gameObject.activeInHierarchy)
		    {
			    minSignToggle.gameObject.SetActive(false);
		    }
			maxSignText.text = string.Empty;
			if(maxSignToggle.gameObject.activeInHierarchy)
		    {
			    maxSignToggle.gameObject.SetActive(false);
		    }
		}
		
		/// <summary>
		/// Sets the O/C sign pair for the toggles the current condition uses, keeping an existing
		/// "O" or "C" so the user's choice survives moving between rotation objects.
		/// </summary>
		private void SetRotationInputDataSign()
		{
			// Greater and Less use only the greater/less toggle; Section falls to the else branch
			// and handles min and max.
			if(CurrentConditionState == TrainConditionState.Greater || 
			   CurrentConditionState == TrainConditionState.Less)
			{
				if(greaterLessSignToggle.gameObject.activeInHierarchy)
				{
					// Any other text, e.g. "B" left from ForwardTilt, is replaced with "O"; moving
					// from Knees with "C" to Pelvis keeps "C".
					if(greaterLessSignText.text != "O" && greaterLessSignText.text != "C")
					{
					    greaterLessSignText.text = "O";
					    greaterLessSignText.color = rotationOpenSignColor;
					}
				}
				else 
				{
				    // A hidden toggle, including one under an inactive panel, is activated and
				    // always reset to "O".
				    greaterLessSignToggle.gameObject.SetActive(true);
					greaterLessSignText.text = "O";
					greaterLessSignText.color = rotationOpenSignColor;	
				}
			}
			else 
			{
				// Section condition: min and max are checked independently, so each keeps its own
				// O or C.
				if(minSignToggle.gameObject.activeInHierarchy)
				{
					if(minSignText.text != "O" && minSignText.text != "C")
					{
					    minSignText.text = "O";
					    minSignText.color = rotationOpenSignColor;
					}
				}
				else 
				{
				    minSignToggle.gameObject.SetActive(true);
					minSignText.text = "O";
					minSignText.color = rotationOpenSignColor;		
				}
				if(maxSignToggle.gameObject.activeInHierarchy)
				{
					if(maxSignText.text != "O" && maxSignText.text != "C")
					{
					    maxSignText.text = "O";
					    maxSignText.color = rotationOpenSignColor;
					}
				}
				else 
				{
				    maxSignToggle.gameObject.SetActive(true);
					maxSignText.text = "O";
					maxSignText.color = rotationOpenSignColor;					
				}
			}
		}
		
		/// <summary>
		/// Same pattern as SetRotationInputDataSign with the F/B pair: an existing "F" or "B" is
		/// kept, anything else becomes "F" in tiltForwardSignColor.
		/// </summary>
		private void SetForwardTiltInputDataSign()
		{
			if(CurrentConditionState == TrainConditionState.Greater || 
			   CurrentConditionState == TrainConditionState.Less)
			{
				if(greaterLessSignToggle.gameObject.activeInHierarchy)
				{
					// Text such as "O" from a rotation object is not a valid tilt sign, so it is
					// replaced with "F".
					if(greaterLessSignText.text != "F" && greaterLessSignText.text != "B")
					{
					    greaterLessSignText.text = "F";
					    greaterLessSignText.color = tiltForwardSignColor;
					}
				}
				else 
				{
				    greaterLessSignToggle.gameObject.SetActive(true);
					greaterLessSignText.text = "F";
					greaterLessSignText.color = tiltForwardSignColor;	
				}
			}
			else 
			{
				if(minSignToggle.gameObject.activeInHierarchy)
				{
					if(minSignText.text != "F" && minSignText.text != "B")
					{
					    minSignText.text = "F";
					    minSignText.color = tiltForwardSignColor;
					}
				}
				else 
				{
				    minSignToggle.gameObject.SetActive(true);
					minSignText.text = "F";
					minSignText.color = tiltForwardSignColor;		
				}
				if(maxSignToggle.gameObject.activeInHierarchy)
				{
					if(maxSignText.text != "F" && maxSignText.text != "B")
					{
					    maxSignText.text = "F";
					    maxSignText.color = tiltForwardSignColor;
					}
				}
				else 
				{
				    maxSignToggle.gameObject.SetActive(true);
					maxSignText.text = "F";
					maxSignText.color = tiltForwardSignColor;					
				}
			}
		}
		
		/// <summary>
		/// Same pattern with the A/T pair: an existing "A" or "T" is kept, anything else becomes
		/// "A" in tiltAwaySignColor.
		/// </summary>
		private void SetSideTiltInputDataSign()
		{
			if(CurrentConditionState == TrainConditionState.Greater || 
			   CurrentConditionState == TrainConditionState.Less)
			{
				if(greaterLessSignToggle.gameObject.activeInHierarchy)
				{
					// E.g. arriving from ForwardTilt with "B": neither "A" nor "T", so the label
					// becomes "A".
					if(greaterLessSignText.text != "A" && greaterLessSignText.text != "T")
					{
					    greaterLessSignText.text = "A";
					    greaterLessSignText.color = tiltAwaySignColor;
					}
				}
				else 
				{
				    greaterLessSignToggle.gameObject.SetActive(true);
					greaterLessSignText.text = "A";
					greaterLessSignText.color = tiltAwaySignColor;	
				}
			}
			else 
			{
				if(minSignToggle.gameObject.activeInHierarchy)
				{
					if(minSignText.text != "A" && minSignText.text != "T")
					{
					    minSignText.text = "A";
					    minSignText.color = tiltAwaySignColor;
					}
				}
				else 
				{
				    minSignToggle.gameObject.SetActive(true);
					minSignText.text = "A";
					minSignText.color = tiltAwaySignColor;		
				}
				if(maxSignToggle.gameObject.activeInHierarchy)
				{
					if(maxSignText.text != "A" && maxSignText.text != "T")
					{
					    maxSignText.text = "A";
					    maxSignText.color = tiltAwaySignColor;
					}
				}
				else 
				{
				    maxSignToggle.gameObject.SetActive(true);
					maxSignText.text = "A";
					maxSignText.color = tiltAwaySignColor;					
				}
			}
		}
		
		/// <summary>
		/// Chooses the sign pair from the selected object and applies it to the toggles the current
		/// condition shows.
		/// </summary>
		private void SetInputDataSign()
		{
			// Six rotation objects share O/C, ForwardTilt uses F/B, SideTilt uses A/T and every
			// other object hides the sign toggles.
			switch(CurrentTrainObjectState)
			{
				case TrainObjectState.Knees:
				case TrainObjectState.Thighs:
				case TrainObjectState.Pelvis:
				case TrainObjectState.Shoulders:
				case TrainObjectState.Ribcage:
				case TrainObjectState.Head:
				    SetRotationInputDataSign();
				    break;
				case TrainObjectState.ForwardTilt:
					SetForwardTiltInputDataSign();
					break;
				case TrainObjectState.SideTilt:
					SetSideTiltInputDataSign();
					break;
				// Any object not listed above, such as ForwardPelvis or LeadElbow, gets no sign
				// toggles.
				default:
				    SetOtherInputDataSign();
				    break;
			}
			
			// For the six rotation objects the O/C check is applied once more with the same rules
			// as SetRotationInputDataSign.
			if(CurrentTrainObjectState == TrainObjectState.Knees || 
			   CurrentTrainObjectState == TrainObjectState.Thighs || 
			   CurrentTrainObjectState == TrainObjectState.Pelvis || 
			   CurrentTrainObjectState == TrainObjectState.Shoulders || 
			   CurrentTrainObjectState == TrainObjectState.Ribcage || 
			   CurrentTrainObjectState == TrainObjectState.Head)
			{
				if(CurrentConditionState == TrainConditionState.Greater || 
				   CurrentConditionState == TrainConditionState.Less)
				{
				    if(greaterLessSignToggle.gameObject.activeInHierarchy)
				    {
					    if(greaterLessSignText.text != "O" && greaterLessSignText.text != "C")
					    {
					        greaterLessSignText.text = "O";
					        greaterLessSignText.color = rotationOpenSignColor;
					    }
				    }
				    else 
				    {
				        greaterLessSignToggle.gameObject.SetActive(true);
					    greaterLessSignText.text = "O";
					    greaterLessSignText.color = rotationOpenSignColor;	
				    }
				}
				else 
				{
				    if(minSignToggle.gameObject.activeInHierarchy)
				    {
					    if(minSignText.text != "O" && minSignText.text != "C")
					    {
					        minSignText.text = "O";
					        minSignText.color = rotationOpenSignColor;
					    }
				    }
				    else 
				    {
					    minSignToggle.gameObject.SetActive(true);
					    minSignText.text = "O";
					    minSignText.color = rotationOpenSignColor;		
				    }
				    if(maxSignToggle.gameObject.activeInHierarchy)
				    {
					    if(maxSignText.text != "O" && maxSignText.text != "C")
					    {
					        maxSignText.text = "O";
					        maxSignText.color = rotationOpenSignColor;
					    }
				    }
				    else 
				    {
					    maxSignToggle.gameObject.SetActive(true);
					    maxSignText.text = "O";
					    maxSignText.color = rotationOpenSignColor;					
				    }	
				}
			}
		}
		
		
		/// <summary>
		/// Flips the greater/less sign within the pair for the selected object's group; for objects
		/// without a pair it does nothing.
		/// </summary>
		public void OnClickGreaterLessSign()
		{
			switch(CurrentTrainObjectState)
		    {
				case TrainObjectState.Knees:
				case TrainObjectState.Thighs:
				case TrainObjectState.Pelvis:
				case TrainObjectState.Shoulders:
				case TrainObjectState.Ribcage:
				case TrainObjectState.Head:
				    // Only "C" goes back to "O"; any other text, "O" included, becomes "C", e.g.
				    // "O" yellow → "C" green → "O" yellow.
				    if(greaterLessSignText.text == "C")
				    {
					    greaterLessSignText.text = "O";
					    greaterLessSignText.color = rotationOpenSignColor;
				    }
				    else
				    {
					    greaterLessSignText.text = "C";
					    greaterLessSignText.color = rotationCloseSignColor;
				    }
				    break;
				// "F" flips to "B" in the yellow back colour; anything else becomes "F" in green.
				case TrainObjectState.ForwardTilt:
				    if(greaterLessSignText.text == "F")
				    {
					    greaterLessSignText.text = "B";
					    greaterLessSignText.color = tiltBackSignColor;
				    }
				    else
				    {
					    greaterLessSignText.text = "F";
					    greaterLessSignText.color = tiltForwardSignColor;
				    }
				    break;
				// "A" flips to "T" in the yellow toward colour; anything else becomes "A" in
				// green.
				case TrainObjectState.SideTilt:
				    if(greaterLessSignText.text == "A")
				    {
					    greaterLessSignText.text = "T";
					    greaterLessSignText.color = tiltTowardSignColor;
				    }
				    else
				    {
					    greaterLessSignText.text = "A";
					    greaterLessSignText.color = tiltAwaySignColor;
				    }
				    break;
				// Objects without a sign pair leave the label unchanged.
				default:
				    break;
			}
		}
		
		/// <summary>
		/// Same flip rules as OnClickGreaterLessSign, applied to the min sign used by the Section
		/// condition.
		/// </summary>
		public void OnClickMinSign()
		{
			switch(CurrentTrainObjectState)
		    {
				case TrainObjectState.Knees:
				case TrainObjectState.Thighs:
				case TrainObjectState.Pelvis:
				case TrainObjectState.Shoulders:
				case TrainObjectState.Ribcage:
				case TrainObjectState.Head:
				    if(minSignText.text == "C")
				    {
					    minSignText.text = "O";
					    minSignText.color = rotationOpenSignColor;
				    }
				    else
				    {
					    minSignText.text = "C";
					    minSignText.color = rotationCloseSignColor;
				    }
				    break;
				case TrainObjectState.ForwardTilt:
				    if(minSignText.text == "F")
				    {
					    minSignText.text = "B";
					    minSignText.color = tiltBackSignColor;
				    }
				    else
				    {
					    minSignText.text = "F";
					    minSignText.color = tiltForwardSignColor;
				    }
				    break;
				case TrainObjectState.SideTilt:
					if(minSignText.text == "A")
				    {
					    minSignText.text = "T";
					    minSignText.color = tiltTowardSignColor;
				    }
				    else
				    {
					    minSignText.text = "A";
					    minSignText.color = tiltAwaySignColor;
				    }
				    break;
				default:
				    break;
			}
		}
		/// <summary>
		/// Same flip rules applied to the max sign used by the Section condition.
		/// </summary>
		public void OnClickMaxSign()
		{
			switch(CurrentTrainObjectState)
		    {
				case TrainObjectState.Knees:
				case TrainObjectState.Thighs:
				case TrainObjectState.Pelvis:
				case TrainObjectState.Shoulders:
				case TrainObjectState.Ribcage:
				case TrainObjectState.Head:
				    if(maxSignText.text == "C")
				    {
					    maxSignText.text = "O";
					    maxSignText.color = rotationOpenSignColor;
				    }
				    else
				    {
					    maxSignText.text = "C";
					    maxSignText.color = rotationCloseSignColor;
				    }
				    break;
				case TrainObjectState.ForwardTilt:
				    if(maxSignText.text == "F")
				    {
					    maxSignText.text = "B";
					    maxSignText.color = tiltBackSignColor;
				    }
				    else
				    {
					    maxSignText.text = "F";
					    maxSignText.color = tiltForwardSignColor;
				    }
				    break;
				case TrainObjectState.SideTilt:
				    if(maxSignText.text == "A")
				    {
					    maxSignText.text = "T";
					    maxSignText.color = tiltTowardSignColor;
				    }
				    else
				    {
					    maxSignText.text = "A";
					    maxSignText.color = tiltAwaySignColor;
				    }
				    break;
				default:
				    break;
			}
		}
		
		
		
		
		/// <summary>
		/// Positions the condition and voice panels from the Awake baselines: Tilt moves both down
		/// by delatHeight, any other class puts them back.
		/// </summary>
		private void AdjustConditionAndVoicePos()
		{
			// E.g. a stored y of -120 becomes -120 - 55 = -175 for Tilt and returns to -120 when
			// another class is chosen.
			if(CurrentTrainClassState == TrainClassState.Tilt)
			{
				if(trainCondition.GetComponent<RectTransform>() != null &&
                    trainVoice.GetComponent<RectTransform>() != null)
				{
				    // Subtracting from the stored baseline, not the current position, keeps
				    // repeated Tilt selections from stacking the shift.
				    trainCondition.GetComponent<RectTransform>().localPosition = trainConditionPos - new Vector3(0, delatHeight, 0);
				    trainVoice.GetComponent<RectTransform>().localPosition = trainVoicePos - new Vector3(0, delatHeight, 0);		
				}	
			}
			else
			{
                if(trainCondition.GetComponent<RectTransform>() != null &&
                    trainVoice.GetComponent<RectTransform>() != null)
				{
                    // Non-Tilt classes restore the exact baseline positions recorded in Awake.
                    trainCondition.GetComponent<RectTransform>().localPosition = trainConditionPos;
                    trainVoice.GetComponent<RectTransform>().localPosition = trainVoicePos;		
				}
			}	
		}
		
		/// <summary>
		/// Activates only the highlight background at the selected object's slot and deactivates
		/// the other 18; an unlisted state leaves all highlights as they are.
		/// </summary>
		private void SetObjectButtonVis()
		{
			// Slot order: Knees 0, Thighs 1, Pelvis 2, Shoulders 3, Ribcage 4, Head 5, ForwardTilt
			// 6, ForwardPelvis 7, ForwardRibcage 8, SideTilt 9, SidePelvis 10, SideRibcage 11,
			// ShoulderTilt 12, LeadWrist 13, LeadArmAdduction 14, LeadElbow 15, TrailElbow 16,
			// LeadKnee 17, TrailKnee 18.
			if(CurrentTrainObjectState == TrainObjectState.Knees)
			{
				for(int i = 0; i < toggleObjectsBgArray.Length; i++)
				{
					if(i == 0)
					{
						toggleObjectsBgArray[i].gameObject.SetActive(true);
					}
					else 
					{
						toggleObjectsBgArray[i].gameObject.SetActive(false);
					}	
				}
			}
			else if(CurrentTrainObjectState == TrainObjectState.Thighs)
			{
				for(int i = 0; i < toggleObjectsBgArray.Length; i++)
				{
					if(i == 1)
					{
						toggleObjectsBgArray[i].gameObject.SetActive(true);
					}
					else 
					{
						toggleObjectsBgArray[i].gameObject.SetActive(false);
					}	
				}
			}
			else if(CurrentTrainObjectState == TrainObjectState.Pelvis)
			{
				for(int i = 0; i < toggleObjectsBgArray.Length; i++)
				{
					if(i == 2)
					{
						toggleObjectsBgArray[i].gameObject.SetActive(true);
					}
					else 
					{
						toggleObjectsBgArray[i].gameObject.SetActive(false);
					}	
				}
			}
			else if(CurrentTrainObjectState == TrainObjectState.Shoulders)
			{
				for(int i = 0; i < toggleObjectsBgArray.Length; i++)
				{
					if(i == 3)
					{
						toggleObjectsBgArray[i].gameObject.SetActive(true);
					}
					else 
					{
						toggleObjectsBgArray[i].gameObject.SetActive(false);
					}	
				}
			}
			else if(CurrentTrainObjectState == TrainObjectState.Ribcage)
			{
				for(int i = 0; i < toggleObjectsBgArray.Length; i++)
				{
					if(i == 4)
					{
						toggleObjectsBgArray[i].gameObject.SetActive(true);
					}
					else 
					{
						toggleObjectsBgArray[i].gameObject.SetActive(false);
					}	
				}
			}
			else if(CurrentTrainObjectState == TrainObjectState.Head)
			{
				for(int i = 0; i < toggleObjectsBgArray.Length; i++)
				{
					if(i == 5)
					{
						toggleObjectsBgArray[i].gameObject.SetActive(true);
					}
					else 
					{
						toggleObjectsBgArray[i].gameObject.SetActive(false);
					}	
				}
			}
			
			else if(CurrentTrainObjectState == TrainObjectState.ForwardTilt)
			{
				for(int i = 0; i < toggleObjectsBgArray.Length; i++)
				{
					if(i == 6)
					{
						toggleObjectsBgArray[i].gameObject.SetActive(true);
					}
					else 
					{
						toggleObjectsBgArray[i].gameObject.SetActive(false);
					}	
				}
			}
			else if(CurrentTrainObjectState == TrainObjectState.ForwardPelvis)
			{
				for(int i = 0; i < toggleObjectsBgArray.Length; i++)
				{
					if(i == 7)
					{
						toggleObjectsBgArray[i].gameObject.SetActive(true);
					}
					else 
					{
						toggleObjectsBgArray[i].gameObject.SetActive(false);
					}	
				}
			}
			else if(CurrentTrainObjectState == TrainObjectState.ForwardRibcage)
			{
				for(int i = 0; i < toggleObjectsBgArray.Length; i++)
				{
					if(i == 8)
					{
						toggleObjectsBgArray[i].gameObject.SetActive(true);
					}
					else 
					{
						toggleObjectsBgArray[i].gameObject.SetActive(false);
					}	
				}
			}
			else if(CurrentTrainObjectState == TrainObjectState.SideTilt)
			{
				for(int i = 0; i < toggleObjectsBgArray.Length; i++)
				{
					if(i == 9)
					{
						toggleObjectsBgArray[i].gameObject.SetActive(true);
					}
					else 
					{
						toggleObjectsBgArray[i].gameObject.SetActive(false);
					}	
				}
			}
			else if(CurrentTrainObjectState == TrainObjectState.SidePelvis)
			{
				for(int i = 0; i < toggleObjectsBgArray.Length; i++)
				{
					if(i == 10)
					{
						toggleObjectsBgArray[i].gameObject.SetActive(true);
					}
					else 
					{
						toggleObjectsBgArray[i].gameObject.SetActive(false);
					}	
				}
			}
			else if(CurrentTrainObjectState == TrainObjectState.SideRibcage)
			{
				for(int i = 0; i < toggleObjectsBgArray.Length; i++)
				{
					if(i == 11)
					{
						toggleObjectsBgArray[i].gameObject.SetActive(true);
					}
					else 
					{
						toggleObjectsBgArray[i].gameObject.SetActive(false);
					}	
				}
			}
			else if(CurrentTrainObjectState == TrainObjectState.ShoulderTilt)
			{
				for(int i = 0; i < toggleObjectsBgArray.Length; i++)
				{
					if(i == 12)
					{
						toggleObjectsBgArray[i].gameObject.SetActive(true);
					}
					else 
					{
						toggleObjectsBgArray[i].gameObject.SetActive(false);
					}	
				}
			}	
			
			else if(CurrentTrainObjectState == TrainObjectState.LeadWrist)
			{
				for(int i = 0; i < toggleObjectsBgArray.Length; i++)
				{
					if(i == 13)
					{
						toggleObjectsBgArray[i].gameObject.SetActive(true);
					}
					else 
					{
						toggleObjectsBgArray[i].gameObject.SetActive(false);
					}	
				}
			}
			else if(CurrentTrainObjectState == TrainObjectState.LeadArmAdduction)
			{
				for(int i = 0; i < toggleObjectsBgArray.Length; i++)
				{
					if(i == 14)
					{
						toggleObjectsBgArray[i].gameObject.SetActive(true);
					}
					else 
					{
						toggleObjectsBgArray[i].gameObject.SetActive(false);
					}	
				}
			}
			else if(CurrentTrainObjectState == TrainObjectState.LeadElbow)
			{
				for(int i = 0; i < toggleObjectsBgArray.Length; i++)
				{
					if(i == 15)
					{
						toggleObjectsBgArray[i].gameObject.SetActive(true);
					}
					else 
					{
						toggleObjectsBgArray[i].gameObject.SetActive(false);
					}	
				}
			}
			else if(CurrentTrainObjectState == TrainObjectState.TrailElbow)
			{
				for(int i = 0; i < toggleObjectsBgArray.Length; i++)
				{
					if(i == 16)
					{
						toggleObjectsBgArray[i].gameObject.SetActive(true);
					}
					else 
					{
						toggleObjectsBgArray[i].gameObject.SetActive(false);
					}	
				}
			}
			else if(CurrentTrainObjectState == TrainObjectState.LeadKnee)
			{
				for(int i = 0; i < toggleObjectsBgArray.Length; i++)
				{
					if(i == 17)
					{
						toggleObjectsBgArray[i].gameObject.SetActive(true);
					}
					else 
					{
						toggleObjectsBgArray[i].gameObject.SetActive(false);
					}	
				}
			}
			else if(CurrentTrainObjectState == TrainObjectState.TrailKnee)
			{
				for(int i = 0; i < toggleObjectsBgArray.Length; i++)
				{
					if(i == 18)
					{
						toggleObjectsBgArray[i].gameObject.SetActive(true);
					}
					else 
					{
						toggleObjectsBgArray[i].gameObject.SetActive(false);
					}	
				}
			}
		}
		
		
		/// <summary>
		/// Shows exactly one of the two input panels: sectionObj for Section, greaterLessObj for
		/// Greater and Less; missing panels are skipped.
		/// </summary>
		private void SetConditionObjVis()
		{
			// Any condition other than Section, Less included, shows the greater/less panel.
			if(CurrentConditionState == TrainConditionState.Section)
			{
				if(greaterLessObj != null)
				{
					greaterLessObj.SetActive(false);
				}
				if(sectionObj != null)
				{
					sectionObj.SetActive(true);
				}
			}
			else 
			{
				if(greaterLessObj != null)
				{
					greaterLessObj.SetActive(true);
				}
				if(sectionObj != null)
				{
					sectionObj.SetActive(false);
				}
			}
		}
		
		/// <summary>
		/// Class handlers ignore a click on the class already selected; a change updates class
		/// visibility and panel positions but leaves object, condition and typed values as they
		/// are.
		/// </summary>
		public void OnClickRotation()
		{
			if(CurrentTrainClassState != TrainClassState.Rotation)
			{
				CurrentTrainClassState = TrainClassState.Rotation;
			    SetClassButtonVis();
				AdjustConditionAndVoicePos();
			}
		}
		
		/// <summary>
		/// Tilt is the only class that shifts the condition and voice panels down.
		/// </summary>
		public void OnClickTilt()
		{
			if(CurrentTrainClassState != TrainClassState.Tilt)
			{
				CurrentTrainClassState = TrainClassState.Tilt;
			    SetClassButtonVis();
				AdjustConditionAndVoicePos();
			}
		}
		
		/// <summary>
		/// Selecting Angle restores the panel baselines if coming from Tilt.
		/// </summary>
		public void OnClickAngle()
		{
			if(CurrentTrainClassState != TrainClassState.Angle)
			{
				CurrentTrainClassState = TrainClassState.Angle;
			    SetClassButtonVis();
				AdjustConditionAndVoicePos();
			}
		}
		
		/// <summary>
		/// Com hides the object, condition and voice panels, so no repositioning is done; the next
		/// non-Com class selection repositions them.
		/// </summary>
		public void OnClickCom()
        {
            if(CurrentTrainClassState != TrainClassState.Com)
            {
                CurrentTrainClassState = TrainClassState.Com;
                SetClassButtonVis();
            }
        }
		
		/// <summary>
		/// Highlights the selected class slot and shows or hides the panels it needs.
		/// </summary>
		private void SetClassButtonVis()
		{
			// Com shows slot 3 and hides the object, condition and voice panels; the rotation,
			// tilt and angle containers keep their previous state.
			if(CurrentTrainClassState == TrainClassState.Com)
            {
                for(int i = 0; i < toggleClassesBgArray.Length; i++)
                {
                    if (i == 3)
                    {
						toggleClassesBgArray[i].gameObject.SetActive(true);
					}
					else 
					{
						toggleClassesBgArray[i].gameObject.SetActive(false);
					}
                }
                // Hidden here and made visible again in the else branch when any other class is
                // chosen.
                if(trainObject != null)
					{
						trainObject.gameObject.SetActive(false);
					}			
					if(trainCondition != null)
					{
						trainCondition.gameObject.SetActive(false);
					}			
					if(trainVoice != null)
					{
						trainVoice.gameObject.SetActive(false);
					}
            }
            else 
            {
                // Every non-Com class needs the object, condition and voice panels.
                if(trainObject != null)
				{
					trainObject.gameObject.SetActive(true);
				}			
				if(trainCondition != null)
				{
					trainCondition.gameObject.SetActive(true);
				}			
				if(trainVoice != null)
				{
					trainVoice.gameObject.SetActive(true);
				}		
				
				// Angle: highlight slot 2 and show only the angle container.
				if(CurrentTrainClassState == TrainClassState.Angle)
				{
				    for(int i = 0; i < toggleClassesBgArray.Length; i++)
				    {
					    if(i == 2)
					    {
						    toggleClassesBgArray[i].gameObject.SetActive(true);
					    }
					    else 
					    {
						    toggleClassesBgArray[i].gameObject.SetActive(false);
					    }
				    }
				    if(trainRotation != null)
				    {
					    trainRotation.gameObject.SetActive(false);
				    }			
				    if(trainTilt != null)
				    {
					    trainTilt.gameObject.SetActive(false);
				    }			
				    if(trainAngle != null)
				    {
					    trainAngle.gameObject.SetActive(true);
				    }
				}
				else if(CurrentTrainClassState == TrainClassState.Tilt)
				{
				    // Tilt: highlight slot 1 and show only the tilt container.
				    for(int i = 0; i < toggleClassesBgArray.Length; i++)
				    {
					    if(i == 1)
					    {
						    toggleClassesBgArray[i].gameObject.SetActive(true);
					    }
					    else 
					    {
						    toggleClassesBgArray[i].gameObject.SetActive(false);
					    }
				    }
				    if(trainRotation != null)
				    {
					    trainRotation.gameObject.SetActive(false);
				    }			
				    if(trainTilt != null)
				    {
					    trainTilt.gameObject.SetActive(true);
				    }			
				    if(trainAngle != null)
				    {
					    trainAngle.gameObject.SetActive(false);
				    }
				    
				}
				else 
				{
				    // Rotation, and any other class value, highlights slot 0 and shows only the
				    // rotation container.
				    for(int i = 0; i < toggleClassesBgArray.Length; i++)
				    {
					    if(i == 0)
					    {
						    toggleClassesBgArray[i].gameObject.SetActive(true);
					    }
					    else 
					    {
						    toggleClassesBgArray[i].gameObject.SetActive(false);
					    }
				    }
				    if(trainRotation != null)
				    {
					    trainRotation.gameObject.SetActive(true);
				    }			
				    if(trainTilt != null)
				    {
					    trainTilt.gameObject.SetActive(false);
				    }			
				    if(trainAngle != null)
				    {
					    trainAngle.gameObject.SetActive(false);
				    }
				    
				}
            }
		}
	}
}
