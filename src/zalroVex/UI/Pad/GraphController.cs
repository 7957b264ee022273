/*
 * Switches the graph panel between a simple graph controller and a compare graph controller,
 * depending on whether the main UI is on the Compare page. Three toggle handlers set the graph
 * menu type in GraphContext, show and refresh the matching sub-controller, and clear and hide the
 * other one. Listeners added in Awake and removed in OnDestroy send play-index changes on as
 * progress updates, and recheck key-data toggle visibility when the right layout changes.
 * RefreshUI resets GraphContext to a vertical curve view for the current page. Calls into a
 * sub-controller are gated on its `enabled` flag, so a disabled component is skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace zalroVex.UI.Pad
{
    public class GraphController:MonoBehaviour
    {
        #region UI
        //驱动Graph的gameObject
        public UnityEngine.GameObject offset;
        //conoCurve图按钮
        public Toggle curveToggle;
        //threedChart图按钮
        public Toggle threedChartToggle;
        //KeyData图按钮
        public Toggle keyDataToggle;
        #endregion

        #region simpleGraphController
        //simple graph悬挂控件
        public SimpleGraphController simpleGraphController;
        #endregion
        //compare graph悬挂控件
        public CompareGraphController compareGraphController;


        #region 用于初始化GraphController的数据

        //Current播放Index改变的时候初始化
        void Awake()
        {
            // Each listener must be removed in OnDestroy with the same event name and delegate, or
            // a destroyed controller would keep receiving these callbacks.
            Client.Utils.Messenger<People>.AddListener("m_evt_people_current_playindex_change", OnPeoplePlayCurrentIndexChange);
            Client.Utils.Messenger.AddListener("m_ui_evt_current_rightlayout_changed", OnRightLayoutChange);
        }
        void OnDestroy()
        {
            Client.Utils.Messenger<People>.RemoveListener("m_evt_people_current_playindex_change", OnPeoplePlayCurrentIndexChange);
            Client.Utils.Messenger.RemoveListener("m_ui_evt_current_rightlayout_changed", OnRightLayoutChange);
        }

        private void OnRightLayoutChange()
        {
            SetToggleVis();
        }

        //Graph样式切换时调用
        private void OnSimpleLayoutChange()
        {
            var type = Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentSimpleShowType;
        }
        //实时的播放进度的回调
        void OnPeoplePlayCurrentIndexChange(People people)
        {
            UpdateProgress(people);
        }
        //clubdata发生变化的时候调用
        public void OnCurrentSwingClubDataChange(People people)
        {
            // Data goes to an enabled sub-controller even when its game object is inactive, but
            // its change handler runs only when the object is active, so a hidden controller keeps
            // the latest data without redrawing.
            if (simpleGraphController.enabled)
            {
                simpleGraphController.SetCurrentSwingData(people.CurrentSwingClubData);
                if (simpleGraphController.gameObject.activeSelf)
                {
                    simpleGraphController.OnCurrentSwingClubDataChange(people);
                }
            }

            if (compareGraphController.enabled)
            {
                
                // The compare controller is given the whole People rather than only
                // CurrentSwingClubData; elsewhere it is fed the first and second entries of
                // G_PeopleList in turn.
                compareGraphController.SetCurrentSwingData(people);
                if (compareGraphController.gameObject.activeSelf)
                {
                    compareGraphController.OnCurrentSwingClubDataChange(people);
                }
            }
            
        }

        #endregion

        #region Toggle事件
        //曲线图按钮
        public void OnCurveChartToggleChange(bool state)
        {
            // Only a toggle switching on does anything; a toggle being switched off is ignored.
            if (state)
            {
                Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentGraphMenuType =  GraphMenuType.Curve;
                Client.Utils.MonoSingleton<GraphContext>.Instance.SetCurrentGraphType(GraphType.Curve);
                // On the Compare page, entries 0 and 1 of G_PeopleList both go to the compare
                // controller, so the list must hold at least two people. Any other page sends only
                // entry 0's club data to the simple controller.
                if (Client.Utils.MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Compare)
                {
                    compareGraphController.gameObject.SetActive(true);
                    compareGraphController.SetCurrentSwingData(Client.Utils.MonoSingleton<PeopleMag>.Instance.G_PeopleList[0]);
                    compareGraphController.SetCurrentSwingData(Client.Utils.MonoSingleton<PeopleMag>.Instance.G_PeopleList[1]);
                    compareGraphController.RefreshUI(false);
                    simpleGraphController.Clear();
                    simpleGraphController.gameObject.SetActive(false);
                }
                else
                {
                    compareGraphController.Clear();
                    compareGraphController.gameObject.SetActive(false);
                    simpleGraphController.gameObject.SetActive(true);
                    simpleGraphController.SetCurrentSwingData(Client.Utils.MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentSwingClubData);
                    simpleGraphController.RefreshUI();
                }
            }
        }
        //3D表
        public void On3DChartToggleChange(bool state)
        {
            if (state)
            {
                Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentGraphMenuType = GraphMenuType.ThreeD;
                // The 3D menu maps to GraphType.Histogram. Unlike the curve handler, no swing data
                // is sent again, so the shown controller redraws with the data it already holds.
                Client.Utils.MonoSingleton<GraphContext>.Instance.SetCurrentGraphType(GraphType.Histogram);
                if (Client.Utils.MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Compare)
                {
                    compareGraphController.gameObject.SetActive(true);
                    compareGraphController.RefreshUI(false);
                    simpleGraphController.Clear();
                    simpleGraphController.gameObject.SetActive(false);
                }
                else
                {
                    compareGraphController.Clear();
                    compareGraphController.gameObject.SetActive(false);
                    simpleGraphController.gameObject.SetActive(true);
                    simpleGraphController.RefreshUI();
                }
            }
        }
        //关键数据表
        public void OnKeyDataToggleChange(bool state)
        {
            if (state)
            {
                // The key-data menu sets only the menu type; the current GraphType in GraphContext
                // is left unchanged.
                Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentGraphMenuType = GraphMenuType.Key;
                if (Client.Utils.MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Compare)
                {
                    compareGraphController.gameObject.SetActive(true);
                    compareGraphController.RefreshUI(false);
                    simpleGraphController.Clear();
                    simpleGraphController.gameObject.SetActive(false);
                }
                else
                {
                    compareGraphController.Clear();
                    compareGraphController.gameObject.SetActive(false);
                    simpleGraphController.gameObject.SetActive(true);
                    simpleGraphController.RefreshUI();
                }
            }
        }
        #endregion
        public void RefreshUI()
        {
            // RefreshUI_impl ends with yield break and never waits, so all of its work runs during
            // this StartCoroutine call.
            StartCoroutine(RefreshUI_impl());
        }

        IEnumerator RefreshUI_impl()
        {
            var pageType = Client.Utils.MonoSingleton<MainUIContext>.Instance.currentPage;
            // Review and Swing share the simple-graph path and Compare takes the compare path. Any
            // other page type does nothing here.
            if (pageType == PageType.Review || pageType == PageType.Swing)
            {
                simpleGraphController.gameObject.SetActive(true);
                // Show type and graph type are reset to vertical and curve before the toggle is
                // checked, so both branches below start from the same context.
                Client.Utils.MonoSingleton<GraphContext>.Instance.SetCurrentSimpleShowType(SimpleShowType.Verticel);
                Client.Utils.MonoSingleton<GraphContext>.Instance.SetCurrentGraphType(GraphType.Curve);
                if (curveToggle.isOn)
                {
                    Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentGraphMenuType = GraphMenuType.Curve;
                    // This path calls Destroy on the controller it hides, not Clear as the toggle
                    // handlers do. It also calls ClearMoveArg on the simple controller before
                    // refreshing it.
                    compareGraphController.Destroy();
                    compareGraphController.gameObject.SetActive(false);
                    simpleGraphController.gameObject.SetActive(true);
                    simpleGraphController.SetCurrentSwingData(Client.Utils.MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentSwingClubData);
                    simpleGraphController.ClearMoveArg();
                    simpleGraphController.RefreshUI();
                }
                else
                {
                    // When the curve toggle is off, switching it on raises its value-changed event
                    // instead of refreshing here. SetToggleVis then runs in both cases.
                    curveToggle.isOn = true;
                }
                SetToggleVis();
            }
            else if (pageType == PageType.Compare)
            {
                Client.Utils.MonoSingleton<GraphContext>.Instance.SetCurrentCompareShowType(CompareShowType.Verticel);
                Client.Utils.MonoSingleton<GraphContext>.Instance.SetCurrentGraphType(GraphType.Curve);
                if (curveToggle.isOn)
                {
                    Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentGraphMenuType = GraphMenuType.Curve;
                    compareGraphController.gameObject.SetActive(true);
                    compareGraphController.SetCurrentSwingData(Client.Utils.MonoSingleton<PeopleMag>.Instance.G_PeopleList[0]);
                    compareGraphController.SetCurrentSwingData(Client.Utils.MonoSingleton<PeopleMag>.Instance.G_PeopleList[1]);
                    compareGraphController.RefreshUI(false);
                    simpleGraphController.Destroy();
                    simpleGraphController.gameObject.SetActive(false);
                }
                else
                {
                    curveToggle.isOn = true;
                }
                SetToggleVis();
            }
            yield break;
        }

        public void Clear()
        {
            // The gate is the component's enabled flag, not whether its game object is active, so
            // a hidden but enabled controller is still cleared.
            if (simpleGraphController.enabled)
            {
                simpleGraphController.Clear();
            }
            if (compareGraphController.enabled)
            {
                compareGraphController.Clear();
            }
        }

        public void Destroy()
        {
            // Uses the same enabled gating as Clear, but calls each sub-controller's Destroy.
            if (simpleGraphController.enabled)
            {
                simpleGraphController.Destroy();
            }
            if (compareGraphController.enabled)
            {
                compareGraphController.Destroy();
            }
        }
        #region 播放时的现实
        private void UpdateProgress(People people)
        {
            // The simple graph follows only the main person's play index, while the compare graph
            // receives every person along with that person's own index.
            if (simpleGraphController.enabled)
            {
                if (people.IsMain)
                {
                    simpleGraphController.UpdatePlayProgress(people.PlayCurrentIndex);
                }
            }
            if (compareGraphController.enabled)
            {
                compareGraphController.UpdatePlayProgress(people, people.PlayCurrentIndex);
            }
        }
        #endregion

        #region HIT相关
        public void UpdateP7Line(People people)
        {
            if (simpleGraphController.enabled)
            {
                // The key is checked before indexing HitStates. A person without an Impact state,
                // or who is not main, leaves the simple graph's line unchanged.
                if (people.IsMain && people.HitStates.ContainsKey(HitState.Impact))
                {
                    simpleGraphController.UpdateP7Line(people.HitStates[HitState.Impact]);
                }
            }
        }
        #endregion

        /// <summary>
        /// Only the key-data toggle is changed here; the curve and 3D toggles are never touched.
        /// </summary>
        private void SetToggleVis()
        {
            // The toggle is shown only when the page's show type is Verticel and the open data
            // type is Swing or Swing_Softball; every other combination hides it. Review and Swing
            // read CurrentSimpleShowType, and every other page reads CurrentCompareShowType.
            var pageType = Client.Utils.MonoSingleton<MainUIContext>.Instance.currentPage;
            if (pageType == PageType.Review || pageType == PageType.Swing)
            {
                if (Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentSimpleShowType == SimpleShowType.Verticel)
                {//单图模式下，显示“关键数据表”切换的窗口
                    if (Client.Utils.MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing || Client.Utils.MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball)
                    {
                        keyDataToggle.gameObject.SetActive(true);
                    }
                    else
                    {
                        keyDataToggle.gameObject.SetActive(false);
                    }
                }
                else //不显示
                {
                    keyDataToggle.gameObject.SetActive(false);
                }
            }
            else
            {
                if (Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentCompareShowType == CompareShowType.Verticel)
                {//单图模式下，显示“关键数据表”切换的窗口
                    if (Client.Utils.MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing || Client.Utils.MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball)
                    {
                        keyDataToggle.gameObject.SetActive(true);
                    }
                    else
                    {
                        keyDataToggle.gameObject.SetActive(false);
                    }
                }
                else //不显示
                {
                    keyDataToggle.gameObject.SetActive(false);
                }
            }
        }
    }
}
