using Client.Utils;
using UnityEngine;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// Top menu bar of the main window: its buttons (wired in the prefab) switch the page through
    /// MainUIContext, whose change MainUI shows, and open the firmware update and sensor backup windows.
    /// </summary>
    public class TopMenuController : MonoBehaviour
    {
        public void OnClickUsersButton()
        {
            MonoSingleton<MainUIContext>.Instance.currentPage = PageType.Users;
        }

        public void OnClickSwingButton()
        {
            MonoSingleton<MainUIContext>.Instance.currentPage = PageType.Swing;
        }

        public void OnClickReviewButton()
        {
            MonoSingleton<MainUIContext>.Instance.currentPage = PageType.Review;
        }

        public void OnClickCompareButton()
        {
            MonoSingleton<MainUIContext>.Instance.currentPage = PageType.Compare;
        }

        public void OnClickFirmwareUpdateButton()
        {
            Singleton<ApplicationUI>.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_FIRMWARE_UPDATE, SHOW_EFFECT.ZOOM, true, false);
        }

        public void OnClickBackupSensorButton()
        {
            Singleton<ApplicationUI>.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_BACKUP_SENSOR_PASSWD, SHOW_EFFECT.ZOOM, true, false);
        }
    }
}
