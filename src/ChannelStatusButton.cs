/*
 * Shows the state of one channel button and reports a click to BackupSensorStepsController through
 * SetChannel. Start finds the button's channel in a fixed channel list and uses that position to
 * pick a color; a channel missing from the list uses the first color. SetStatusActive shows that
 * color when active and grey otherwise.
 */
using Client.Utils;
using zalroVex.UI;
using UnityEngine;
using UnityEngine.UI;

public class ChannelStatusButton : MonoBehaviour
{
    private static readonly EnumSenserChannel[] sensorChannels = new EnumSenserChannel[] { EnumSenserChannel.C_2482, EnumSenserChannel.C_2402, EnumSenserChannel.C_2448, EnumSenserChannel.C_2475, EnumSenserChannel.C_2470 };
    /// <summary>
    /// Parallel to sensorChannels: the color at index i belongs to the channel at index i.
    /// </summary>
    private static readonly Color[] sensorColors = new Color[] { new Color( 0f, 1f, 0f ), new Color( 0f, 0f, 1f ), new Color( 1f, 235f / 255f, 4f / 255f ), new Color( 130f / 255f, 0, 130f / 255 ), new Color( 1f, 1f, 1f ) };
    public EnumSenserChannel Channel;
    public Image Status;
    public Text ChannelName;
    private int ColorIdx = 0;
    // Use this for initialization
    void Start()
    {
        for ( int i = 0; i < sensorChannels.Length; i++ ) {
            if ( sensorChannels[i] == Channel ) {
                ColorIdx = i;
                break;
            }
        }
    }

    public void SetStatusActive( bool active )
    {
        if ( active ) {
            Status.color = sensorColors[ColorIdx];
        } else {
            Status.color = Color.grey;
        }
    }

    public void onButtonClicked()
    {
        MonoSingleton<BackupSensorStepsController>.Instance.SetChannel( Channel );
    }
}
