/*
 * Drives swing playback for a web-hosted player. WebPlayerInitOver must run first, since
 * SetChangeView does nothing until isInitOver is set. SetChangeView maps a numeric string to a
 * view type and switches pages. Review and Compare set the view, then SetPlayInfo opens a progress
 * window and starts DownLoadPlayerData, which fetches one swing or two '&'-separated swings. For
 * each swing, SwingDataDownLoad_impl posts the id, follows the URLs in the JSON reply, and decodes
 * the swing and radar payloads. It reports a status code and passes the results to
 * OnDownLoadFinished, which times the frames and assigns them to player 1 or 2.
 */
using Client.Utils;
using zalroVex.Data;
using MiniJSON;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using zalroVex.Utls;
using Client.MiniJson.Extension;

public class WebPlayerPlugin : MonoSingleton<WebPlayerPlugin>
{
	/// <summary>
	/// Endpoint that receives the swing id; SetUrl replaces it.
	/// </summary>
	public string DOWNURL = "http://192.168.2.220:8080/myswservice/client/loadSwingData";

	/// <summary>
	/// Set only by WebPlayerInitOver; SetChangeView ignores calls until then.
	/// </summary>
	public bool isInitOver = false;

	/// <summary>
	/// Looked up once on demand and then reused.
	/// </summary>
	zalroVex.UI.Pad.ShowBodySettingController settingController;

