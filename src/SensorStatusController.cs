/*
 * Shows one sensor's link quality by tinting its icon from the data ratio reported by the sensor
 * manager. The icon is filled once in Start and after that whenever the firmware controller calls
 * Refresh.
 */
using Client.Language;
using Client.Skin;
using Client.Utils;
using zalroVex.Data;
using UnityEngine;
using UnityEngine.UI;

public class SensorStatusController : MonoBehaviour
{
    public SkeletonType skeletonType;
    public Text sensorName;
    public Image sprite;


    // Use this for initialization
    void Start()
    {
        SenserStatusInfo info = SenserManager.Instance.GetSenserStateBySkeletonType(skeletonType);
        if (info != null)
        {
            Refresh(info);
        }
    }

    public void Refresh(zalroVex.Data.SenserStatusInfo info)
    {
        if (sensorName != null)
        {
            // Shows the GameObject's own name, not a value from info.
            sensorName.text = this.name;
        }
        if (sprite != null)
        {
            Color spriteColor =Color.white;
            // Tiers are based on info.dataRatio: 0.01 or below uses the skin's idle colour, above
            // 0.01 up to 0.6 is red, and above 0.6 is green. For example, 0.5 gives red and 0.7
            // gives green. A NaN ratio matches no branch and stays white.
            if (info.dataRatio <= 0.01f)
            {
                spriteColor = SkinManager.instance.GetColorFromExcel("TopMenuUI.Sensors.PeopleSensorPoint");
            }
            else if (info.dataRatio > 0.01f && info.dataRatio <= 0.6f)
            {
                spriteColor = Color.red;
            }
            else if (info.dataRatio > 0.6f && info.dataRatio <= 0.8f)
            {
                spriteColor = Color.green;
            }
            else if (info.dataRatio > 0.8f)
            {
                spriteColor = Color.green;

            }
            sprite.color = spriteColor;
        }
    }
}
