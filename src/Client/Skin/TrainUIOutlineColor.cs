/*
 * Recolours this object's Outline from the active skin when it is enabled outside the Play
 * training state, and again whenever the skin-colour message is broadcast. The listener added in
 * Start is removed in OnDestroy so that destroyed objects are not called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Client.Utils;


namespace Client.Skin {
	/// <summary>
	/// 挂载在结果界面与练习界面（除99%的挥杆秀的标题外）的UIText上
	/// </summary>
	public class TrainUIOutlineColor : MonoBehaviour {
	    public string key;

	    void OnEnable(){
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


	    public void SetColor() {
            if (SkinManager.instance == null)
            {
                return;
            }
            Outline lable = GetComponent<Outline>();
            if (lable != null)
            {
                List<float> values = SkinManager.instance.GetValue(key);
                if (values != null)
                {
                    try
                    {
                        // Channels are stored as 0–255, so 255,128,0,255 becomes (1, 0.502, 0, 1).
                        // A list with fewer than four entries throws and is caught, and the
                        // previous colour stays.
                        lable.effectColor = new Color(values[0] / 255, values[1] / 255, values[2] / 255, values[3] / 255);
                    }
                    catch (System.Exception e)
                    {

                    }
                }
            }
        }
	}
}
