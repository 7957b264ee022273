/*
 * Builds a pop-up panel under this component's RectTransform that lists checkbox items grouped by
 * group ID, with an optional title bar above and an optional bar with Cancel and OK buttons below.
 * IniDropDown copies the caller's items and colors and calls InitializeDropDown. That method
 * creates or reactivates the panel, adds a nearly transparent click catcher that closes it, lays
 * out the three areas and fills the center through AddDropDownItems. Group rows and item objects
 * come from two pools: applyForResource takes or builds them, and GiveBackResource returns them.
 * Toggle changes report the dropdown ID, group ID, item text and new state through
 * eDropDownChangeItemCallBack.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

namespace ALROVO
{
    [RequireComponent(typeof(RectTransform))]
    public class EDropDown : UIBehaviour
    {
		private Dictionary<string,bool> itemDic = new Dictionary<string,bool>();
		/// <summary>
		/// Parent of the content panel. Awake fills it from this object's own RectTransform when no
		/// other value was assigned.
		/// </summary>
		private RectTransform referRectTransform;
		public RectTransform ReferRectTransform
		{
			get {
				return referRectTransform;
			}
			set {
				referRectTransform = value;
			}
		}

		/// <summary>
		/// Root panel holding the catcher, bars and center area. InitializeDropDown creates it with
		/// a top-left pivot and reuses it on later calls.
		/// </summary>
		public Image EDropDownContentGlobal;

		public GameObject G_EDropDownTop_GOb, G_EDropDownBottom_GOb, G_EDropDownCenterContetn_GOb;
		public Text G_EDropDownHeadTitleText;
		/// <summary>
		/// Holds only the enabled items from the last fill. It is cleared and rebuilt by
		/// AddDropDownItems and walked by OnClickCancelBtn.
		/// </summary>
		public List<DropDownShowSingleItem> G_listAllItems = new List<DropDownShowSingleItem>();
		public Button G_CancelBtn, G_OkBtn;
		public Font CustomFont;
		public Image G_boxcolliderImage;
		/// <summary>
		/// Vertical stacking: the center area starts G_TopPartHeight below the panel top, and the
		/// bottom bar starts below the center area's computed height.
		/// </summary>
		public float G_TopPartHeight = 50, G_BottomPartHeight = 50;
		public bool G_NeedTopBar_bool = true, G_NeedBottomBar_bool = true;
		public float G_contentWidth = 100, G_contentHeigh = 100;
		/// <summary>
		/// Left inset of each group's item area. That area's width is G_contentWidth minus this
		/// value, so the default 80 on a width of 100 leaves 20.
		/// </summary>
		public int G_ContentListOffsetX = 80;
		public Vector2 contentPosOffset = Vector2.zero;
		public Vector2 itemPosOffset = Vector2.zero;
		public float itemInterval = 5;
		public float itemInterval_H = 5;
		public float itemHeight = 30;
		public float itemWidth = 100;
		/// <summary>
		/// Items per row inside a group. The row count is the item count divided by this, rounded
		/// up.
		/// </summary>
		public int G_childItemLayoutColumn = 4;
		private string EDropDownNameGlobal = "EDropDown";
		public EDropDownChangeItemCallBack eDropDownChangeItemCallBack;
		public int EDropDownID;
		/// <summary>
		/// When set, it must have children named "Toggle" (with a "Label" child) and "Icon",
		/// because applyForResource looks them up by those names.
		/// </summary>
		public GameObject itemPrefab;
		public Button butnPrefab;

		[Space(50)]
		public Image[] listGroupsIcon = new Image[0];

		public Image[] listGroupsIconGray = new Image[0];
		public bool isNotAllowMultipleChoice = true;

		/// <summary>
		/// Defaults only; IniDropDown replaces all four colors before the items are built.
		/// </summary>
		private Color FontNormalColor = Color.black;
		private Color FontDisableColor = Color.gray;
		private Color IconNormalColor = Color.black;
		private Color IconDisableColor = Color.gray;

		/// <summary>
		/// Makes sure a parent RectTransform and a font exist before any panel is built. When no
		/// font is assigned, the built-in Arial is used.
		/// </summary>
		protected override void Awake()
		{
			if (ReferRectTransform == null)
			{
				this.ReferRectTransform = this.gameObject.GetComponent<RectTransform>();
			}

			if(CustomFont == null)
			{
				CustomFont = Resources.GetBuiltinResource<Font>("Arial.ttf");
			}
		
		}
		/// <summary>
		/// An empty list returns at once, leaving any existing panel untouched. The order of steps
		/// matters: the top area comes before the center because the center is placed at
		/// G_TopPartHeight, and the items come last because AddDropDownItems overwrites the center
		/// height of 200, the bottom bar position and the panel height set here.
		/// </summary>
		private void InitializeDropDown(List<DropDownListItem> list)
		{
			if(list.Count == 0)
			{
				return;
			}

			Bounds wordBounds = ALROVOTools.getWorldBounds (referRectTransform);

			if (ReferRectTransform == null)
			{
				this.ReferRectTransform = this.gameObject.GetComponent<RectTransform>();
			}

			if(EDropDownContentGlobal == null)
			{
				GameObject content = new GameObject(EDropDownNameGlobal);
				EDropDownContentGlobal = content.AddComponent<Image>();
				EDropDownContentGlobal.transform.SetParent(referRectTransform);
				EDropDownContentGlobal.transform.localScale = Vector3.one;
				EDropDownContentGlobal.rectTransform.pivot = new Vector2(0,1);
			}
			else{
				if(!EDropDownContentGlobal.gameObject.activeInHierarchy)
				{
					EDropDownContentGlobal.gameObject.SetActive(true);
				}
			}
			
			// Left inset contentPosOffset.x with width G_contentWidth, then top inset
			// contentPosOffset.y with height G_contentHeigh. The height is replaced later by the
			// summed height of all three areas.
			EDropDownContentGlobal.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, contentPosOffset.x, G_contentWidth);
			EDropDownContentGlobal.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, contentPosOffset.y, G_contentHeigh);

			AddCloseProcess(EDropDownContentGlobal.rectTransform);
			
			generateDropDownTopArea(EDropDownContentGlobal.rectTransform);
			
			generateDropDownCenterContent(EDropDownContentGlobal.rectTransform, 1, 0.2f, 0.6f);
			
			generateDropDownBottomArea(EDropDownContentGlobal.rectTransform);

			AddDropDownItems(list);

		}
		
		//Add GameObject which will close this dropDown scroll when the GameObject was triggered
		private void AddCloseProcess(RectTransform content)
		{
			// The catcher is created once. Sibling index 0 places it under everything added later,
			// so clicks on the bars and items do not reach it.
			if(G_boxcolliderImage == null)
			{
				var boxCollider = new GameObject ("BoxCollider");
				G_boxcolliderImage = boxCollider.AddComponent<Image>();
				G_boxcolliderImage.gameObject.AddComponent<Button>();
				G_boxcolliderImage.transform.SetParent(content);
				G_boxcolliderImage.transform.SetSiblingIndex(0);
				
				Canvas canvasRoot = FindObjectOfType(typeof(Canvas)) as Canvas;
				
				SetTwoRectTranformAlign(canvasRoot.GetComponent<RectTransform>(),G_boxcolliderImage.rectTransform);
				// Alpha 0.01 keeps the catcher almost invisible while its Image still takes
				// clicks.
				G_boxcolliderImage.color = new Color(1,1,1,0.01f);
			}
			
			// Listeners are cleared first so that repeated initialization leaves exactly one close
			// handler.
			G_boxcolliderImage.gameObject.GetComponent<Button>().onClick.RemoveAllListeners(); 
			G_boxcolliderImage.gameObject.GetComponent<Button>().onClick.AddListener( ()=>
			                                                                         {
				OnClickClose(this.gameObject);
			}
			                                                                         );
		}
		/// <summary>
		/// Gives the catcher a fixed size of 4000 by 4000 so that clicks well outside the panel
		/// still land on it.
		/// </summary>
		private void SetTwoRectTranformAlign(RectTransform originRect, RectTransform adjustRect)
		{
			adjustRect.sizeDelta = new Vector2(400 *10, 400*10);
		}
		/// <summary>
		/// First returns every active group row and its active items to the pools, then rebuilds
		/// the rows from the list, then stacks and sizes the rows. Returns without change when the
		/// center area is missing.
		/// </summary>
		private void AddDropDownItems(List<DropDownListItem> list)
		{
			if(G_EDropDownCenterContetn_GOb == null)
			{
				return;
			}

			foreach (Transform item in G_EDropDownCenterContetn_GOb.transform)
			{
				// Inactive children are rows already pooled on an earlier pass, so skipping them
				// keeps each row from being queued twice.
				if(item.gameObject.activeInHierarchy)
				{

					Transform itemContent = item.Find("itemContent");
					foreach (Transform  childItem in itemContent) 
					{
						if(childItem.gameObject.activeInHierarchy)
						{
						    GiveBackResource(2,childItem.gameObject);
						}

					}
					GiveBackResource(1,item.gameObject);
				}

			}
			// Moves all pooled rows out of the center area, so the Find("Group_" + id) calls below
			// only match rows taken in this pass.
			GiveBackResourceFinish(1);

			// Maps group ID to the number of items in that group. Its Count at the moment a group
			// is first seen also gives the provisional row offset.
			Dictionary<int,int> DicNum = new Dictionary<int, int>();
			DicNum.Clear();
			G_listAllItems.Clear();
			for(int i = 0;i < list.Count; i++)
			{
				GameObject itemGOB = null;
				if(!DicNum.ContainsKey(list[i].groupID))
				{
					itemGOB = applyForResource(1);
					itemGOB.name = "Group_"+list[i].groupID;
					SetRectTransformParent(itemGOB.GetComponent<RectTransform>(),G_EDropDownCenterContetn_GOb.GetComponent<RectTransform>());
					// Provisional placement of 60 units per row. The layout pass at the end
					// replaces the top inset and height.
					itemGOB.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, DicNum.Count*60, 60);
					itemGOB.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0 , G_contentWidth);
					DicNum.Add(list[i].groupID,1);

					if(listGroupsIcon.Length > list[i].groupID)
					{
						itemGOB.transform.Find("icon").GetComponent<Image>().overrideSprite = listGroupsIcon[list[i].groupID].sprite;
						itemGOB.transform.Find("icon").GetComponent<Image>().color = Color.gray;
						itemGOB.transform.Find("icon").GetComponent<Image>().color = IconDisableColor; 
						
					}
				}
				else
				{
					// Later items of an already seen group reuse the row created for its first
					// item, looked up by name.
					itemGOB = G_EDropDownCenterContetn_GOb.transform.Find("Group_"+list[i].groupID).gameObject;
					DicNum[list[i].groupID] += 1;
				}

				// Pooled items and items built by applyForResource already carry
				// DropDownShowSingleItem. The branch below only adds it to an object that lacks
				// it.
				GameObject itemContent = applyForResource(2);
				DropDownShowSingleItem itemSingleDropDownItem = itemContent.gameObject.GetComponent<DropDownShowSingleItem>();
				if(itemSingleDropDownItem == null)
				{
					itemContent.gameObject.AddComponent<DropDownShowSingleItem>().SetDropDownShowSingleItem(itemContent.transform.Find ("Toggle").GetComponent<Toggle>(), 
					                                                                                        itemContent.transform.Find ("Toggle").Find("Label").gameObject.GetComponent<Text>(),
					                                                                                        itemContent.transform.Find("Icon").GetComponent<Image>());
				}
				
				itemSingleDropDownItem = itemContent.gameObject.GetComponent<DropDownShowSingleItem>();
				itemSingleDropDownItem.txt.text = list[i].name;
				itemSingleDropDownItem.tog.onValueChanged.RemoveAllListeners();
				// Set after the old listeners are removed, so the change does not reach the
				// previous callback. Disabled items are then forced unchecked.
				itemSingleDropDownItem.tog.isOn = list[i].isShowItem;
				// Copied into a per-iteration local so that each listener captures its own group.
				// The listener reads txt.text when it fires, not when it is added.
				int GroupID = list[i].groupID;
				
				// An enabled item sets the group header icon to IconNormalColor. A group with at
				// least one enabled item therefore shows a normal icon, even though creation
				// tinted it with IconDisableColor.
				if(list[i].isEnable)
				{
					itemSingleDropDownItem.txt.color = Color.black;
					itemGOB.transform.Find("icon").GetComponent<Image>().color = new Color(0.12156863f,0.70980394f,0.67058825f); 
					G_listAllItems.Add(itemSingleDropDownItem);
					itemGOB.transform.Find("icon").GetComponent<Image>().color = IconNormalColor;
					itemSingleDropDownItem.txt.color = FontNormalColor;
				}else
				{
					// A disabled item is forced off and tinted. No listener is attached yet at
					// this point, so these changes report nothing.
					itemSingleDropDownItem.txt.color = FontDisableColor;
					itemSingleDropDownItem.tog.isOn = false;
					ColorBlock colorBlock = ColorBlock.defaultColorBlock;
					colorBlock.disabledColor = FontDisableColor;
					itemSingleDropDownItem.tog.colors = colorBlock;
				}
				// When isShowIcon is set, the icon replaces the visible label. txt.text is still
				// set and is still the text passed to the callback.
				if(list[i].isShowIcon)
				{
					itemSingleDropDownItem.icon.gameObject.SetActive(true);
					itemSingleDropDownItem.icon.overrideSprite = listGroupsIcon[list[i].groupID].sprite;
					itemSingleDropDownItem.txt.gameObject.SetActive(false);
				}else
				{
					itemSingleDropDownItem.icon.gameObject.SetActive(false);
					itemSingleDropDownItem.txt.gameObject.SetActive(true);
				}
				itemSingleDropDownItem.tog.interactable = list[i].isEnable;
				itemSingleDropDownItem.tog.onValueChanged.AddListener(
					(bool isCheck) =>
					{
						if(eDropDownChangeItemCallBack != null )
						{
							eDropDownChangeItemCallBack(EDropDownID,GroupID,itemSingleDropDownItem.txt.text,isCheck);
						}
					}
				);
				
				// Moves the item into its group's item area and lets EHorizontalLayout rearrange
				// that area.
				RectTransform itemContentRect = itemGOB.transform.Find("itemContent").gameObject.GetComponent<RectTransform>();
				SetRectTransformParent(itemContent.GetComponent<RectTransform>(),itemContentRect);
				itemContentRect.gameObject.GetComponent<EHorizontalLayout>().ResetLayout();
			}
			
			//Horizontal Layout
			float beforeHeight = 0; 
			foreach(var eachItem in DicNum)
			{
				// Rounds up the row count. For 5 items and 4 columns: 5 % 4 = 1, so the result is
				// 5 / 4 + 1 = 2 rows.
				int countNum = eachItem.Value % G_childItemLayoutColumn == 0 ? eachItem.Value / G_childItemLayoutColumn : eachItem.Value / G_childItemLayoutColumn + 1 ;
				
				var itemGOB =  G_EDropDownCenterContetn_GOb.transform.Find("Group_"+eachItem.Key).gameObject;
				// With the default itemHeight 30 and itemInterval 5, 2 rows give (30 + 5) * 2 * 2
				// = 140. beforeHeight accumulates these heights so each group sits directly below
				// the previous one.
				float targetHeight =  (itemHeight + itemInterval) * 2 * countNum;
				itemGOB.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, beforeHeight, targetHeight);
				RectTransform itemContent = itemGOB.transform.Find("itemContent").gameObject.GetComponent<RectTransform>();
				
				// The item area is inset G_ContentListOffsetX from the left and 20 from the top of
				// its group row.
				itemContent.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, G_ContentListOffsetX, G_contentWidth - G_ContentListOffsetX);
				itemContent.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 20f, targetHeight);
				
				itemContent.gameObject.GetComponent<EHorizontalLayout>().ResetLayoutParams(countNum, G_childItemLayoutColumn, itemWidth , itemHeight, 20, 30);
				
				
				beforeHeight += targetHeight;
			}
			
			//Reset Size
			G_EDropDownCenterContetn_GOb.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, G_TopPartHeight, beforeHeight);
			// The bottom bar is placed from the top edge, directly below the center area,
			// replacing the bottom-edge placement from generateDropDownBottomArea. For example,
			// top 50 plus groups of 140 and 70 puts it at 260, and the panel height becomes 310
			// with a bottom of 50.
			if(G_EDropDownBottom_GOb != null)
			{
				G_EDropDownBottom_GOb.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, G_TopPartHeight + beforeHeight, G_BottomPartHeight);
			}
			EDropDownContentGlobal.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, contentPosOffset.y, G_TopPartHeight + beforeHeight + G_BottomPartHeight);
		}
		/// <summary>
		/// Called by the catcher and by OK with this component's GameObject. It moves the panel
		/// back under referRectTransform if it was reparented, switches off an EToggle on go, then
		/// animates the close.
		/// </summary>
		public void OnClickClose(GameObject go)
		{
			
			if(EDropDownContentGlobal != null)
			{
				if(!EDropDownContentGlobal.transform.IsChildOf(referRectTransform))
				{
					EDropDownContentGlobal.GetComponent<RectTransform>().SetParent(referRectTransform);
				}
				if(go.GetComponent<EToggle>() != null)
				{
					go.GetComponent<EToggle>().isOn = false;
				}

				// Squashes the panel to zero height over 0.2 seconds. On completion it hides the
				// panel and restores full scale, so the next InitializeDropDown shows it at normal
				// size.
				EDropDownContentGlobal.transform.DOScale(new Vector3(1, 0, 1), 0.2f).OnComplete(()=>
				                                                                                {
					EDropDownContentGlobal.gameObject.SetActive(false);
					EDropDownContentGlobal.transform.localScale = Vector3.one;
				});
			}
		}

		/// <summary>
		/// Same end state as the close animation's completion, but immediate.
		/// </summary>
		private void HideDropDownContent()
		{
			EDropDownContentGlobal.gameObject.SetActive(false);
			EDropDownContentGlobal.transform.localScale = Vector3.one;
		}

		/// <summary>
		/// The top bar and the title are created only when missing and needed. When
		/// G_NeedTopBar_bool is false, an existing bar is only deactivated. The title is created
		/// with default text "Title", size 24 and white color, and is inset 30 from the left.
		/// </summary>
		private void generateDropDownTopArea(RectTransform DropDownFirstHierachy)
		{
			if(G_EDropDownTop_GOb == null && G_NeedTopBar_bool)
			{
				G_EDropDownTop_GOb = new GameObject ("G_EDropDownTop_GOb"); 
				G_EDropDownTop_GOb.AddComponent<Image>();
				G_EDropDownTop_GOb.GetComponent<Image>().color = new Color(0.12156863f,0.70980394f,0.67058825f);
				SetRectTransformParent(G_EDropDownTop_GOb.GetComponent<RectTransform>(), DropDownFirstHierachy);
			}
			if(G_NeedTopBar_bool)
			{
				G_EDropDownTop_GOb.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, G_contentWidth);
				G_EDropDownTop_GOb.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, G_TopPartHeight);
				
				if(G_EDropDownHeadTitleText == null)
				{
					
					G_EDropDownHeadTitleText = new GameObject ("G_EDropDownHeadTitleText").AddComponent<Text>();
					G_EDropDownHeadTitleText.text = "Title";
					G_EDropDownHeadTitleText.font = CustomFont;
					G_EDropDownHeadTitleText.fontSize = 24;
					G_EDropDownHeadTitleText.alignment = TextAnchor.MiddleLeft;
					G_EDropDownHeadTitleText.color = Color.white;
					SetRectTransformParent(G_EDropDownHeadTitleText.rectTransform, G_EDropDownTop_GOb.GetComponent<RectTransform>());
					G_EDropDownHeadTitleText.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 30, G_contentWidth - 30);
					G_EDropDownHeadTitleText.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, G_TopPartHeight);
				}
			} else
			{
				if(G_EDropDownTop_GOb != null && !G_NeedTopBar_bool)
				{
					G_EDropDownTop_GOb.SetActive(false);
				}
			}
		}
		
		/// <summary>
		/// The bottom bar is anchored to the panel's bottom edge here; AddDropDownItems later
		/// repositions it below the center area. Cancel sits 200 from the right edge and OK sits 50
		/// from it, each 100 wide and 40 tall, 20 below the bar top.
		/// </summary>
		private void generateDropDownBottomArea(RectTransform DropDownFirstHierachy)
		{
			if(G_EDropDownBottom_GOb == null && G_NeedBottomBar_bool)
			{
				G_EDropDownBottom_GOb = new GameObject ("G_EDropDownBottom_GOb"); 
				G_EDropDownBottom_GOb.AddComponent<Image>();
				G_EDropDownBottom_GOb.GetComponent<Image>().color = new Color(0.12156863f,0.70980394f,0.67058825f);
				SetRectTransformParent(G_EDropDownBottom_GOb.GetComponent<RectTransform>(), DropDownFirstHierachy);
			}
			if(G_NeedBottomBar_bool)
			{
				G_EDropDownBottom_GOb.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, G_contentWidth);
				G_EDropDownBottom_GOb.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0, G_BottomPartHeight);
				
				
				if(G_CancelBtn == null)
				{
					if(butnPrefab != null)
					{
						// Clones are activated because the prefab itself may be stored inactive.
						G_CancelBtn = GameObject.Instantiate(butnPrefab.gameObject).GetComponent <Button>() ;
						G_CancelBtn.gameObject.SetActive(true);
					}else
					{
						G_CancelBtn = new GameObject("G_CancelBtn").gameObject.AddComponent <Button>();
						G_CancelBtn.GetComponent <Button>().targetGraphic = G_CancelBtn.gameObject.AddComponent<Image>();
					}
					SetRectTransformParent(G_CancelBtn.GetComponent<RectTransform>(), G_EDropDownBottom_GOb.GetComponent<RectTransform>());
					G_CancelBtn.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 20, 40);
					G_CancelBtn.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 200, 100);
				}
				
				if(G_OkBtn == null)
				{
					if(butnPrefab != null)
					{
						G_OkBtn = GameObject.Instantiate(butnPrefab.gameObject ).GetComponent <Button>();
						G_OkBtn.gameObject.SetActive(true);
					}else
					{
						G_OkBtn =  new GameObject("G_OkBtn").gameObject.AddComponent <Button>();
						G_OkBtn.GetComponent <Button>().targetGraphic = G_OkBtn.gameObject.AddComponent<Image>();
					}

					SetRectTransformParent(G_OkBtn.GetComponent<RectTransform>(), G_EDropDownBottom_GOb.GetComponent<RectTransform>());
					G_OkBtn.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 20, 40);
					G_OkBtn.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 50, 100);
				}
				// Rebinding on every call keeps a single handler per button.
				G_CancelBtn.GetComponent <Button>().onClick.RemoveAllListeners(); 
				G_CancelBtn.GetComponent <Button>().onClick.AddListener( OnClickCancelBtn );

				G_OkBtn.GetComponent <Button>().onClick.RemoveAllListeners(); 
				G_OkBtn.GetComponent <Button>().onClick.AddListener( OnClickOkBtn );
			} 
			else
			{
				if(G_EDropDownBottom_GOb != null && !G_NeedBottomBar_bool)
				{
					G_EDropDownBottom_GOb.SetActive(false);
				}
			}
		}
		/// <summary>
		/// Places the center area under the top bar with a fixed height of 200 until
		/// AddDropDownItems sets the real height.
		/// </summary>
		private void generateDropDownCenterContent(RectTransform DropDownFirstHierachy, float widthRatio ,float FromheightRatio ,float heightRatio)
		{
			if(G_EDropDownCenterContetn_GOb == null)
			{
				G_EDropDownCenterContetn_GOb = new GameObject ("G_EDropDownCenterContetn_GOb"); 
				G_EDropDownCenterContetn_GOb.AddComponent<Image>();
				G_EDropDownCenterContetn_GOb.GetComponent<Image>().color = Color.grey;

				SetRectTransformParent(G_EDropDownCenterContetn_GOb.GetComponent<RectTransform>(), DropDownFirstHierachy);
			}
			G_EDropDownCenterContetn_GOb.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, G_contentWidth);
			G_EDropDownCenterContetn_GOb.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, G_TopPartHeight ,200);
			
		}
		/// <summary>
		/// title
		/// </summary>
		public void SetTitle(string title)
		{
			// Unity's object test also skips a title whose object was destroyed. Without a top bar
			// no title exists, so the call does nothing.
			if(G_EDropDownHeadTitleText)
			{
				G_EDropDownHeadTitleText.text = title;
			}
		}
		/// <summary>
		/// Editor test: three items, each in its own group. The constructor argument order matches
		/// IniDropDown, so each item is shown checked but disabled; it ends up unchecked and not
		/// interactable.
		/// </summary>
		[ContextMenu("New DropDown")]
		public void EditorGenerateDropDown()
		{
			List<DropDownListItem> list = new List<DropDownListItem>();
			list.Add(new DropDownListItem("apple",true,0,false,false));
			list.Add(new DropDownListItem("orange",true,1,false,false));
			list.Add(new DropDownListItem("meat",true,2,false,false));
			
			IniDropDown(list, 0, null, Color.black, Color.gray, Color.black, Color.gray);
		}
		/// <summary>
		/// Colors are stored before the build because AddDropDownItems reads them. The ID and
		/// callback are stored after it; this still works because each toggle listener reads
		/// eDropDownChangeItemCallBack and EDropDownID only when it fires.
		/// </summary>
		public void IniDropDown(List<DropDownListItem> list, int id, EDropDownChangeItemCallBack callback ,Color fontNormalColor, Color fontDisableColor, Color IconNormalColor, Color IconDisableColor )
		{
			FontDisableColor = fontDisableColor;
			FontNormalColor = fontNormalColor;
			this.IconDisableColor = IconDisableColor;
			this.IconNormalColor = IconNormalColor;
			List<DropDownListItem> list2 = new List<DropDownListItem>();
			
			for (int i = 0; i < list.Count; i++)
			{
				
				// Builds fresh DropDownListItem objects from the caller's fields, so the dropdown
				// does not work on the caller's item instances.
				list2.Add(new DropDownListItem( list[i].name, list[i].isShowItem, list[i].groupID, list[i].isEnable, list[i].isShowIcon));
				
			}
			
			isNotAllowMultipleChoice = false;
			
			InitializeDropDown(list2);
			
			EDropDownID = id;
			eDropDownChangeItemCallBack = callback;
		}
		
		/// <summary>
		/// Turns back on every enabled item that is off, without closing the panel. Each item
		/// switched on this way sends one callback with isCheck true.
		/// </summary>
		public void OnClickCancelBtn(){
			
			for (int i = 0; i < G_listAllItems.Count; i++)
			{
				if(!G_listAllItems[i].tog.isOn)
				{
					G_listAllItems[i].tog.isOn = true;
				}
			}
		}
		
		public void OnClickOkBtn(){
			OnClickClose(this.gameObject);
		}
		
		/// <summary>
		/// After SetParent, the scale is reset to one so that items match their new parent's scale.
		/// </summary>
		private void SetRectTransformParent(RectTransform child, RectTransform parent){
			
			child.SetParent(parent);
			child.localScale = Vector3.one;
			
		}

		private Text AddChildText(RectTransform parent){
			GameObject childObj = new GameObject("Text");
			childObj.AddComponent<Text>();
			SetRectTransformParent(childObj.GetComponent<RectTransform>(), parent);

			return childObj.GetComponent<Text>();
		}

		private Image AddChildImage(RectTransform parent){
			GameObject childObj = new GameObject("Image");
			childObj.AddComponent<Image>();
			SetRectTransformParent(childObj.GetComponent<RectTransform>(), parent);

			return childObj.GetComponent<Image>();
		}

		/// <summary>
		/// The toggle is created without a check graphic; applyForResource assigns the background
		/// image to it afterward.
		/// </summary>
		private Toggle AddChildToggle(RectTransform parent){
			GameObject childObj = new GameObject("Toggle");
			childObj.AddComponent<Toggle>();
			SetRectTransformParent(childObj.GetComponent<RectTransform>(), parent);

			return childObj.GetComponent<Toggle>();
		}

		/// <summary>
		/// Pools: FirstHierarchyContent holds group rows and SecondHierarchyItem holds single
		/// items. Both are filled by GiveBackResource and drained by applyForResource.
		/// </summary>
		public LinkedList<GameObject> FirstHierarchyContent = new LinkedList<GameObject>(); 
		public LinkedList<GameObject> SecondHierarchyItem = new LinkedList<GameObject>(); 
		/// <summary>
		/// id 1 gives a group row and id 2 gives an item; any other id returns null. Objects are
		/// added at the front of a pool and taken from the back, so the earliest returned is reused
		/// first. The result is activated before it is returned.
		/// </summary>
		public GameObject applyForResource(int id)
		{
			GameObject tempGameObject =  null;
			if(id == 1)
			{
				if(FirstHierarchyContent.Count > 0)
				{
					lock(FirstHierarchyContent)
					{
						tempGameObject = FirstHierarchyContent.Last.Value;
						FirstHierarchyContent.RemoveLast();
					}
				}else{
					// A new group row gets an "icon" child at left 20 with size 40, and an
					// "itemContent" child with its image disabled that carries the
					// EHorizontalLayout used for its items.
					tempGameObject = new GameObject("Group");
					tempGameObject.AddComponent<Image>();
					//Init
					
					Image iconImage = AddChildImage(tempGameObject.GetComponent<RectTransform>());
					iconImage.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 20, 40);
					iconImage.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 10, 40);
					iconImage.gameObject.name = "icon";
					
					Image itemContent = AddChildImage(tempGameObject.GetComponent<RectTransform>());
					itemContent.enabled = false;
					itemContent.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 100, G_contentWidth - 100);
					itemContent.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, 40);
					itemContent.gameObject.name = "itemContent";
					itemContent.gameObject.AddComponent<EHorizontalLayout>();
				}
			}else if(id == 2)
			{
				if(SecondHierarchyItem.Count > 0)
				{
					lock(SecondHierarchyItem)
					{
						tempGameObject = SecondHierarchyItem.Last.Value;
						SecondHierarchyItem.RemoveLast();
					}
				}else
				{
					if(itemPrefab != null)
					{
						tempGameObject = GameObject.Instantiate(itemPrefab);
						tempGameObject.AddComponent<DropDownShowSingleItem>().SetDropDownShowSingleItem(tempGameObject.transform.Find("Toggle").GetComponent<Toggle>(), 
						                                                                                tempGameObject.transform.Find("Toggle").Find ("Label").gameObject.GetComponent<Text>(), 
						                                                                                tempGameObject.transform.Find("Icon").GetComponent<Image>());
						
					}else
					{
						// Without a prefab, an item is built from a background image, a label, a
						// toggle that uses the background as its check graphic, and an "Icon"
						// image. The component is attached directly, so the name lookups used for
						// prefab items are not needed.
						tempGameObject = new GameObject("item");
						tempGameObject.AddComponent<Image>();
						Image background = AddChildImage(tempGameObject.GetComponent<RectTransform>());
						Text label = AddChildText(tempGameObject.GetComponent<RectTransform>());
						Toggle childToggle = AddChildToggle(tempGameObject.GetComponent<RectTransform>());

						background.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, 40);
						background.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, 40);

						label.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 50, 120);
						label.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, 40);

						childToggle.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 200, 80);
						childToggle.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, 40);
						childToggle.graphic = background;

						Image icon = AddChildImage(tempGameObject.GetComponent<RectTransform>());
						icon.gameObject.name = "Icon";
						tempGameObject.AddComponent<DropDownShowSingleItem>().SetDropDownShowSingleItem(childToggle, label, icon);

					}
				}
			}
			if(tempGameObject)
			{
				tempGameObject.SetActive(true);
			}
			return tempGameObject;
		}
		/// <summary>
		/// Returned objects are deactivated but keep their parent. Any id other than 1 or 2 only
		/// deactivates the object.
		/// </summary>
		public void GiveBackResource(int id, GameObject discardGameObjcet)
		{
			if(id == 1)
			{
				FirstHierarchyContent.AddFirst(discardGameObjcet);
			}else if(id == 2)
			{
				SecondHierarchyItem.AddFirst(discardGameObjcet);
			}
			discardGameObjcet.SetActive(false);
		}
		/// <summary>
		/// For id 1, moves every pooled row under this object so the rows leave the center area.
		/// Their pooled items stay under the rows' item areas until they are taken again.
		/// </summary>
		public void GiveBackResourceFinish(int id)
		{
			if(id == 1)
			{
				foreach (var eachData in FirstHierarchyContent) 
				{
					
					eachData.transform.SetParent(this.gameObject.transform);
				}
			}
		}
	}
}
