/*
 * Hosts the pad main screen's panels, each under a fixed anchor, and switches which are visible
 * when the current page changes. Most panels are loaded lazily: the first property access calls
 * ApplicationUI.LoadUI and caches the result in a backing field. The top menu is the exception and
 * is loaded in Start, unless the client type is WEB. The page-changed message is subscribed in
 * Awake and removed in OnDestroy. OnPageChange reads the page from MainUIContext, sets the
 * matching PeopleMag mode, and then shows, hides and refreshes the panels, which loads any that
 * have not been loaded yet.
 */
using Client.Utils;

using PritaTix.client;


using UnityEngine;

namespace zalroVex.UI.Pad
{
	public class MainUI : MonoBehaviour
	{
		public RectTransform anchor_Center;

		public RectTransform anchor_Right;

		public RectTransform anchor_Left;

		public RectTransform anchor_Bottom;

		public RectTransform anchor_Top;

		public RectTransform anchor_Center2;

		/// <summary>
		/// The userUI getter overwrites this with the RectTransform of the snapshot PDF controller
		/// it loads.
		/// </summary>
		public RectTransform anchor_SnanShotMainUI;

		/// <summary>
		/// Set by the userUI getter to the snapshot controller's PDFGraph, after that graph has
		/// been reparented under this object.
		/// </summary>
		public PDFGraph pf;

		/// <summary>
		/// This field is only assigned in Start and is never lazily loaded, so it stays null for
		/// WEB clients.
		/// </summary>
		private TopMenuController _topMenuUI;

		private TopSwitchMenuController _rightUI;

		private ScreenDataUI _screenDataUI;

		private TrainDataUI _trainDataUI;

		private LeftActionUI _leftUI;

		private PlayerUI _playerUI;

		private CameraAreaUI _centerUI;

		private UserController _userUI;

		private HelpPageController _helpUI;

		public TopMenuController topMenuUI
		{
			get
			{
				return this._topMenuUI;
			}
			set
			{
				this._topMenuUI = value;
			}
		}

		public TopSwitchMenuController rightUI
		{
			get
			{
				// The null check doubles as the lazy-load trigger; Unity's overloaded == also
				// reports a destroyed component as null, which causes a reload.
				if (this._rightUI == null)
				{
					this._rightUI = Singleton<ApplicationUI>.Instance.LoadUI<TopSwitchMenuController>(WINDOWOBJECT_TYPE.IP_TOPSWITCHMMENUUI, this.anchor_Right);
				}
				return this._rightUI;
			}
			set
			{
				this._rightUI = value;
			}
		}

		public ScreenDataUI screenDataUI
		{
			get
			{
				if (this._screenDataUI == null)
				{
					// Shares anchor_Right with rightUI and trainDataUI; OnPageChange never touches
					// it.
					this._screenDataUI = Singleton<ApplicationUI>.Instance.LoadUI<ScreenDataUI>(WINDOWOBJECT_TYPE.IP_SCREENDATAUI, this.anchor_Right);
				}
				return this._screenDataUI;
			}
			set
			{
				this._screenDataUI = value;
			}
		}

		public TrainDataUI trainDataUI
		{
			get
			{
				if (this._trainDataUI == null)
				{
					this._trainDataUI = Singleton<ApplicationUI>.Instance.LoadUI<TrainDataUI>(WINDOWOBJECT_TYPE.IP_TRAINDATAUI, this.anchor_Right);
				}
				return this._trainDataUI;
			}
			set
			{
				this._trainDataUI = value;
			}
		}

		public LeftActionUI leftUI
		{
			get
			{
				if (this._leftUI == null)
				{
					this._leftUI = Singleton<ApplicationUI>.Instance.LoadUI<LeftActionUI>(WINDOWOBJECT_TYPE.IP_LEFT, this.anchor_Left);
				}
				return this._leftUI;
			}
			set
			{
				this._leftUI = value;
			}
		}

		public PlayerUI playerUI
		{
			get
			{
				if (this._playerUI == null)
				{
					this._playerUI = Singleton<ApplicationUI>.Instance.LoadUI<PlayerUI>(WINDOWOBJECT_TYPE.IP_PLAYERUI, this.anchor_Bottom);
				}
				return this._playerUI;
			}
			set
			{
				this._playerUI = value;
			}
		}

