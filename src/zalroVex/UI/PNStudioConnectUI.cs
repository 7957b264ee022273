/*
 * Keeps a dropdown of IP addresses in step with the list published by UtilityThreadManager, and
 * writes the chosen address to SensorConfig.ConnectingPNStudioIP. Start subscribes to
 * IPChangeMethod and copies the current list. Each later change notification replaces the copy and
 * rebuilds the dropdown, preselecting the address saved as PNStudioIP in
 * ClientConfig.programConfig. OnDestroy removes the subscription.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Client.Utils;
using zalroVex;

namespace zalroVex.UI
{
    public class PNStudioConnectUI : MonoBehaviour
    {
        public Dropdown dropDown;
        /// <summary>
        /// Local copy of the addresses, refilled with AddRange on each update, so clearing it never
        /// touches the manager's own list.
        /// </summary>
        private List<string> ip_list = new List<string>();

        // Use this for initialization
        void Start()
        {
            MonoSingleton<UtilityThreadManager>.Instance.IPChangeMethod += OnIPChangedLisenser;
            ip_list.Clear();
            ip_list.AddRange( MonoSingleton<UtilityThreadManager>.Instance.CurrentIPList );

            UpdateDropDown(getLocalIP());
        }

        void OnDestroy() {
            // Unsubscribing keeps the singleton from calling back into a destroyed component.
            MonoSingleton<UtilityThreadManager>.Instance.IPChangeMethod -= OnIPChangedLisenser;
        }

        private List<string> getLocalIP()
        {
            return ip_list;
        }

        private void OnIPChangedLisenser(List<string> _ipList)
        {
            ip_list.Clear();
            ip_list.AddRange(_ipList);

            UpdateDropDown(getLocalIP());
        }

        /// <summary>
        /// The parameter hides the field, but both callers pass getLocalIP(), which is that same
        /// field.
        /// </summary>
        void UpdateDropDown(List<string> ip_list)
        {
            string pNStudioIP = ClientConfig.programConfig.PNStudioIP;
            dropDown.ClearOptions();
            if (ip_list.Count > 0)
            {

                int selectValue = 0;
                List<Dropdown.OptionData> IPs = new List<Dropdown.OptionData>();
                for (int i = 0; i < ip_list.Count; i++)
                {
                    // If the saved address appears more than once, the last match wins. Example:
                    // list [A, B], saved B gives selectValue 1 and connecting IP B.
                    if (ip_list[i].Equals(pNStudioIP))
                    {
                        selectValue = i;
                      SensorConfig.ConnectingPNStudioIP=    ip_list[i];
                    }
                    Dropdown.OptionData item1 = new Dropdown.OptionData(ip_list[i]);
                    IPs.Add(item1);
                }
                // Falls back to the first entry only when no match was found and the connecting IP
                // is still empty. A non-empty value left from an earlier call is kept.
                if (SensorConfig.ConnectingPNStudioIP.Length == 0)
                {
                    SensorConfig.ConnectingPNStudioIP = ip_list[0];
                }
                dropDown.AddOptions(IPs);
                dropDown.value = selectValue;
                // Clearing before adding stops repeated rebuilds from stacking handlers on the
                // same dropdown.
                dropDown.onValueChanged.RemoveAllListeners();
                dropDown.onValueChanged.AddListener((int v) => { OnValueChange(v); });
            }
            else
            {
                // An empty list clears the connecting IP.
                SensorConfig.ConnectingPNStudioIP = ("");
            }
        }

        void OnValueChange(int v)
        {
            // v indexes the options, which were added in ip_list order.
            Dropdown.OptionData dropDownValue = dropDown.options[v];
            print("点击下拉控件的值是..." + dropDownValue.text);
            SensorConfig.ConnectingPNStudioIP = dropDownValue.text;
        }
    }
}
