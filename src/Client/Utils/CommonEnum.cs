/*
 * Two enums identify on-screen windows and web view pages. In each, only the first member has an
 * explicit value, zero, and every later member counts up by one from there. NONE and None take
 * zero, which is the default value of either enum.
 */
using UnityEngine;

namespace Client.Utils
{
    //记录存在于程序界面上GameObject的枚举
    public enum WINDOWOBJECT_TYPE
    {
        NONE = 0,
        PROGRESSWINDOW,
        PROGRESSWINDOW_START,
        COUNTDOWN,
        MESSAGEBOX1BUTTON,
        MESSAGEBOX2BUTTON,
        MESSAGEBOXCHECKBOX,

        /// <summary>
        /// IP_MAINUI takes value 7, one past MESSAGEBOXCHECKBOX at 6. Inserting or reordering any
        /// member shifts every later value, so numbers that were stored or exchanged would change
        /// meaning.
        /// </summary>
        IP_MAINUI,
        IP_TOPMENU,
        IP_PLAYERUI,
        IP_LEFT,
        IP_USERUI,
        IP_HELPUI,
        IP_PEOPLEMASK,
        IP_CENTERSNAPSHOT,
        IP_TOPSWITCHMMENUUI,
        IP_GRAPH,
        IP_SENSORSTATUSUI,
        IP_SCREENDATAUI,
        IP_SCREENDATAUI_SIMPLE,
        IP_SCREENDATAUI_REVIEW,
        IP_SCREENDATAUI_COMPARE,
        IP_TRAINDATAUI,
        IP_TRAINDATAUI_SIMPLE,
        IP_GRAPHKEYDATAUI,
        IP_MAINCENTERUI,

        IP_SETTINGSWINDOW,
        IP_HISTORYWINDOW,
        IP_HISTORYWINDOW_SWING,
        IP_CALIBRATATION,
        IP_SWINGMISSED,
        IP_HELPTIPS,
        IP_SELECTCLUB,
        IP_SELECTUSER,
        IP_SIMPLECOMMENTWINDOW,
        IP_TESTDATACOMMENTWINDOW,

        IP_SELECTRADARWINDOW,
        IP_KEYBOARD,
        IP_SHADOW,
        IP_ACTIVEWND,

        IP_UPDATESOFTWARE,
        IP_SELECTTESTTYPE,
        IP_CONFIGSENSOR,
        IP_BACKUP_SENSOR_PASSWD,
        IP_BACKUP_SENSOR_STEPS,
        IP_FIRMWARE_UPDATE,
        IP_SENSOR_STTEADY_CALI,
        IP_SENSOR_ROTATION_CALI,

        /// <summary>
        /// The PC_ members continue the same count straight on from IP_SENSOR_ROTATION_CALI, so
        /// they belong to one numbering with the IP_ members.
        /// </summary>
        PC_AboutWindow,
        PC_HitterHandHintWindow,
        PC_PictherHandHintWindow,
        PC_KeyPointEditMaskWindow,
        PC_ExportExcelPathWin,
        PC_ExportReportPathWin,
    }
    //页面切换
    public enum WebViewType
    {
        None = 0,
        SwingReview,
        SwingCompare
    }

}
