using Client.Utils;
using zalroVex.Data;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// Holds the record whose comment is being edited and opens the comment windows for the
    /// current person's swing or test.
    /// </summary>
    public class CommentTagMag : MonoSingleton<CommentTagMag>
    {
        public HitConfigData currentHitConfigData;
        public TestConfigData currentTestHitConfigData;
        public CommentEditType commentEditType = CommentEditType.None;
        public HistoryListControllerSwing currentOpenSwingListWND;

        /// <summary>
        /// A swing not yet saved has no config, so the comment window saves it on close.
        /// </summary>
        public void AddNewTag()
        {
            People people = PeopleMag.CurrentPeolpe;
            currentHitConfigData = people != null ? people.CurrentHitConfigData : null;
            Singleton<ApplicationUI>.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_SIMPLECOMMENTWINDOW, SHOW_EFFECT.ZOOM, true, true);
        }

        public void AddTestTag()
        {
            People people = PeopleMag.CurrentPeolpe;
            currentTestHitConfigData = people != null ? people.CurrentTestConfigData : null;
            MonoSingleton<WindowsPanelContext>.Instance.currentPanel = WinPanelType.TestDataSave_Window;
            Singleton<ApplicationUI>.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_TESTDATACOMMENTWINDOW, SHOW_EFFECT.ZOOM, true, true);
        }
    }
}