		public CameraAreaUI centerUI
		{
			get
			{
				if (this._centerUI == null)
				{
					this._centerUI = Singleton<ApplicationUI>.Instance.LoadUI<CameraAreaUI>(WINDOWOBJECT_TYPE.IP_MAINCENTERUI, this.anchor_Center);
				}
				return this._centerUI;
			}
			set
			{
				this._centerUI = value;
			}
		}

		public UserController userUI
		{
			get
			{
				if (this._userUI == null)
				{
					this._userUI = Singleton<ApplicationUI>.Instance.LoadUI<UserController>(WINDOWOBJECT_TYPE.IP_USERUI, this.anchor_Center2);
					// The first access to userUI also loads the snapshot PDF view under this
					// object's own RectTransform. This happens once, because the whole block is
					// skipped after _userUI is set.
					SnapShotPDFController snapShotPDFController = Singleton<ApplicationUI>.Instance.LoadUI<SnapShotPDFController>(WINDOWOBJECT_TYPE.IP_CENTERSNAPSHOT, base.gameObject.GetComponent<RectTransform>());
					this.anchor_SnanShotMainUI = snapShotPDFController.gameObject.GetComponent<RectTransform>();
					// Moves the PDF graph out of the snapshot controller so it becomes a direct
					// child of this object.
					this.anchor_SnanShotMainUI.gameObject.GetComponent<SnapShotPDFController>().pdfGraph.gameObject.transform.SetParent(base.gameObject.transform);
					this.pf = this.anchor_SnanShotMainUI.gameObject.GetComponent<SnapShotPDFController>().pdfGraph;
					// SetParent keeps world transform by default, which can change the local
					// scale. The scale is therefore reset to one after the reparent.
					this.pf.gameObject.GetComponent<RectTransform>().localScale = Vector3.one;
				}
				return this._userUI;
			}
			set
			{
				this._userUI = value;
			}
		}

		public HelpPageController helpUI
		{
			get
			{
				if (this._helpUI == null)
				{
					this._helpUI = Singleton<ApplicationUI>.Instance.LoadUI<HelpPageController>(WINDOWOBJECT_TYPE.IP_HELPUI, this.anchor_Center2);
				}
				return this._helpUI;
			}
			set
			{
				this._helpUI = value;
			}
		}

		private void Awake()
		{
			Messenger.AddListener("m_ui_evt_mainui_current_page_changed", new Callback(this.OnPageChange));
		}

		private void Start()
		{
			if (Singleton<zalroVexClient>.Instance.clientType != EnumClientType.WEB)
			{
				this.topMenuUI = Singleton<ApplicationUI>.Instance.LoadUI<TopMenuController>(WINDOWOBJECT_TYPE.IP_TOPMENU, this.anchor_Top);
			}
		}

		private void OnDestroy()
		{
			// Delegates compare equal by target and method, so this fresh Callback removes the one
			// added in Awake.
			Messenger.RemoveListener("m_ui_evt_mainui_current_page_changed", new Callback(this.OnPageChange));
		}

