/*
 * A comment dialog for a swing, with a title and a content input field. Start fills the fields
 * from CommentTagMag's current hit config and shows either an OK button (Review and Compare) or
 * two save buttons (Swing). Selecting a field brings up the on-screen keyboard.
 * closeSimpeCommentUI chooses its action from the pressed object's name prefix. It either writes
 * the edits back to the existing hit config and persists it through DataManager, or, on Swing with
 * no config, saves a new hit through PeopleMag. It then always hides the keyboard, clears the
 * shared hit config and closes the window.
 */
using System;
using Client.Utils;
using zalroVex.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace zalroVex.UI.Pad
{
    public class SimpleCommentUI : MonoBehaviour
    {
        [SerializeField]
        InputField titleLabel;
        [SerializeField]
        InputField contentLabel;
        [SerializeField]
        Image logoImage;
        [SerializeField]
        Sprite[] sprites;
        [SerializeField]
        Transform boxCollider;

        public Button SaveAndContineBtn;
        public Button SaveAndReviewBtn;
        public Button OkBtn;

        void Start()
        {
            // When currentHitConfigData is null, reading its fields throws and the catch leaves
            // both fields empty. This happens on the Swing path after a previous close has cleared
            // it.
            try
            {
                titleLabel.text = MonoSingleton<CommentTagMag>.Instance.currentHitConfigData.swingDescTitle;
                contentLabel.text = MonoSingleton<CommentTagMag>.Instance.currentHitConfigData.swingDesc;
            }
            catch (Exception)
            {
                titleLabel.text = string.Empty;
                contentLabel.text = string.Empty;
            }
            if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Review || MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Compare)
            {
                this.OkBtn.gameObject.SetActive(true);
                this.SaveAndContineBtn.gameObject.SetActive(false);
                this.SaveAndReviewBtn.gameObject.SetActive(false);                
            }
            else if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing)
            {
                this.OkBtn.gameObject.SetActive(false);
                this.SaveAndContineBtn.gameObject.SetActive(true);
                this.SaveAndReviewBtn.gameObject.SetActive(true);
            }

            EventTriggerListener.Get(titleLabel.gameObject).onSelect = InputSelect;
            EventTriggerListener.Get(contentLabel.gameObject).onSelect = InputSelect;
            // skinType values start mapping at 1: skinType 2 picks sprites[1]. A value of 0 or one
            // beyond the array length would throw.
            logoImage.sprite = sprites[(int)ClientConfig.skinType - 1];
        }

        /// <summary>
        /// Hides the keyboard on destroy so it does not stay on screen after the dialog is gone.
        /// </summary>
        public void OnDestroy()
        {
            KeyBoardManager.instance.SetKeyBoardGameObjectHide();
        }

        public void closeSimpeCommentUI(string name)
        {
            // This branch edits an existing hit config and covers Review, Compare, and Swing when
            // a config is set. Swing without a config falls to the new-hit branch below.
            if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Review || MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Compare || (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing && MonoSingleton<CommentTagMag>.Instance.currentHitConfigData != null))
            {
                // Names starting with "Cl" skip the write-back, so edits made in the fields are
                // dropped.
                if (!name.StartsWith("Cl") && MonoSingleton<CommentTagMag>.Instance.currentHitConfigData != null)
                {
                    MonoSingleton<CommentTagMag>.Instance.currentHitConfigData.swingDescTitle = titleLabel.text;
                    MonoSingleton<CommentTagMag>.Instance.currentHitConfigData.synComment = false;
                    MonoSingleton<CommentTagMag>.Instance.currentHitConfigData.swingDesc = contentLabel.text;
                    // Swing, Swing_Softball, Pitcher and Pitching_Softball go to
                    // WriteSwingMapping. Every other data type goes to WriteBlankSwingMapping.
                    if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing
                            ||
                            MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball
                        ||
                        MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitcher
                        ||
                        MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitching_Softball)
                    {
                        Singleton<DataManager>.Instance.WriteSwingMapping(MonoSingleton<CommentTagMag>.Instance.currentHitConfigData);
                    }
                    else
                    {
                        Singleton<DataManager>.Instance.WriteBlankSwingMapping(MonoSingleton<CommentTagMag>.Instance.currentHitConfigData);
                    }
                    KeyBoardManager.instance.callKeyBoardBtn(false, null);

                    // When the comment was opened from a history list, the list is refreshed so it
                    // shows the new title. Blank data rebuilds the history window by closing and
                    // reopening it.
                    if (MonoSingleton<CommentTagMag>.Instance.commentEditType == CommentEditType.HistList)
                    {
                        if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing 
                            || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball
                            ||
                         MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitcher ||
                         MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitching_Softball)
                        {
                            if (MonoSingleton<CommentTagMag>.Instance.currentOpenSwingListWND != null)
                            {
                                MonoSingleton<CommentTagMag>.Instance.currentOpenSwingListWND.ResetGlobalListAfterDelete();
                            }
                        }
                        else if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Blank)
                        {
                            Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.IP_HISTORYWINDOW, SHOW_EFFECT.NONE, true);
                            Singleton<ApplicationUI>.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_HISTORYWINDOW, SHOW_EFFECT.NONE, true, true);
                        }
                    }
                }
            }
            else if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing && MonoSingleton<PeopleMag>.Instance.FirstPeople.CurrentSwingClubData != null)
            {
                // "OK" and "Review" save the typed text and differ only in SaveHitData's last
                // argument. "Cl" still saves a hit, with empty title and content. Any other name
                // saves nothing.
                if (name.StartsWith("OK"))
                {
                    MonoSingleton<PeopleMag>.Instance.SaveHitData(titleLabel.text, contentLabel.text, false);
                    KeyBoardManager.instance.callKeyBoardBtn(false, null);
                }
                else if (name.StartsWith("Cl"))
                {
                    MonoSingleton<PeopleMag>.Instance.SaveHitData(string.Empty, string.Empty, false);
                    KeyBoardManager.instance.callKeyBoardBtn(false, null);
                }
                else if (name.StartsWith("Review"))
                {
                    MonoSingleton<PeopleMag>.Instance.SaveHitData(titleLabel.text, contentLabel.text, true);
                    KeyBoardManager.instance.callKeyBoardBtn(false, null);
                }
                KeyBoardManager.instance.callKeyBoardBtn(false, null);
            }
            KeyBoardManager.instance.callKeyBoardBtn(false, null);
            KeyBoardManager.instance.SetKeyBoardGameObjectHide();
            // Clearing the shared config means the next dialog's Start shows empty fields until
            // someone sets a new config.
            MonoSingleton<CommentTagMag>.Instance.currentHitConfigData = null;
            Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.IP_SIMPLECOMMENTWINDOW, SHOW_EFFECT.NONE, true);
        }

        public void InputSelect(GameObject go)
        {
            KeyBoardManager.instance.callKeyBoardBtn(true, go);
            // Moves the collider to local y 58 when a field is selected; nothing in this class
            // moves it back.
            boxCollider.localPosition = new Vector3(0f, 58f, 0f);
        }

        public void openKeyBoard()
        {
            MonoSingleton<Utils2>.Instance.CallKeyBoard();
        }

        public void CloseWid()
        {
            // Unlike closeSimpeCommentUI, this closes without saving, hiding the keyboard or
            // clearing currentHitConfigData.
            Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.IP_SIMPLECOMMENTWINDOW, SHOW_EFFECT.NONE, true);
        }
    }

}