	/// <summary>
	/// An unparseable type yields 0. Review passes "1" and Compare passes "2". Switching to a
	/// different page clears the people first; staying on the current page keeps them.
	/// </summary>
	public void SetChangeView(string type)
	{
		if (isInitOver)
		{
			int typenum = 0;
			int.TryParse(type, out typenum);
			ClientConfig.webViewType = (WebViewType)typenum;
			if (ClientConfig.webViewType == WebViewType.SwingReview)
			{
				if (MonoSingleton<zalroVex.UI.Pad.MainUIContext>.Instance.currentPage != zalroVex.UI.Pad.PageType.Review)
				{
					MonoSingleton<PeopleMag>.Instance.Clear();
					MonoSingleton<zalroVex.UI.Pad.MainUIContext>.Instance.currentPage = zalroVex.UI.Pad.PageType.Review;
				}
			}
			else if (ClientConfig.webViewType == WebViewType.SwingCompare)
			{
				if (MonoSingleton<zalroVex.UI.Pad.MainUIContext>.Instance.currentPage != zalroVex.UI.Pad.PageType.Compare)
				{
					MonoSingleton<PeopleMag>.Instance.Clear();
					MonoSingleton<zalroVex.UI.Pad.MainUIContext>.Instance.currentPage = zalroVex.UI.Pad.PageType.Compare;
				}
			}

			// The data type is changed only when it is neither swing kind. Other user types leave
			// it unchanged.
			if(MonoSingleton<zalroVex.UI.Pad.MainUIContext>.Instance.CurrentOpenDataType != zalroVex.UI.Pad.OpenDataType.Swing && MonoSingleton<zalroVex.UI.Pad.MainUIContext>.Instance.CurrentOpenDataType != zalroVex.UI.Pad.OpenDataType.Swing_Softball)
			{
				if (Base.It.ConfigData.userType == zalroVex.UserType.Student)
				{
					MonoSingleton<zalroVex.UI.Pad.MainUIContext>.Instance.CurrentOpenDataType = zalroVex.UI.Pad.OpenDataType.Swing;
				}
				else if (Base.It.ConfigData.userType == zalroVex.UserType.Student_Softball)
				{
					MonoSingleton<zalroVex.UI.Pad.MainUIContext>.Instance.CurrentOpenDataType = zalroVex.UI.Pad.OpenDataType.Swing_Softball;
				}
			}
		
			if (settingController == null)
			{
				GameObject obj = Singleton<ApplicationUI>.Instance.getWindowObject (WINDOWOBJECT_TYPE.IP_SETTINGSWINDOW);
				if (obj != null) 
				{
					settingController = obj.GetComponent<zalroVex.UI.Pad.ShowBodySettingController> ();
				}
			}
			// Closes the settings window if it is showing, then always closes the progress window.
			if (settingController != null && settingController.gameObject.activeSelf == true)
			{
				settingController.Close ();
			}
			Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW_START, SHOW_EFFECT.ZOOM, true);
		}
	}

	public void SetUrl(string url)
	{
		DOWNURL = url;
	}

    public delegate void DownLoadCallBack(int playerId, HitConfigData _hitConfigData, SwingClubData _swingClubData, RadarRealData _radarDataInfo);

    public void Review(string swingID)
    {
        // The view type must be set before SetPlayInfo, because DownLoadPlayerData branches on
        // ClientConfig.webViewType. Before init, the previous view type decides.
        SetChangeView("1");
        SetPlayInfo(swingID);
    }

    public void Compare(string swingID)
    {
        SetChangeView("2");
        SetPlayInfo(swingID);
    }

    //外部调用
	public void SetPlayInfo(string swingid)
	{
		// Opens the progress window that DownLoadPlayerData closes when it finishes.
		MonoSingleton<PeopleMag>.Instance.Clear();
		Singleton<ApplicationUI>.Instance.openWindowObject <zalroVex.UI.Pad.ProgressBarUI>(
			WINDOWOBJECT_TYPE.PROGRESSWINDOW_START, SHOW_EFFECT.ZOOM, true,false
		);
		StartCoroutine(DownLoadPlayerData(swingid));
    }

	public IEnumerator DownLoadPlayerData(string swingid)
	{
		// Status codes from SwingDataDownLoad_impl: -1 means the id request failed or the reply
		// had no swingdata_url; -2 means the swing payload failed or was too small; -3 means the
		// radar download failed. Only -1 and -2 show a prompt.
		if (ClientConfig.webViewType == WebViewType.SwingReview)
		{
			CoroutineParam param = new CoroutineParam();
			// Yielding the Coroutine handle waits for the download to finish, so param is set
			// before it is checked.
			yield return SwingDataDownLoad(1, DOWNURL, swingid, OnDownLoadFinished, param);
			if ((int)(param.param) == -1 || (int)(param.param) == -2)
			{
                Debug.LogError("下载失败. " + ((int)(param.param)));
                Singleton<PromptManager>.Instance.ShowPrompt(5051);
			}
			Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW_START, SHOW_EFFECT.ZOOM, true);
		}
		else if (ClientConfig.webViewType == WebViewType.SwingCompare)
		{
			// Example: "a&b" loads a as player 1 and then b as player 2. "a" alone loads only
			// player 1, and "a&b&c" ignores c.
			string[] swings = swingid.Split('&');
			// Split always returns at least one element, so this test is always true. A second
			// swing is loaded only when the ID string holds a '&'.
			if (swings != null && swings.Length > 0)
			{
				CoroutineParam param1 = new CoroutineParam();
				yield return SwingDataDownLoad(1, DOWNURL, swings[0], OnDownLoadFinished, param1);
				if ((int)(param1.param) == -1 || (int)(param1.param) == -2)
				{
                    Debug.LogError("下载失败. " + ((int)(param1.param)));
                    Singleton<PromptManager>.Instance.ShowPrompt(5052);
					Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW_START, SHOW_EFFECT.ZOOM, true);
					yield break;
				}
				if (swings.Length < 2)
				{
					Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW_START, SHOW_EFFECT.ZOOM, true);
					yield break;
				}
				CoroutineParam param2 = new CoroutineParam();
				// Yielding the IEnumerator directly also runs it to completion before the check
				// below.
				yield return SwingDataDownLoad_impl(2, DOWNURL, swings[1], OnDownLoadFinished, param2);
				if ((int)(param2.param) == -1 || (int)(param2.param) == -2)
				{
                    Debug.LogError("下载失败. " + ((int)(param2.param)));
                    Singleton<PromptManager>.Instance.ShowPrompt(5053);
					Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW_START, SHOW_EFFECT.ZOOM, true);
					yield break;
				}
			}

			Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW_START, SHOW_EFFECT.ZOOM, true);
		}

	}

	/// <summary>
	/// With no swing data, it returns before any player is set up. Swing data is built only after
	/// _hitConfigData in the download path, so past this point _hitConfigData is non-null there.
	/// </summary>
	public void OnDownLoadFinished(int playerId, HitConfigData _hitConfigData, SwingClubData _swingClubData, RadarRealData _radarDataInfo)
	{
		if (_swingClubData == null)
            return;

		//版本修改
		if (Base.It.ConfigData.enableAdjustImpactHandData)
		{
			// Exceptions from the adjustment are swallowed, and playback continues with whatever
			// state the data is left in.
			try
			{
				_swingClubData.AdjustImpactHandData();
			}
			catch (System.Exception)
			{
			}
		}

		for (int i=0; i<_swingClubData.hitData.Count; i++)
		{
			_swingClubData.hitData[i].totalIndex = i;
			// Frame time is i / (BaseFrameCountPerSecond × insertFrameCount) in float math.
			// Example: with 60 and 2, frame 30 lands at 0.25 s.
			_swingClubData.hitData[i].time = i * 1.0f / (Base.It.ConfigData.BaseFrameCountPerSecond * Base.It.ConfigData.insertFrameCount);
			if(Base.It.ConfigData.enableAdjustSwingData && _swingClubData.modelType != EnumModelType.KinematicSequence)
				SwingHitDataQueue.adjustIKSwingDataByClubPosition(_swingClubData.hitData[i], _swingClubData.userInfo, _swingClubData.hitData[i].skeletonsData[21].position);   
		}
		
		if (playerId == 1)
		{
			// The slot is selected before writing through PeopleMag.CurrentPeolpe. Both slots play
			// with OpenDataType.Swing, whatever the user type.
			MonoSingleton<PeopleMag>.Instance.SetPeople1();
			if (_hitConfigData != null && _swingClubData != null)
			{
				PeopleMag.CurrentPeolpe.CurrentHitConfigData = _hitConfigData;
				PeopleMag.CurrentPeolpe.CurrentRadarData = _radarDataInfo;
				MonoSingleton<PeopleMag>.Instance.PlaySwingClubData (zalroVex.UI.Pad.OpenDataType.Swing, _swingClubData, null);
			}
		}
		else if (playerId == 2)
		{
			MonoSingleton<PeopleMag>.Instance.SetPeople2();
			if (_hitConfigData != null && _swingClubData != null)
			{
				PeopleMag.CurrentPeolpe.CurrentHitConfigData = _hitConfigData;
				PeopleMag.CurrentPeolpe.CurrentRadarData = _radarDataInfo;
				MonoSingleton<PeopleMag>.Instance.PlaySwingClubData (zalroVex.UI.Pad.OpenDataType.Swing, _swingClubData, null);
			}
		}
		MonoSingleton<zalroVex.UI.Pad.SettingControlProcess>.Instance.RefreshSettingOptionByHistoryData (zalroVex.UI.Pad.OpenDataType.Swing, _hitConfigData.userInfo);
	}


    /// <summary>
    /// Runs the download as its own coroutine and returns a handle that a caller can yield on.
    /// </summary>
    public Coroutine SwingDataDownLoad(int playerid, string url, string swingid, DownLoadCallBack callback, CoroutineParam param)
    {
        return StartCoroutine(SwingDataDownLoad_impl(playerid, url, swingid, callback, param));
    }

    /// <summary>
    /// resultparam starts at 1 and changes only on the failure paths. A decode that returns null
    /// still leaves 1, with null swing data. The callback runs on every path, possibly with all
    /// nulls.
    /// </summary>
    public IEnumerator SwingDataDownLoad_impl(int playerid, string url, string swingid, DownLoadCallBack callback, CoroutineParam resultparam)
    {
        resultparam.param = 1;
        HitConfigData _hitConfigData = null;
        SwingClubData _swingClubData = null;
        RadarRealData _radarRealData = null;

        CoroutineParam param = new CoroutineParam();
        var dic = new Dictionary<string, string>();
        // The token is sent as an empty string.
        dic.Add("token", string.Empty);
        dic.Add("swing_id", swingid);

        yield return MonoSingleton<WebAccessManager>.Instance.Post(url, dic, null, null, param);

        // WebAccessManager signals failure with a param whose text is "-1".
        if (!param.param.ToString().Equals("-1"))
        {
            string resultText = param.param as String;
            // The reply is parsed with MiniJSON into a dictionary, and the fields are read through
            // the extension getters.
            Dictionary<string, System.Object> resultOjbect = Json.Deserialize(resultText) as Dictionary<string, System.Object>;
            string swingdata_url = resultOjbect.GetString("swingdata_url");
            string radar_url = resultOjbect.GetString("radar_url");
            long create_time = resultOjbect.GetLong("create_time");
            string title = resultOjbect.GetString("title");
            string description = resultOjbect.GetString("description");
            int radar_type = resultOjbect.GetInteger("radar_type");

            // An empty swingdata_url is treated like a failed request (-1).
            if (!string.IsNullOrEmpty(swingdata_url))
            {
                Debug.LogError(string.Format("swingdata_url: " + swingdata_url + "\nradar_url: " + radar_url));
                param.param = 1;
                _hitConfigData = new HitConfigData();
                _hitConfigData.time = Utils.ConvertIntDateTime(create_time);
                _hitConfigData.userInfo = null;
                _hitConfigData.swingDescTitle = title;
                _hitConfigData.swingDesc = description;
                _hitConfigData.radarType = (zalroVex.RadarType)radar_type;

                CoroutineParam loadSwingDataParam = new CoroutineParam();
                yield return MonoSingleton<WebAccessManager>.Instance.Post(swingdata_url, null, null, null, ReturnDataType.Bytes, loadSwingDataParam);
                if (!loadSwingDataParam.param.ToString().Equals("-1"))
                {
                    if (loadSwingDataParam.param != null)
                    {
                        byte[] swingDataResultText = loadSwingDataParam.param as byte[];
                        // Payloads of 100 bytes or fewer count as failure (-2) and are not
                        // decoded.
                        if (swingDataResultText.Length > 100)
                        {
                            Dictionary<string, System.Object> swingDataResultOjbect = null;

                            byte[] bytes = swingDataResultText;
                            Debug.LogError("swingdata bytes lenght : " + bytes.Length);
                            // Decodes the encrypted zipped JSON into a dictionary. Its
                            // DataVersionCode is passed to the data constructor.
                            swingDataResultOjbect = MonoSingleton<FileManager>.Instance.ReadEncryptZipJsonObjectBytes(bytes);
                            if (swingDataResultOjbect != null)
                            {
                                int dataVersionCode = swingDataResultOjbect.GetInteger("DataVersionCode");
                                if (swingDataResultOjbect != null)
                                {
                                    _swingClubData = new SwingClubData(swingDataResultOjbect, dataVersionCode);
                                    if (_swingClubData != null)
                                    {
                                        _hitConfigData.userInfo = _swingClubData.userInfo;
                                    }
                                    else
                                    {
                                        Debug.LogError("swingClubData is null ");
                                    }
                                }
                            }
                            else
                            {
                                Debug.LogError("swingDataResultOjbect is null ");
                            }

                            // Radar data is fetched only after the swing payload passed the size
                            // check. A missing radar_url leaves radar null with status 1. A radar
                            // failure sets -3, but the swing data is still delivered.
                            if (!string.IsNullOrEmpty(radar_url))
                            {
                                CoroutineParam loadRadarDataParam = new CoroutineParam();
                                yield return MonoSingleton<WebAccessManager>.Instance.Post(radar_url, null, null, null, ReturnDataType.Bytes, loadRadarDataParam);
                                if (!loadRadarDataParam.param.ToString().Equals("-1"))
                                {
                                    byte[] bytes1 = loadRadarDataParam.param as byte[];
                                    Debug.LogError("radar bytes lenght : " + bytes1.Length);
                                    Dictionary<string, System.Object> radarResultOjbect = null;
                                    radarResultOjbect = MonoSingleton<FileManager>.Instance.ReadEncryptZipJsonObjectBytes(bytes1);
                                    if (radarResultOjbect != null)
                                    {
                                        int dataVersionCode = radarResultOjbect.GetInteger("DataVersionCode");
                                        if (radarResultOjbect != null)
                                        {
                                            _radarRealData = new RadarRealData(radarResultOjbect, dataVersionCode);
                                        }
                                    }
                                }
                                else
                                {
                                    resultparam.param = -3;
                                }
                            }
                        }
                        else
                        {
                            resultparam.param = -2;
                        }
                    }
                    else
                    {
                        resultparam.param = -2;
                    }
                }
                else
                {
                    resultparam.param = -2;
                }
            }
            else
            {
                resultparam.param = -1;
            }
        }
        else
        {
            resultparam.param = -1;
        }

        // Delivers results on every path, so OnDownLoadFinished must tolerate nulls.
        callback(playerid, _hitConfigData, _swingClubData, _radarRealData);
        yield break;
    }

	/// <summary>
	/// Marks init done, switches to view "1", and notifies the hosting page through
	/// Application.ExternalCall. Unlike SetChangeView, it sets the data type by user type
	/// unconditionally. It then shows the club on the first two people, so G_PeopleList needs at
	/// least two entries.
	/// </summary>
	public void WebPlayerInitOver()
	{
		isInitOver = true;
		SetChangeView ("1");        
		Application.ExternalCall("WebPlayerInitOver");

		if (Base.It.ConfigData.userType == zalroVex.UserType.Student)
		{
			MonoSingleton<zalroVex.UI.Pad.MainUIContext>.Instance.CurrentOpenDataType = zalroVex.UI.Pad.OpenDataType.Swing;
		}
		else if (Base.It.ConfigData.userType == zalroVex.UserType.Student_Softball)
		{
			MonoSingleton<zalroVex.UI.Pad.MainUIContext>.Instance.CurrentOpenDataType = zalroVex.UI.Pad.OpenDataType.Swing_Softball;
		}

		//当前显示
		MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].ShowClub(true);
		MonoSingleton<PeopleMag>.Instance.G_PeopleList[1].ShowClub(true);
		MonoSingleton<CameraMag>.Instance.ShowBodyType = ShowBodyEnum.AllBody;
	}
}
