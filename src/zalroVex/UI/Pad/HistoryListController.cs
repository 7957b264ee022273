/*
 * Lists saved history records for the current open data type (swing, screens or blank) as rows in
 * a grid, and handles the row and header clicks. Start asks DataManager to read the matching list,
 * and each read-end message starts the Refreash coroutine. That coroutine clears the grid, builds
 * one row per record, names each row's GameObject by a sort string, and then orders the grid's
 * children by those names with alternating colors and a last-opened highlight. Swing and blank
 * rows are HitDataUIItem, named by time, player name or club depending on sortType. Screen rows
 * group test records by email and day into TestSortTempObject entries. The message listeners added
 * in Awake are removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using System;
using zalroVex.UI.Pad;
using zalroVex.Data;
using System.IO;
using Client.Skin;
using Client.Utils;
using static Base;


namespace zalroVex.UI.Pad
{
	public class HistoryListController : MonoSingleton<HistoryListController> {
	
		/// <summary>
		/// Title row shown for swing and blank lists and hidden for screen lists;
		/// screensDataTitleObj is its opposite.
		/// </summary>
		public GameObject swingDataTitleObj;
		public GameObject screensDataTitleObj;
	
		/// <summary>
		/// Parent of every row; all ordering, striping and highlighting read its active children.
		/// </summary>
		public GridLayoutGroup grid;
	
		[SerializeField]
		public Image TrackManIcon;
		[SerializeField]
		public Image FlightScopeIcon;
		[SerializeField]
		public Scrollbar mainScroolbar;
	
		/// <summary>
		/// Swing or blank rows built by the last refresh; the single-row delete removes from it,
		/// and the upload handler queues all of it.
		/// </summary>
		public List<HitDataUIItem> hitItemList = new List<HitDataUIItem> ();
		/// <summary>
		/// Rows whose select toggle is on, kept without duplicates by AddSelectList; the
		/// parameterless delete and the upload handler both clear it.
		/// </summary>
		public List<HitDataUIItem> selectItemList = new List<HitDataUIItem> ();
		public readonly List<TestDataUIItem> testDataItemList = new List<TestDataUIItem> ();
		/// <summary>
		/// Chooses which HitDataUIItem string becomes a row's GameObject name, and the ordering
		/// methods sort rows by that name as strings.
		/// </summary>
		private SortType sortType = SortType.Time;
	
		/// <summary>
		/// Unity runs Awake before Start, so these listeners are already in place when Start
		/// requests the read.
		/// </summary>
		public void Awake ()
		{
			// Set database handle event notify
			Messenger.AddListener ("m_evt_hitdataconfiglist_readend", this.OnReadHitDataListEnd);
			Messenger.AddListener ("m_evt_testdataconfiglist_readend", this.OnReadTestDataListEnd);
			Messenger.AddListener ("m_evt_blankdataconfiglist_readend", this.OnReadBlankDataListEnd);
		}
	
		// Use this for initialization
		public void Start ()
		{
			// Any other open data type requests no read, so no read-end message triggers a
			// refresh.
			OpenDataType openDataType = MainUIContext.Instance.CurrentOpenDataType;
			if (openDataType == OpenDataType.Swing || openDataType == OpenDataType.Swing_Softball) {
				zalroVex.Data.DataManager.Instance.ReadHitHistoryConfig ();
			} else if (openDataType == OpenDataType.Screens || openDataType == OpenDataType.Screen_Softball) {
				zalroVex.Data.DataManager.Instance.ReadTestConfigList ();
			} else if (openDataType == OpenDataType.Blank) {
				zalroVex.Data.DataManager.Instance.ReadBlankHistoryConfig ();
			}
			
			// ColorBlock is a struct, so the edited copy has to be assigned back to the scrollbar
			// to take effect.
			var colorBlock = mainScroolbar.colors;
			colorBlock.normalColor = GetColorFromExcel ("Common.PopWndUI.ScrollBarHandle");
			mainScroolbar.colors = colorBlock;
		}
	
		public void OnDestroy ()
		{
			// Removes the same three handlers that Awake added, so the messenger stops calling
			// this destroyed controller.
			Messenger.RemoveListener ("m_evt_hitdataconfiglist_readend", this.OnReadHitDataListEnd);
			Messenger.RemoveListener ("m_evt_testdataconfiglist_readend", this.OnReadTestDataListEnd);
			Messenger.RemoveListener ("m_evt_blankdataconfiglist_readend", this.OnReadBlankDataListEnd);
		}
	
		/// <summary>
		/// All three read-end handlers rebuild in the same way; RefreashIE picks the content from
		/// CurrentOpenDataType, not from which message arrived.
		/// </summary>
		void OnReadTestDataListEnd ()
		{
			Refreash ();
		}
		void OnReadHitDataListEnd ()
		{
			Refreash ();
		}
	
		void OnReadBlankDataListEnd ()
		{
			Refreash ();
		}

		/// <summary>
		/// Opens a swing or blank record; an argument that is not a GameObject does nothing.
		/// LastOpenBlankData is what ReOrderHistoryDataList later matches by swingVersion.id to
		/// highlight a row.
		/// </summary>
		public void OnClickHitDataItem (object obj)
		{
		
			GameObject cliockObj = obj as GameObject;
			if (cliockObj != null) {
			Common.StartCoroutine (ReadSwingData (cliockObj.GetComponent<HitDataUIItem> ().data));
			MainUIContext.Instance.LastOpenBlankData = cliockObj.GetComponent<HitDataUIItem>().data;

			ApplicationUI.Instance.openWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW,SHOW_EFFECT.ZOOM,true,false);
			}
		}
		/// <summary>
		/// Hands the record to PeopleMag for playback, then closes the history window; yield break
		/// ends the coroutine after that single pass.
		/// </summary>
		IEnumerator ReadSwingData (HitConfigData data)
		{
			PeopleMag.Instance.HistoryPlay (data);
		
			ApplicationUI.Instance.closeWindowObject(WINDOWOBJECT_TYPE.IP_HISTORYWINDOW,SHOW_EFFECT.ZOOM,true);
			yield break;
		}
		/// <summary>
		/// AddSelectList runs only if the toggle is on or the row is already selected, so an
		/// unselected row whose toggle is off is ignored.
		/// </summary>
		public void OnClickSelectToggle (object obj)
		{
		
			GameObject cliockObj = obj as GameObject;
			if (cliockObj != null) {
				HitDataUIItem tempHitData = cliockObj.GetComponent<HitDataUIItem> ();
				if (tempHitData.selectToggle.isOn || selectItemList.Contains (tempHitData)) {
					AddSelectList (tempHitData);
				}
			}
		}

		public void OnClickDeleteButton (object obj)
		{
			
			// Marks one record deleted, removes its row, and deletes its data folder.
			GameObject cliockObj = obj as GameObject;
			if (cliockObj != null) {
				HitDataUIItem tempHisItem = cliockObj.GetComponent<HitDataUIItem> ();
				HitConfigData hitData = tempHisItem.data;
				
				//删除此条记录 需要立即同步到云端,需要把本条swingdata的swingversion状态设置为delete
				hitData.swingVersion.IncreaseVersionNumber ();
				hitData.swingVersion.state = SyncDataProcesState.DELETE;
				DataManager.Instance.WriteBlankSwingMapping (hitData);
			
				// The row is deactivated before Destroy because Destroy takes effect later in the
				// frame; getChilidList skips inactive children, so ReOrderHistoryDataList leaves
				// the removed row out of the restriping.
				hitItemList.Remove (tempHisItem);
			
				tempHisItem.gameObject.SetActive (false);
				GameObject.Destroy (tempHisItem.gameObject);
				ReOrderHistoryDataList ();

				// The folder is deleted recursively, and only if it exists, so a record with no
				// folder is still removed from the list.
				string h_c_d = hitData.GetHitConfigFreeDataDir();						
				DirectoryInfo fd = new DirectoryInfo (h_c_d);
				if (fd.Exists)
					fd.Delete(true);							
			}


		}
	
		public void OnClickUpLoadButton ()
		{
		
			// With an empty user token nothing is queued, and the selection is kept.
			if (DataManager.Instance.userToken == string.Empty) {
				return;
			}
		
			// Queues every row in hitItemList, whether selected or not, and passes null for the
			// other two arguments.
			foreach (HitDataUIItem item in this.hitItemList) {
				SyncManager.Instance.AddSyncObject (item.data, null, null);
			}
		
			selectItemList.Clear ();
		
		}
	
		public void OnClickCloseButton ()
		{
		
			ApplicationUI.Instance.closeWindowObject (WINDOWOBJECT_TYPE.IP_HISTORYWINDOW, SHOW_EFFECT.NONE, true);
		}

		/// <summary>
		/// Marks each selected record deleted through WriteSwingMapping. Unlike the single-row
		/// delete, it leaves the rows in the grid and in hitItemList; RefreashIE skips DELETE
		/// records the next time it builds.
		/// </summary>
		public void OnClickDeleteButton ()
		{
			foreach (HitDataUIItem item in selectItemList) {
				HitConfigData hitData = item.data;
				
				//删除此条记录 需要立即同步到云端,需要把本条swingdata的swingversion状态设置为delete
				hitData.swingVersion.IncreaseVersionNumber ();
				hitData.swingVersion.state = SyncDataProcesState.DELETE;
				DataManager.Instance.WriteSwingMapping (hitData);
			}
			selectItemList.Clear();
		}
		
		
		/// <summary>
		/// Clears the first or second person depending on whether the current person IsMain, then
		/// gives that person the clicked row's group. The same group is stored as
		/// LastOpenScreenData for the highlight, and both people have their clubs hidden.
		/// </summary>
		public void OnClickTestDataItem (object obj)
		{
			GameObject cliockObj = obj as GameObject;
			if (cliockObj != null) {
				if (PeopleMag.CurrentPeolpe.IsMain) {
					MonoSingleton<PeopleMag>.Instance.ClearPeople1();
					PeopleMag.CurrentPeolpe.testSortTempObject = cliockObj.GetComponent<TestDataUIItem> ().data;
					MainUIContext.Instance.LastOpenScreenData = cliockObj.GetComponent<TestDataUIItem> ().data;
				} else {
					MonoSingleton<PeopleMag>.Instance.ClearPeople2();
					PeopleMag.CurrentPeolpe.testSortTempObject = cliockObj.GetComponent<TestDataUIItem> ().data;
					MainUIContext.Instance.LastOpenScreenData = cliockObj.GetComponent<TestDataUIItem> ().data;
				}
			
				MonoSingleton<PeopleMag>.Instance.FirstPeople.ShowClub (false);
				MonoSingleton<PeopleMag>.Instance.SecondPeople.ShowClub (false);
			}
		}
		
		/// <summary>
		/// A screen row stands for one email and one calendar day, so every TestConfigData with
		/// that email and day is marked deleted. The grid is then emptied and rebuilt.
		/// </summary>
		public void OnClickDeleteTestDataButton(object obj)
		{
			
			GameObject cliockObj = obj as GameObject;
			if (cliockObj != null) {
				TestDataUIItem item = cliockObj.GetComponent<TestDataUIItem> ();
				TestSortTempObject testSortTempObject = item.data;
				List<TestConfigData> testConfigDataList = DataManager.Instance.TestConfigDataList;

				// date holds the "yyyy-MM-dd" key built in RefreashIE, and Convert.ToDateTime
				// parses it with the current culture.
				DateTime datetime = Convert.ToDateTime (testSortTempObject.date);
				foreach (TestConfigData tempTestConfigData in testConfigDataList) {
					if (tempTestConfigData.time.Year == datetime.Year && tempTestConfigData.time.Month == datetime.Month && tempTestConfigData.time.Day == datetime.Day
						&& tempTestConfigData.userInfo.userBaseInfo.email.Equals (testSortTempObject.email)) {
						tempTestConfigData.testDataVersion.IncreaseVersionNumber ();
						tempTestConfigData.testDataVersion.state = SyncDataProcesState.DELETE;
						DataManager.Instance.WriteTestMapping (tempTestConfigData);
					}
				}

				testDataItemList.Remove (item);
				GameObject.Destroy (item.gameObject);
				// Destroying every child before Refreash means the rebuild starts from an empty
				// grid.
				foreach (Transform child in grid.transform)
					GameObject.Destroy (child.gameObject);
				Refreash ();
			}
		}
		
		/// <summary>
		/// Rebuilds the grid for the data type read on the first line. Yielding a plain value such
		/// as 5 waits one frame before any UI work.
		/// </summary>
		IEnumerator RefreashIE ()
		{
			OpenDataType openDataType = MainUIContext.Instance.CurrentOpenDataType;
			yield return 5;
			if (openDataType == OpenDataType.Swing || openDataType == OpenDataType.Swing_Softball) {
				swingDataTitleObj.gameObject.SetActive (true);
				screensDataTitleObj.gameObject.SetActive (false);


				hitItemList.Clear ();
				Common.ClearChildren (grid);
				
				List<HitConfigData> _swingDataList = DataManager.Instance.HitConfigDataList;
				// SortHistoryDataList orders a copy by time, newest first. The loop below then
				// reorders that copy by swingDataCreateTime, newest first. For create times
				// [1,3,2], pass i=0 swaps to [3,1,2] and pass i=1 swaps to [3,2,1].
				HitConfigData[] _swingDataArray = SortHistoryDataList (_swingDataList);
				
				for (int i = 0; i < _swingDataArray.Length; i++) {
					for (int k = i; k < _swingDataArray.Length; k++) {
						if (_swingDataArray [i].swingDataCreateTime < _swingDataArray [k].swingDataCreateTime) {
							HitConfigData tempHitConfitData = _swingDataArray [i];
							_swingDataArray [i] = _swingDataArray [k];
							_swingDataArray [k] = tempHitConfitData;
						}
					}
				}

				
				for (int i = 0; i < _swingDataArray.Length; i++) {
					HitConfigData data = _swingDataArray [i];

					//如果已经标记删除状态   则不加载到历史数据列表中
					if (data.swingVersion.state == SyncDataProcesState.DELETE)
						continue;

					GameObject go = GameObject.Instantiate (Resources.Load ("Pad/UI/HistoryList/HisDataItem") as GameObject) as GameObject;
					if (go != null) {
						HitDataUIItem item = Common.GetComponet<HitDataUIItem> (go);
						item.init (data, this.gameObject);


						System.DateTime time = data.time;
						// This name is the key that RefreshListByName and ReOrderHistoryDataList
						// sort by.
						if (sortType == SortType.Time) {
							item.gameObject.name = item.getTimeStr;
						} else if (sortType == SortType.Name) {
							item.gameObject.name = item.getPalyerNameStr;
						} else if (sortType == SortType.Club){
							item.gameObject.name = item.getClubStr;
						}




						hitItemList.Add (item);
						Common.AddChild (grid.GetComponent<RectTransform> (), item.GetComponent<RectTransform> ());
						// i counts array positions, DELETE records included. Positions 0 to 5 are
						// added in one frame with a sort at 5, and each later position waits one
						// frame. If the record at position 5 is skipped, that middle sort does not
						// run. The sort after the loop always runs.
						if (i == 5) {
							RefreshListByName();
							ReOrderHistoryDataList ();
						} else if (i > 5) {
							yield return 1;
						}
					
					}
				}
				
				RefreshListByName();
				ReOrderHistoryDataList ();
			} else if (openDataType == OpenDataType.Screens || openDataType == OpenDataType.Screen_Softball) {

				screensDataTitleObj.gameObject.SetActive (true);
				swingDataTitleObj.gameObject.SetActive (false);

				hitItemList.Clear ();
				Common.ClearChildren (grid);
				
				testDataItemList.Clear ();
				Common.ClearChildren (grid);
				
				List<TestConfigData> _testDataList = DataManager.Instance.TestConfigDataList;
				// Walks backward so removing an entry does not skip the next one. It removes
				// records whose userType differs from It.ConfigData.userType from the list that
				// TestConfigDataList returns.
				for (int i = _testDataList.Count - 1; i >= 0; i--) {
					if (_testDataList [i].userInfo.userBaseInfo.userType != It.ConfigData.userType) {
						_testDataList.Remove (_testDataList [i]);
					}
				}
				
				// query holds records that are not deleted, newest first.
				var query = _testDataList.OrderByDescending (d => d.time).
							Where (d => d.testDataVersion.state != SyncDataProcesState.DELETE);
				// Groups the records by email and by day string, and orders the groups by date
				// ascending. Each group becomes a TestSortTempObject whose username starts empty
				// and is filled in the loop below.
				var query2 = query.ToList ().GroupBy (d => new {
					d.userInfo.userBaseInfo.email,
					date = d.time.ToString ("yyyy-MM-dd")
				}, (d) => d)
				.OrderBy (g => g.Key.date).Select (g => new TestSortTempObject (g.Key.email, string.Empty, g.Key.date, "ZalroVex"));
				
				
				TestSortTempObject[] _testDataArray = query2.ToArray ();
				for (int i = 0; i < _testDataArray.Length; i++) {
					string mail = _testDataArray [i].email;
					string time_format_chars = _testDataArray [i].date;

					// Finds the group's records again by email and same day. The newest one
					// supplies the username and lastDataTime.
					var f = from tempTestData in query.ToList ()
								where tempTestData.userInfo.userBaseInfo.email.Equals (mail)
								&& Convert.ToDateTime (tempTestData.time.ToString ("yyyy-MM-dd")) == Convert.ToDateTime (time_format_chars)
							select tempTestData;
					var query3 = f.OrderByDescending (f_d => f_d.time);
					List<TestConfigData> query4 = query3.ToList ();
					TestConfigData tempTestConfigData = query4 [0];

					_testDataArray [i].username = UsersUIUtils.getUserName (tempTestConfigData.userInfo);

					DateTime lastTestDataTime = query3.ToList () [0].time;
					// Each part is subtracted from a ceiling so that later times give smaller
					// strings. For example, month 5 gives "07", day 10 gives "21" and hour 14
					// gives "10". Sorting the key ascending therefore orders by day newest first,
					// then username, then last time newest first, then email.
					string year = string.Format ("{0:D5}", 10000 - lastTestDataTime.Year);
					string month = string.Format ("{0:D2}", 12 - lastTestDataTime.Month);
					string day = string.Format ("{0:D2}", 31 - lastTestDataTime.Day);


					string hour = string.Format ("{0:D2}", 24 - lastTestDataTime.Hour);
					string minute = string.Format ("{0:D2}", 60 - lastTestDataTime.Minute);
					string second = string.Format ("{0:D2}", 60 - lastTestDataTime.Second);

					_testDataArray [i].nameSortKey = string.Format ("{0}_{1}_{2}_{3}", year+"-"+month+"-"+day, UsersUIUtils.getUserName(tempTestConfigData.userInfo), hour+"-"+minute+"-"+second, tempTestConfigData.userInfo.userBaseInfo.email);
					_testDataArray [i].lastDataTime = lastTestDataTime;
				}


				// Reorders the groups by the composite key, replacing the date order set by the
				// grouping query.
				var re_sort_query = _testDataArray.ToList().OrderBy (d => {
					return d.nameSortKey;
				});
				_testDataArray = re_sort_query.ToArray();
				


				for (int i = 0; i < _testDataArray.Length; i++) {
					TestSortTempObject data = _testDataArray [i];
					GameObject go = GameObject.Instantiate (Resources.Load ("Pad/UI/HistoryList/TestHisDataItem") as GameObject) as GameObject;
					if (go != null) {
						TestDataUIItem item = Common.GetComponet<TestDataUIItem> (go);
						item.init (data, this.gameObject);						
	                    // The row name equals nameSortKey, so ReOrderHistoryTestDataList keeps the
	                    // same order.
	                    item.gameObject.name = data.nameSortKey;
						
						testDataItemList.Add (item);
						Common.AddChildRecTransform (grid.GetComponent<RectTransform> (), item.GetComponent<RectTransform> ());
						// Positions 0 to 6 are added in one frame, and each later position waits a
						// frame; the i == 6 branch does nothing.
						if (i == 6) {
							//跟新1frame不能操作完所有节点操作  这样会出现layout问题
						} else if (i > 6) {
							yield return 1;
						}
					}
				}
				
				//跟新1frame不能操作完所有节点操作  这样会出现layout问题
				ReOrderHistoryTestDataList ();
			} else if(openDataType == OpenDataType.Blank){
				swingDataTitleObj.gameObject.SetActive (true);
				screensDataTitleObj.gameObject.SetActive (false);


				hitItemList.Clear ();
				Common.ClearChildren (grid);
				
				List<HitConfigData> _swingDataList = DataManager.Instance.BlankConfigDataList;
				HitConfigData[] _swingDataArray = SortHistoryDataList (_swingDataList);
				
				for (int i = 0; i < _swingDataArray.Length; i++) {
					for (int k = i; k < _swingDataArray.Length; k++) {
						if (_swingDataArray [i].swingDataCreateTime < _swingDataArray [k].swingDataCreateTime) {
							HitConfigData tempHitConfitData = _swingDataArray [i];
							_swingDataArray [i] = _swingDataArray [k];
							_swingDataArray [k] = tempHitConfitData;
						}
					}
				}
				
				
				for (int i = 0; i < _swingDataArray.Length; i++) {
					HitConfigData data = _swingDataArray [i];
					
					//如果已经标记删除状态   则不加载到历史数据列表中
					if (data.swingVersion.state == SyncDataProcesState.DELETE)
						continue;
					
					GameObject go = GameObject.Instantiate (Resources.Load ("Pad/UI/HistoryList/HisDataItem") as GameObject) as GameObject;
					if (go != null) {
						HitDataUIItem item = Common.GetComponet<HitDataUIItem> (go);
						item.init (data, this.gameObject);

						System.DateTime time = data.time;
						if (sortType == SortType.Time) {
							item.gameObject.name = item.getTimeStr;
						} else if (sortType == SortType.Name) {
							item.gameObject.name = item.getPalyerNameStr;
						} else if (sortType == SortType.Club){
							item.gameObject.name = item.getClubStr;
						}
						
						
						
						
						hitItemList.Add (item);
						Common.AddChild (grid.GetComponent<RectTransform> (), item.GetComponent<RectTransform> ());

						if (i == 5) {
							RefreshListByName();
							ReOrderHistoryDataList ();
						} else if (i > 5) {
							yield return 1;
						}
						
					}
				}
				
				RefreshListByName();
				ReOrderHistoryDataList ();
			}
			
		}
		
		public void Refreash ()
		{
			StartCoroutine (RefreashIE ());
		}
		
		/// <summary>
		/// Sorts the active rows by name, stripes them with even rows ItemNormal and odd rows
		/// InnerColor, the opposite of the swing list. It highlights a row whose username, date and
		/// email all match LastOpenScreenData. Every active child must carry a TestDataUIItem.
		/// </summary>
		public void ReOrderHistoryTestDataList ()
		{
			List<Transform> items = getChilidList (grid.gameObject.transform);
			//设置排序
			items.Sort(delegate(Transform t1, Transform t2) {
				return t1.gameObject.name.ToString().CompareTo(t2.gameObject.name.ToString());
			});
			
			for (int i = 0; i < items.Count; i++) {
				items [i].transform.SetSiblingIndex (i);
				if (i % 2 == 0) {
					items [i].gameObject.GetComponent<TestDataUIItem> ().BackGroundUI.color = GetColorFromExcel ("PopWnd.HistoryListWindow.ItemNormal");
				} else {
					items [i].gameObject.GetComponent<TestDataUIItem> ().BackGroundUI.color = GetColorFromExcel ("Common.PopWndUI.InnerColor");
				}
				        
				if (MainUIContext.Instance.LastOpenScreenData != null 
					&& items [i].gameObject.GetComponent<TestDataUIItem> ().data.username == MainUIContext.Instance.LastOpenScreenData.username
					&& items [i].gameObject.GetComponent<TestDataUIItem> ().data.date == MainUIContext.Instance.LastOpenScreenData.date
					&& items [i].gameObject.GetComponent<TestDataUIItem> ().data.email == MainUIContext.Instance.LastOpenScreenData.email) {
					items [i].gameObject.GetComponent<TestDataUIItem> ().setLastOpenedHighLight(true);
				} else {
					items [i].gameObject.GetComponent<TestDataUIItem> ().setLastOpenedHighLight(false);
				}
			}
		}
		
		/// <summary>
		/// Same ordering as the screen version, with even rows InnerColor. A row is highlighted
		/// when its swingVersion.id equals the last opened record's id.
		/// </summary>
		public void ReOrderHistoryDataList ()
		{
			List<Transform> items = getChilidList (grid.gameObject.transform);
			//设置排序
			items.Sort(delegate(Transform t1, Transform t2) {
				return t1.gameObject.name.ToString().CompareTo(t2.gameObject.name.ToString());
			});
			
			for (int i = 0; i < items.Count; i++) {
				items [i].transform.SetSiblingIndex (i);
				if (i % 2 == 0) {
					items [i].gameObject.GetComponent<HitDataUIItem> ().BackGroundUI.color = GetColorFromExcel ("Common.PopWndUI.InnerColor");
				} else {
					items [i].gameObject.GetComponent<HitDataUIItem> ().BackGroundUI.color = GetColorFromExcel ("PopWnd.HistoryListWindow.ItemNormal");
				}

				if (MainUIContext.Instance.LastOpenBlankData != null
					&& items [i].gameObject.GetComponent<HitDataUIItem> ().data.swingVersion.id == MainUIContext.Instance.LastOpenBlankData.swingVersion.id) {
					items [i].gameObject.GetComponent<HitDataUIItem> ().setLastOpenedHighLight(true);
				} else {
					items [i].gameObject.GetComponent<HitDataUIItem> ().setLastOpenedHighLight(false);
				}
			}
		}
		

		
		/// <summary>
		/// Skin values are 0–255 and need at least four entries, in RGBA order. For example,
		/// [255,128,0,255] gives roughly (1, 0.502, 0, 1), and the float division keeps the
		/// fractions.
		/// </summary>
		public Color GetColorFromExcel (string str)
		{
			List<float> fileDate = SkinManager.instance.GetValue (str);
			Color color = new Color (fileDate [0] / 255, fileDate [1] / 255, fileDate [2] / 255, fileDate [3] / 255);
			return color;
		}

		/// <summary>
		/// Renames every active row by the current sortType, then sorts and stripes the rows
		/// without touching the highlight. Every active child must carry a HitDataUIItem.
		/// </summary>
		private void RefreshListByName ()
		{
			List<Transform> items = getChilidList (grid.gameObject.transform);
			for (int i = 0; i < items.Count; i++) {
				HitDataUIItem item = items [i].gameObject.GetComponent<HitDataUIItem> ();

				if (sortType == SortType.Time) {
					item.gameObject.name = item.getTimeStr;
				} else if (sortType == SortType.Name) {
					item.gameObject.name = item.getPalyerNameStr;
				} else if (sortType == SortType.Club){
					item.gameObject.name = item.getClubStr;
				}

			}
			
			items.Sort(delegate(Transform t1, Transform t2) {
				return t1.gameObject.name.ToString().CompareTo(t2.gameObject.name.ToString());
			});
			
			for (int i = 0; i < items.Count; i++) {
				items [i].transform.SetSiblingIndex (i);
				if (i % 2 == 0) {
					items [i].gameObject.GetComponent<HitDataUIItem> ().BackGroundUI.color = GetColorFromExcel ("Common.PopWndUI.InnerColor");
				} else {
					items [i].gameObject.GetComponent<HitDataUIItem> ().BackGroundUI.color = GetColorFromExcel ("PopWnd.HistoryListWindow.ItemNormal");
				}
			}
		}
		
		/// <summary>
		/// Copies the list so the caller's list keeps its order. For each i, a swap happens
		/// whenever time[j] &gt;= time[i], so the result runs newest first. For times [1,3,2], pass
		/// i=0 gives [3,1,2] and pass i=1 gives [3,2,1]. Records with equal times may swap, so
		/// their order is not kept.
		/// </summary>
		private HitConfigData[] SortHistoryDataList (List<HitConfigData> _swingDataList)
		{
			List<HitConfigData> tempDataList = new List<HitConfigData> (_swingDataList);
			for (int i = 0; i < tempDataList.Count; i++) {
				HitConfigData tempResorceData = tempDataList [i];
				for (int j = i; j < tempDataList.Count; j++) {
					System.DateTime t1 = tempDataList [j].time;
					System.DateTime t2 = tempDataList [i].time;
					
					if (t1 >= t2) {
						tempResorceData = tempDataList [j];
						tempDataList [j] = tempDataList [i];
						tempDataList [i] = tempResorceData;
					}
				}
			}
			return tempDataList.ToArray ();
		}
		
		/// <summary>
		/// Removes the item if its toggle is off and it is selected, and adds it if its toggle is
		/// on and it is absent. Any other case changes nothing, so the list never holds duplicates.
		/// </summary>
		public void AddSelectList (HitDataUIItem item)
		{
			if (!item.selectToggle.isOn && selectItemList.Contains (item)) {
				selectItemList.Remove (item);
				return;
			}
			
			if (!selectItemList.Contains (item)) {
				if (item.selectToggle.isOn) {
					selectItemList.Add (item);
				}
			}
		}
		
		/// <summary>
		/// Header toggle handler: a name starting with "1" sorts by name, "2" by time and "3" by
		/// club, and any other name keeps the current sortType. The header needs Toggle and Text
		/// components and a child named "Sort".
		/// </summary>
		public void RefreshDataList (GameObject go)
		{
			bool isOn = go.GetComponent<Toggle> ().isOn;
			if (isOn) {
				if (go.name.StartsWith ("1")) {
					this.sortType = SortType.Name;
					RefreshListByName();
				} else if (go.name.StartsWith ("2")) {
					this.sortType = SortType.Time;
					RefreshListByName();
				} else if (go.name.StartsWith ("3")){
					this.sortType = SortType.Club;
					RefreshListByName();
				}

				go.GetComponent<Text> ().color = GetColorFromExcel ("PopWnd.HistoryListWindow.TitleHighLight");
				go.gameObject.transform.Find ("Sort").gameObject.GetComponent<Image> ().color = GetColorFromExcel ("PopWnd.HistoryListWindow.TitleHighLight");
				go.transform.Find ("Sort").gameObject.GetComponent<Image> ().enabled = true;
			} else {
				go.GetComponent<Text> ().color = GetColorFromExcel ("PopWnd.HistoryListWindow.Title");
				go.transform.Find ("Sort").gameObject.GetComponent<Image>().enabled = false;
			}
		}
		/// <summary>
		/// Returns only children that are active in the hierarchy, so a row already deactivated but
		/// not yet destroyed is excluded.
		/// </summary>
		public List<Transform> getChilidList (Transform parent)
		{
			List<Transform> ret = new List<Transform> ();
			foreach (Transform child in parent) {
				if(child.gameObject.activeInHierarchy)
					ret.Add (child);
			}
			return ret;
		}
	}
	
}
