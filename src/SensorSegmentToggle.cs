/*
 * Passes its SensorID and label text to the backup-sensor controller, but only when the toggle
 * changes to on.
 */
using UnityEngine;
using UnityEngine.UI;
using Client.Utils;

public class SensorSegmentToggle : MonoBehaviour {

    public int SensorID;

    public Text sensorName;

    public void onValueChanged()
    {
        Toggle tog = GetComponent<Toggle>();
        if ( tog.isOn ) {
            MonoSingleton<BackupSensorStepsController>.Instance.SetNewSennsorID( SensorID, sensorName.text );
        }
    }

}
