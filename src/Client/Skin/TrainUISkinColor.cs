/*
 * Recolours the Text and the Image on this object, whichever are present, with the RGBA list
 * stored under key, scaled from 0–255 to 0–1. Colouring runs on enable when the training state is
 * not Play, and on every skin-colour message. The message is subscribed in Start and unsubscribed
 * in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Client.Utils;


namespace Client.Skin {
    /// <summary>
    /// 挂载在结果界面与练习界面（除99%的挥杆秀的标题外）的UIText上
    /// </summary>
    public class TrainUISkinColor : MonoBehaviour {
	    public string key;

	    void OnEnable()
	    {
            // During Play the colour is left as it is on enable, but it still changes when the
            // skin message arrives, because Start subscribes regardless of state.
            if (zalroVex.UI.Pad.MainUIContext.Instance.PlayerTrainState != zalroVex.UI.Pad.PlayerTrainState.Play)
	            SetColor();
	    }

		void Start () {
		    Messenger.AddListener ("m_evt_skincolor_changed", SetColor);
		}
	    void OnDestroy()
	    {
	        Messenger.RemoveListener("m_evt_skincolor_changed", SetColor);
	    }


        public void SetColor()
        {
            if (SkinManager.instance == null)
            {
                return;
            }
            SkinManager instance = SkinManager.instance;
            Text lable = GetComponent<Text>();
            if (lable != null)
            {
                List<float> values = instance.GetValue(key);
                if (values != null)
                {
                    try
                    {
                        lable.color = new Color(values[0] / 255, values[1] / 255, values[2] / 255, values[3] / 255);
                    }
                    catch (System.Exception e)
                    {

                    }
                }
            }
            // The Image is checked separately from the Text, so an object that carries both gets
            // the same colour on each.
            Image img = GetComponent<Image>();
            if (img != null)
            {
                List<float> values = instance.GetValue(key);

                if (values != null)
                {
                    try
                    {
                        img.color = new Color(values[0] / 255, values[1] / 255, values[2] / 255, values[3] / 255);
                    }
                    catch (System.Exception e)
                    {

                    }


                }
            }

        }
	}
}
