/*
 * Lets the user pick one of five sensor channels from a dropdown and shows the active channel as a
 * colored icon and label. A dropdown choice goes through OnDropdownChange to one of the
 * OnClickChannel methods, which asks SenserManager to switch frequency. When the channel-changed
 * message arrives, OnSenerChannelChange only sets a flag, and Update then reads the manager's
 * current channel and redraws the icon, label and dropdown selection. Dropdown options are listed
 * in reverse, so index 0 is Channel 5 and index 4 is Channel 1, and the colors in
 * RefreshChannelIconAndText and ChangeColor follow that same order.
 */
using UnityEngine;
using UnityEngine.UI;
using Client.Language;
using Client.Utils;
using System.Collections.Generic;
using System;

namespace zalroVex.UI.Pad
{
    public class ChannelButtonUI : MonoBehaviour {

        public Image ChannelIcon;
        public Text ChannelText;
        public Image cloneImage1;
        
        public Dropdown dropdown;
        /// <summary>
        /// Pending-refresh flag: set by the message handler or by Start, cleared by Update after
        /// redrawing, and checked by OnDropdownChange to ignore selections while a redraw is
        /// pending.
        /// </summary>
        bool hasSenserChannelChanged;


        void Start()
        {
            Messenger.AddListener("m_evt_senser_channel_changed", OnSenerChannelChange);
            hasSenserChannelChanged = false;

            InitialDropItem();

            // When the sensor is already connected, setting the flag makes the first Update draw
            // the current channel instead of leaving the "None" caption set by InitialDropItem.
            if (MonoSingleton<SenserManager>.Instance.currentConnectionStatus == EnumConnectionStatus.Connect)
            {
                hasSenserChannelChanged = true;
            }
        }

        void OnDestroy()
        {
            // Unsubscribes so the messenger no longer calls into this destroyed component.
            Messenger.RemoveListener("m_evt_senser_channel_changed", OnSenerChannelChange);
        }

        /// <summary>
        /// Each OnClickChannel method calls the close handler, which has an empty body, and then
        /// requests one frequency; the new channel reaches the UI only through the channel-changed
        /// message.
        /// </summary>
        public void OnClickChannel1()
        {
            Debug.LogError("OnClickChannel1");
            OnClickCloseChannelUI();
            MonoSingleton<SenserManager>.Instance.SetSensorFrequency(EnumSenserChannel.C_2482);          
        }

        public void OnClickChannel2()
        {
            Debug.LogError("OnClickChannel2");
            OnClickCloseChannelUI();
            MonoSingleton<SenserManager>.Instance.SetSensorFrequency(EnumSenserChannel.C_2402);                     
        }

        public void OnClickChannel3()
        {
            Debug.LogError("OnClickChannel3");
            OnClickCloseChannelUI();
            MonoSingleton<SenserManager>.Instance.SetSensorFrequency(EnumSenserChannel.C_2448);         

        }

        public void OnClickChannel4()
        {
            Debug.LogError("OnClickChannel4");
            OnClickCloseChannelUI();
            MonoSingleton<SenserManager>.Instance.SetSensorFrequency(EnumSenserChannel.C_2475);    
        }

        public void OnClickChannel5()
        {
            Debug.LogError("OnClickChannel5");
            OnClickCloseChannelUI();
            MonoSingleton<SenserManager>.Instance.SetSensorFrequency(EnumSenserChannel.C_2470);       

        }

        public void OnDropdownChange()
        {
                    
            // The flag is still set while RefreshChannelIconAndText writes dropdown.value, so a
            // selection made during that write returns here instead of requesting a frequency
            // again.
            if (hasSenserChannelChanged)
            {
                return ;
            }
            int value = dropdown.value;
            // Indexes follow the reversed option list: value 4 is Channel 1 (C_2482) and value 0
            // is Channel 5 (C_2470); any other value does nothing.
            switch (value)
            {
                case 4:
                    OnClickChannel1();
                    break;
                case 3:
                    OnClickChannel2();
                    break;
                case 2:
                    OnClickChannel3();
                    break;
                case 1:
                    OnClickChannel4();
                    break;
                case 0:
                    OnClickChannel5();
                    break;
                default:
                    break;
            }

        }

        public void OnClickOpenChannelUI()
        {
          
        }

        public void OnClickCloseChannelUI()
        {

        
        }

        void Update()
        {
            if (hasSenserChannelChanged)
            {
                RefreshChannelIconAndText();
                // The flag is cleared only after the refresh, so the guard in OnDropdownChange
                // stays active while the refresh sets dropdown.value.
                hasSenserChannelChanged = false;
            }

        }

        

        private void OnSenerChannelChange()
        {
            hasSenserChannelChanged = true;
        }

