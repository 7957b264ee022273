/*
 * Drives the radar settings window. Three toggles choose FlightScope, TrackMan or no radar, and
 * each choice fills the host, port and product fields. Stored addresses come from RadarMonitor,
 * with built-in defaults when they are empty. Which toggle means which radar is decided by the
 * first character of the toggle's GameObject name, not its index. submit broadcasts the selection
 * as one comma-separated string and closes the window. Selecting the host or port field opens the
 * on-screen keyboard.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Client.Utils;

namespace zalroVex.UI.Pad
{
public class GolfRadarSetingContr : MonoBehaviour
{
    [SerializeField]
    private InputField HostAdr;
    [SerializeField]
    private InputField PortNo;
    [SerializeField]
    private InputField productType;
    [SerializeField]
    private Toggle[] radarTypes;
    public const string M_UI_EVT_CURRENT_RADARTYPE_CHANGED = "m_ui_evt_current_radartype_changed";

    string FlightIpstr = "FlightIp";
    string FlightPortstr = "FlightPort";
    string TrackManIpstr = "TrackManIp";
    string TrackManPortstr = "TrackManPort";
    /// <summary>
    /// Updated by checkedFlightScope and read by submit. It starts as FlightScope until a toggle is
    /// applied.
    /// </summary>
    RadarType radarType = RadarType.FilghtScope;
    // Use this for initialization
    void Start()
    {
        // A null array skips all setup, including the toggle listeners and keyboard hooks.
        if (radarTypes==null)
        {
            return;
        }
        // isOn is set before any listener is attached, so checkedFlightScope is called directly to
        // fill the fields. At least three toggles are required.
        if (MonoSingleton<RadarMonitor>.Instance.radarType == RadarType.FilghtScope)
        {
            radarTypes[0].isOn = true;
            checkedFlightScope(true, radarTypes[0].gameObject.name);
        }
        else if (MonoSingleton<RadarMonitor>.Instance.radarType == RadarType.TrackMan)
        {
            radarTypes[1].isOn = true;
            checkedFlightScope(true, radarTypes[1].gameObject.name);

        }
        else if (MonoSingleton<RadarMonitor>.Instance.radarType == RadarType.none)
        {
            radarTypes[2].isOn = true;
            checkedFlightScope(true, radarTypes[2].gameObject.name);
        }
        // Unchecking a toggle passes false, which checkedFlightScope ignores, so only the toggle
        // turning on changes the fields.
        radarTypes[0].onValueChanged.AddListener((b1) =>
        {
            checkedFlightScope(b1, radarTypes[0].gameObject.name);
        });
        radarTypes[1].onValueChanged.AddListener((b1) =>
        {
            checkedFlightScope(b1, radarTypes[1].gameObject.name);
        });
        radarTypes[2].onValueChanged.AddListener((b1) =>
        {
            checkedFlightScope(b1, radarTypes[2].gameObject.name);
        });
        EventTriggerListener.Get(PortNo.gameObject).onSelect = selectInput;
        EventTriggerListener.Get(HostAdr.gameObject).onSelect = selectInput;
    }

    /// <summary>
    /// Closes the window without touching the radar connection, unlike CloseWindow, which
    /// disconnects first.
    /// </summary>
    public void CloseWindowIcon()
    {
        KeyBoardManager.instance.callKeyBoardBtn(false);
        Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.IP_SELECTRADARWINDOW, SHOW_EFFECT.ZOOM, true);
    }
    public void CloseWindow()
    {
        MonoSingleton<RadarMonitor>.Instance.disConnectRadar();
        KeyBoardManager.instance.callKeyBoardBtn(false);
        Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.IP_SELECTRADARWINDOW, SHOW_EFFECT.ZOOM, true);


    }


    /// <summary>
    /// Example: a toggle named "2..." selects TrackMan. Any name not starting with "1" or "2"
    /// selects no radar.
    /// </summary>
    public void checkedFlightScope(bool isTrue, string name)
    {
        if (isTrue)
        {
            HostAdr.interactable = true;
            PortNo.interactable = true;
            // The product field stays read-only in every branch; its text is set from the chosen
            // radar.
            productType.interactable = false;
            if (name.StartsWith("1"))
            {
                radarType = RadarType.FilghtScope;
                productType.text = "FlightScope";
                HostAdr.text = MonoSingleton<RadarMonitor>.Instance.FlightScopeIp;
                // An empty stored address falls back to a fixed default. The port uses
                // IsNullOrEmpty for the same fallback.
                if (HostAdr.text == string.Empty)
                {
                    HostAdr.text = "192.168.2.1";
                }
                PortNo.text = MonoSingleton<RadarMonitor>.Instance.FlightScopePort;
                if (string.IsNullOrEmpty(PortNo.text))
                {
                    PortNo.text = "1248";
                }

            }
            else if (name.StartsWith("2"))
            {
                radarType = RadarType.TrackMan;
                productType.text = "TrackMan";
                HostAdr.text = MonoSingleton<RadarMonitor>.Instance.TrackManIp;
                if (HostAdr.text==string.Empty)
                {
                    HostAdr.text = "172.30.20.1";
                }
                PortNo.text = MonoSingleton<RadarMonitor>.Instance.TrackManPort;
                if (string.IsNullOrEmpty(PortNo.text))
                {
                    PortNo.text = "52950";
                }
            }
            else
            {
                // No radar gets fixed placeholder host and port values, and both fields are
                // locked.
                radarType = RadarType.none;
                HostAdr.text = "0.0.0.0";
                HostAdr.text = HostAdr.text;
                PortNo.text = "0000";
                PortNo.text = PortNo.text;
                HostAdr.interactable = false;
                PortNo.interactable = false;
                productType.text = "No Radar";
            }

        }

    }

    public void submit()
    {
        // The payload is "type,host,port,product", with the enum's integer value first and each
        // text field trimmed.
        Messenger<string>.Broadcast(M_UI_EVT_CURRENT_RADARTYPE_CHANGED, ((int)radarType) + "," + HostAdr.text.Trim() + "," + PortNo.text.Trim() + "," + productType.text.Trim(), MessengerMode.DONT_REQUIRE_LISTENER);
        Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.IP_SELECTRADARWINDOW, SHOW_EFFECT.NONE, true);
        KeyBoardManager.instance.callKeyBoardBtn(false);
        // Only the FlightScope address is written back to RadarMonitor. TrackMan values leave only
        // through the broadcast.
        if (radarType == RadarType.FilghtScope)
        {
            MonoSingleton<RadarMonitor>.Instance.FlightScopeIp = HostAdr.text.Trim();     
        }
    }
    public void selectInput(GameObject go)
    {
        KeyBoardManager.instance.callKeyBoardBtn(true, go);
        // The window is moved to local position (0,80,0) while the keyboard is shown; nothing in
        // this class moves it back.
        transform.localPosition = new Vector3(0,80,0);
    }

}
}
