/*
 * Sets up a sample graph scene. Awake reads client info from info.ini in the streaming assets
 * folder, copies the Inspector's client type and the product strings into static settings, sets
 * logging to errors and touches the MainBehaviour singleton. Start then loads graph row 1 from the
 * table manager and sets it up as a histogram widget. The public update method passes frame
 * timings to the shared update component manager.
 */
using Client.Utils;
using zalroVex.UI.Pad;
using UnityEngine;

namespace zalroVex.Example
{
    public class Example_Graph : MonoBehaviour
    {
        public SwingCurveGraphItem graphItem;
        public float realTime;
        public EnumClientType clientType = EnumClientType.WINPAD;

        public Example_Graph()
        {
        }

        private void Awake()
        {
            #region Load client info
            var ini_path = string.Format("{0}/{1}", Application.streamingAssetsPath, "info.ini");
            Client.Build.ClientInfo info = Client.Build.ClientInfo.Deserialize(ini_path);

            // client config
            Client.Utils.ClientConfig.clientType = clientType;

            // common value
            CommonVariable.CompanyName = info.CompanyName;
            CommonVariable.ProductName = info.ProductName;
            #endregion Load client info

            // log
            MonoSingleton<LogManager>.Instance.setLogLevel(LogManager.LOGLEVEL.ERROR);

            // mainbehaviour
            MainBehaviour mainBehaviour = Client.Utils.MonoSingleton<MainBehaviour>.Instance;
        }

        /// <summary>
        /// Unity matches message names case-sensitively, so this lowercase update runs only when
        /// other code calls it.
        /// </summary>
        public void update()
        {
            // unity time
            float deltaTime = Time.deltaTime;
            float fixedDeltaTime = Time.fixedDeltaTime;
            float realTimeSinceStartup = Time.realtimeSinceStartup;
            // realTime holds the clock reading from the previous call and starts at 0, so the
            // first call gets the whole time since startup. After that, readings of 10.000 and
            // then 10.016 give 0.016.
            float time = realTimeSinceStartup - realTime;
            realTime = realTimeSinceStartup;

            // update system
            Singleton<UpdateComponentManager>.Instance.update(deltaTime, fixedDeltaTime, time);
        }

        private void Start()
        {
            MT_Data_Graph gData = Client.TableConversion.TableManager.Instance.TableGraph.GetElement(1);
            Debug.LogError("data:" + gData.GraphCurve);
            // The graph is set up in three steps in this order: init with the row, then the
            // widget, then the camera settings.
            graphItem.init(gData, GraphGridType.SimpleVec, GraphType.Histogram);
            graphItem.initGraphWidget();
            graphItem.RefreashCamreaSettings();
        }
    }
}