        public void RefreshChannelIconAndText()
        {
            // Maps the manager's current channel to a label, a color and the matching reversed
            // dropdown index; dropdown.value is written only when it differs.
            EnumSenserChannel senserChannel = MonoSingleton<SenserManager>.Instance.currentSenserChannel;
            dropdown.RefreshShownValue();
            string text = string.Empty;
            // If the channel matches none of the branches, text stays empty and the icon gets the
            // fully transparent Color.clear.
            Color color = Color.clear;

            if (senserChannel == EnumSenserChannel.C_2482)
            {               
                text = "Channel 1";
                color = Color.green;
                if (dropdown.value != 4)
                {
                    dropdown.value = 4;
                }
            }
            else if (senserChannel == EnumSenserChannel.C_2402)
            {
                text = "Channel 2";
                color = Color.blue;
                if (dropdown.value != 3)
                {
                    dropdown.value = 3;
                }
            }
            else if (senserChannel == EnumSenserChannel.C_2448)
            {
                text = "Channel 3";
                color = Color.yellow;
                if (dropdown.value != 2)
                {
                    dropdown.value = 2;
                }
            }
            else if (senserChannel == EnumSenserChannel.C_2475)
            {
                text = "Channel 4";
                // 135/255 is about 0.529, so this purple has roughly equal red and blue and little
                // green.
                color = new Color(135f / 255, 0.12444445f, 0.5422222f);
                if (dropdown.value != 1)
                {
                    dropdown.value = 1;
                }
            }
            else if (senserChannel == EnumSenserChannel.C_2470)
            {
              
                text = "Channel 5";
                color = Color.white;
                if (dropdown.value != 0)
                {
                    dropdown.value = 0;
                }
            }
            else if (senserChannel == EnumSenserChannel.none)
            {
                text = "none";
               
                color = new Color(197f / 255, 197f / 255, 197f / 255);
                // For no channel, the dropdown index is left unchanged and only the caption is
                // overwritten with "None".
                dropdown.captionText.text = "None";
            }

            SetSpriteColor(color);
            SetChannelText(text);

          
        }

        public void SetSpriteColor(Color _color)
        {
            // Both setters skip the write when the UI reference is not assigned.
            if (ChannelIcon != null)
            {
                ChannelIcon.color = _color;
            }
        }

        public void SetChannelText(string _text)
        {
            if (ChannelText != null)
            {
                ChannelText.text = _text;
            }
        }

        public void InitialDropItem()
        {
            List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();

            // Options are added with Channel 5 first, so list index 4 is Channel 1; only this
            // first option gets the sprite from cloneImage1.
            options.Add(new Dropdown.OptionData(Client.Language.LanguageCommon.GetValue("SenserStatusUI.Channel5"), cloneImage1.sprite));

            options.Add(new Dropdown.OptionData(Client.Language.LanguageCommon.GetValue("SenserStatusUI.Channel4")));

            options.Add(new Dropdown.OptionData(Client.Language.LanguageCommon.GetValue("SenserStatusUI.Channel3")));

            options.Add(new Dropdown.OptionData(Client.Language.LanguageCommon.GetValue("SenserStatusUI.Channel2")));

            options.Add(new Dropdown.OptionData(Client.Language.LanguageCommon.GetValue("SenserStatusUI.Channel1")));
            dropdown.options = options;

            // The caption starts as "None" until a refresh draws the real channel.
            dropdown.captionText.text = "None";


            //鼠标点击调用
            EventTriggerListener.Get(dropdown.gameObject).onClick = OnClikDropDown;


        }

        public void OnClikDropDown(GameObject go)
        {
            // Any exception from tinting the list is caught and discarded, so a failed tint never
            // propagates out of the click.
            try
            {
                ChangeColor(go);

            }
            catch (Exception)
            {

            }

        }

        public void ChangeColor(GameObject go)
        {
            // "Dropdown List" is the child the dropdown creates while its popup is open; if it is
            // absent, nothing is tinted.
            Transform dropdownList = go.transform.Find("Dropdown List");

            Color col = new Color();
            int id = 0;

            if (dropdownList != null)
            {
                Transform content = dropdownList.GetComponent<ScrollRect>().content;
                if (content != null)
                {
                    foreach (Transform item in content)
                    {

                        // Inactive children, such as the hidden item template, are skipped and do
                        // not advance id. The five visible items therefore get white, purple,
                        // yellow, blue and green in option order, matching the icon color of each
                        // channel. Any active item after the fifth keeps green.
                        if (item.gameObject.activeInHierarchy)
                        {
                            if (id == 0)
                                col = Color.white;
                            else if (id == 1)
                                col = new Color(0.51f, 0f, 0.51f);
                            else if (id == 2)
                                col = Color.yellow;
                            else if (id == 3)
                                col = Color.blue;
                            else if (id == 4)
                                col = Color.green;

                            id++;
                            // A missing Toggle raises a NullReferenceException here, which
                            // OnClikDropDown catches.
                            item.gameObject.GetComponent<Toggle>().targetGraphic.color = col;
                        }
                    }
                }
            }
        }
    }
}
