/*
 * A four-button menu that highlights whichever graph view is selected in the shared GraphContext
 * singleton. Each click handler only writes CurrentGraphMenuType. The highlight is redrawn by
 * RefreashUI, which runs once in Start and again whenever the "m_evt_current_graphmenutype_change"
 * message arrives while the object is active. RefreashUI passes each button to SetVisButton, which
 * swaps two of the button's child images. The listener added in Awake is removed in OnDestroy with
 * the same name and handler, so the two calls must stay paired.
 */
using UnityEngine;
using UnityEngine.UI;
using Client.Utils;
using UnityEngine.EventSystems;

namespace zalroVex.UI.Pad {
    public class GraphChangeMenu : MonoBehaviour {
        /// <summary>
        /// All four objects must be assigned, because SetVisButton reads each one's transform
        /// without a null check. The selected look comes from each object's children named
        /// "Highlight" and "SlicedSprite".
        /// </summary>
        public GameObject          chartObject;        // chart of btn
        public GameObject          threeObject;        // 3d view  btn
        public GameObject          keyObject;          // key view  btn
        public GameObject          axisObject;         // axis view  btn

        public void Awake()
        {
            Messenger.AddListener("m_evt_current_graphmenutype_change", OnGraphMenuTypeChange);
        }

        public void Start()
        {
            RefreashUI();
        }

        public void OnDestroy()
        {
            Messenger.RemoveListener("m_evt_current_graphmenutype_change", OnGraphMenuTypeChange);
        }

        private void OnGraphMenuTypeChange()
        {
            // An inactive menu ignores the message and keeps its old highlight. Start does not run
            // again on reactivation, so the old highlight stays until a later message arrives
            // while the menu is active.
            if (gameObject.activeSelf)
            {
                RefreashUI();
            }
        }

        public void OnClickChartButton()
        {
             // Only stores the new type. The buttons change when RefreashUI runs, not in this
             // handler.
             MonoSingleton<GraphContext>.Instance.CurrentGraphMenuType = GraphMenuType.Curve;
        }

        public void OnClick3DViewButton()
        {
            MonoSingleton<GraphContext>.Instance.CurrentGraphMenuType = GraphMenuType.ThreeD;
        }

        public void OnClickGraphKeyButton()
        {
            MonoSingleton<GraphContext>.Instance.CurrentGraphMenuType = GraphMenuType.Key;
        }

        public void OnClickGraphAxisButton()
        {
            MonoSingleton<GraphContext>.Instance.CurrentGraphMenuType = GraphMenuType.Aixs;
        }

        // 刷新按钮
        public void RefreashUI()
        {
            GraphMenuType nowType = MonoSingleton<GraphContext>.Instance.CurrentGraphMenuType;

            // Each listed type highlights exactly one button. For example, Key highlights
            // keyObject and restores the plain sprite on the other three. A type outside these
            // four leaves every button as it was.
            if (nowType == GraphMenuType.Curve )
            {
                SetVisButton(chartObject, true);
                SetVisButton(threeObject, false);
                SetVisButton(keyObject, false);
                SetVisButton(axisObject, false);
            } else if (nowType == GraphMenuType.ThreeD)
            {
                SetVisButton(chartObject, false);
                SetVisButton(threeObject, true);
                SetVisButton(keyObject, false);
                SetVisButton(axisObject, false);
            }
            else if (nowType == GraphMenuType.Key)
            {
                SetVisButton(chartObject, false);
                SetVisButton(threeObject, false);
                SetVisButton(keyObject, true);
                SetVisButton(axisObject, false);

            }
            else if (nowType == GraphMenuType.Aixs)
            {
                SetVisButton(chartObject, false);
                SetVisButton(threeObject, false);
                SetVisButton(keyObject, false);
                SetVisButton(axisObject, true);
            }
        }

        public void SetVisButton(GameObject _object, bool isfalg)
        {
            Transform _slicedObject = _object.transform.Find("SlicedSprite");
            Transform _highLightObject = _object.transform.Find("Highlight");
           
            // Selected shows the Highlight child and hides SlicedSprite, and unselected does the
            // reverse. transform.Find with a plain name searches direct children only, and a
            // missing child is skipped rather than causing a failure.
            if(isfalg)
            {
                if (_highLightObject)
                {
                    _highLightObject.gameObject.SetActive(true);
                }
                if (_slicedObject)
                {
                    _slicedObject.gameObject.SetActive(false);
                }
            }
            else
            {
                if (_highLightObject)
                {
                    _highLightObject.gameObject.SetActive(false);
                }
                if (_slicedObject)
                {
                    _slicedObject.gameObject.SetActive(true);
                }
            }
        }
    }
}