		public void OnPageChange()
		{
			// Five pages are handled: Users, Swing, Review, Compare and Tutorial. Any other page
			// value leaves every panel as it is.
			PageType currentPage = MonoSingleton<MainUIContext>.Instance.currentPage;
			if (currentPage != PageType.Users)
			{
				if (currentPage != PageType.Swing)
				{
					if (currentPage != PageType.Review)
					{
						if (currentPage != PageType.Compare)
						{
							if (currentPage == PageType.Tutorial)
							{
								// Entering the tutorial resets the sensor manager's last
								// connection status to Unconnect.
								MonoSingleton<SenserManager>.Instance.flag_lastConnectionStatus = EnumConnectionStatus.Unconnect;
								PeopleMag.It.SettingMode();
								this.userUI.gameObject.SetActive(false);
								this.leftUI.gameObject.SetActive(false);
								this.playerUI.gameObject.SetActive(false);
								// This checks the backing field rather than the property, so a
								// right panel that was never loaded is not created just to be
								// destroyed. Only a loaded and enabled one is destroyed and
								// hidden.
								if (this._rightUI != null && this._rightUI.enabled)
								{
									this.rightUI.Destroy();
									this.rightUI.gameObject.SetActive(false);
								}
								this.centerUI.gameObject.SetActive(false);
								this.helpUI.gameObject.SetActive(true);
							}
						}
						else
						{
							// Only the Student and Student_Softball user types set the initial
							// open data type. Every other type keeps the one already set.
							if (Base.It.ConfigData.userType == UserType.Student)
							{
								MonoSingleton<MainUIContext>.Instance.SetInitOpenDataType(OpenDataType.Swing);
							}
							else
							{
								if (Base.It.ConfigData.userType == UserType.Student_Softball)
								{
									MonoSingleton<MainUIContext>.Instance.SetInitOpenDataType(OpenDataType.Swing_Softball);
								}
							}
							// Compare matches Review except that it does not refresh playerUI.
							PeopleMag.It.CompareMode();
							this.userUI.gameObject.SetActive(false);
							this.leftUI.gameObject.SetActive(true);
							this.leftUI.RefreshUI();
							this.playerUI.gameObject.SetActive(true);
							this.rightUI.gameObject.SetActive(true);
							this.rightUI.RefreshUI();
							this.helpUI.gameObject.SetActive(false);
							this.centerUI.gameObject.SetActive(true);
							this.centerUI.RefreshUI();
						}
					}
					else
					{
						if (Base.It.ConfigData.userType == UserType.Student)
						{
							MonoSingleton<MainUIContext>.Instance.SetInitOpenDataType(OpenDataType.Swing);
						}
						else
						{
							if (Base.It.ConfigData.userType == UserType.Student_Softball)
							{
								MonoSingleton<MainUIContext>.Instance.SetInitOpenDataType(OpenDataType.Swing_Softball);
							}
						}
						// Review is the only page that refreshes playerUI after showing it.
						PeopleMag.It.HistoryMode();
						this.userUI.gameObject.SetActive(false);
						this.leftUI.gameObject.SetActive(true);
						this.leftUI.RefreshUI();
						this.playerUI.gameObject.SetActive(true);
						this.playerUI.RefreshUI();
						this.rightUI.gameObject.SetActive(true);
						this.rightUI.RefreshUI();
						this.helpUI.gameObject.SetActive(false);
						this.centerUI.gameObject.SetActive(true);
						this.centerUI.RefreshUI();
					}
				}
				else
				{
					if (Base.It.ConfigData.userType == UserType.Student)
					{
						MonoSingleton<MainUIContext>.Instance.SetInitOpenDataType(OpenDataType.Swing);
					}
					else
					{
						if (Base.It.ConfigData.userType == UserType.Student_Softball)
						{
							MonoSingleton<MainUIContext>.Instance.SetInitOpenDataType(OpenDataType.Swing_Softball);
						}
					}
					// On the Swing page, helpUI is hidden last, after centerUI has been refreshed.
					// Accessing helpUI here loads it if needed.
					PeopleMag.It.RecordingMode();
					this.userUI.gameObject.SetActive(false);
					this.leftUI.gameObject.SetActive(true);
					this.leftUI.RefreshUI();
					this.playerUI.gameObject.SetActive(true);
					this.rightUI.gameObject.SetActive(true);
					this.rightUI.RefreshUI();
					this.centerUI.gameObject.SetActive(true);
					this.centerUI.RefreshUI();
					this.helpUI.gameObject.SetActive(false);
				}
			}
			else
			{
				// The Users page shows only the user panel. The left, player, center and help
				// panels are hidden, and the right panel is destroyed if it is loaded and enabled.
				PeopleMag.It.StudentsMode();
				this.userUI.gameObject.SetActive(true);
				this.leftUI.gameObject.SetActive(false);
				this.playerUI.gameObject.SetActive(false);
				if (this._rightUI != null && this._rightUI.enabled)
				{
					this.rightUI.Destroy();
					this.rightUI.gameObject.SetActive(false);
				}
				this.centerUI.gameObject.SetActive(false);
				this.helpUI.gameObject.SetActive(false);
			}
		}
	}
}
