/*
 * Shows or hides the training action view for the Swing page, loading it lazily under
 * anchor_action only when first needed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Client.Utils;
using UnityEngine.EventSystems;

namespace zalroVex.UI.Pad
{
    public class TrainDataUI : MonoSingleton<TrainDataUI>
    {
        private TrainActionView _actionView = null;
        public RectTransform anchor_action;
        public GameObject offset;
        /// <summary>
        /// Reading this property loads the window on first access; assigning null makes the next
        /// read load it again.
        /// </summary>
        public TrainActionView actionView
        {
            get
            {
                if (_actionView == null)
                {
                    _actionView = Singleton<ApplicationUI>.Instance.LoadUI<TrainActionView>(WINDOWOBJECT_TYPE.IP_TRAINDATAUI_SIMPLE, anchor_action);
                }
                return _actionView;
            }
            set
            {
                this._actionView = value;
            }
        }

        void Awake()
        {

        }

        void OnDestroy()
        {

        }

        void OnPeoplePlayIndexChange(People people)
        {
        }

        public void RefreshUI()
        {
            StartCoroutine(RefreshUI_impl());
        }

        IEnumerator RefreshUI_impl()
        {
            if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing)
            {
                actionView.gameObject.SetActive(true);
            }
            else if (_actionView != null && _actionView.enabled)
            {
                // The test above reads the backing field rather than the property, so a view never
                // loaded stays unloaded off the Swing page, and a view whose component is disabled
                // is left as is.
                actionView.gameObject.SetActive(false);
            }



            // StartCoroutine runs this body up to here at once, so the toggle happens within the
            // RefreshUI call.
            yield break;
        }

    }
}
