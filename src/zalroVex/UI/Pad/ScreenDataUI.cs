/*
 * Hosts three data views under their own anchors: an action grid, and two ScreenReviewController
 * instances for review and compare. Each view is loaded on first read of its property. RefreshUI
 * shows the view that matches the current page and hides the others. Play index changes are
 * forwarded to whichever loaded views are enabled and active. A test config change recomputes a
 * body line flag for both people, and the dropdown sets the screen config type on TestContext.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Client;
using Client.Utils;
using zalroVex;
using zalroVex.Data;
using zalroVex.UI.Pad;
using UnityEngine.UI;

namespace zalroVex.UI.Pad
{
public class ScreenDataUI : MonoSingleton<ScreenDataUI>
{
    public GameObject offset;

    /// <summary>
    /// Parent transforms that LoadUI places the action, review and compare views under.
    /// </summary>
    public RectTransform anchor_action;

    public RectTransform anchor_review;

    public RectTransform anchor_compare;

    public Dropdown _screenTypeList;

    /// <summary>
    /// The backing field stays null until the property is first read. Code that only checks whether
    /// the view exists reads this field, because reading the property would load the view.
    /// </summary>
    private ScreenActionController _actionView = null;
    public ScreenActionController actionView
    {
        get
        {
            if (_actionView == null)
            {
                // Loads the action view the first time it is read. Any later read returns the same
                // instance until the setter replaces it.
                _actionView = Singleton<ApplicationUI>.Instance.LoadUI<ScreenActionController>(WINDOWOBJECT_TYPE.IP_SCREENDATAUI_SIMPLE, anchor_action);
            }
            return _actionView;
        }
        set
        {
            _actionView = value;
        }
    }

    private ScreenReviewController _reviewView = null;
    public ScreenReviewController reviewView
    {
        get
        {
            if (_reviewView == null)
            {
                _reviewView = Singleton<ApplicationUI>.Instance.LoadUI<ScreenReviewController>(WINDOWOBJECT_TYPE.IP_SCREENDATAUI_REVIEW, anchor_review);
            }
            return _reviewView;
        }
        set
        {
            _reviewView = value;
        }
    }

    private ScreenReviewController _compareView = null;
    /// <summary>
    /// Uses the same controller type as the review view but loads a different window. Its RefreshUI
    /// calls pass true where the review view's pass false.
    /// </summary>
    public ScreenReviewController compareView
    {
        get
        {
            if (_compareView == null)
            {
                _compareView = Singleton<ApplicationUI>.Instance.LoadUI<ScreenReviewController>(WINDOWOBJECT_TYPE.IP_SCREENDATAUI_COMPARE, anchor_compare);
            }
            return _compareView;
        }
        set
        {
            _compareView = value;
        }
    }

    /// <summary>
    /// Each listener added here is removed in OnDestroy, so a destroyed object is never called
    /// back.
    /// </summary>
    void Awake()
    {
        Messenger<People>.AddListener("m_evt_people_current_testconfigdata_change", OnTestConfigDataChange);
        Messenger<People>.AddListener("m_evt_people_current_playindex_change", OnPeoplePlayIndexChange);
    }

    void OnDestroy()
    {
        Messenger<People>.RemoveListener("m_evt_people_current_testconfigdata_change", OnTestConfigDataChange);
        Messenger<People>.RemoveListener("m_evt_people_current_playindex_change", OnPeoplePlayIndexChange);
    }

    /// <summary>
    /// The backing fields are checked first, so a play index change never causes a view to load.
    /// Each loaded view that is enabled and active gets the person's current play index.
    /// </summary>
    void OnPeoplePlayIndexChange(People people)
    {
        if (_actionView != null && _actionView.enabled && _actionView.gameObject.activeSelf)
        {
            actionView.UpdateProgress(people,people.PlayCurrentIndex);
        }
        if (_reviewView != null && _reviewView.enabled && _reviewView.gameObject.activeSelf)
        {
            reviewView.UpdateProgress(people, people.PlayCurrentIndex);
        }
        if (_compareView != null && _compareView.enabled && _compareView.gameObject.activeSelf)
        {
            compareView.UpdateProgress(people, people.PlayCurrentIndex);
        }
    }

    /// <summary>
    /// Whichever person changed, the flags for both people are recomputed.
    /// </summary>
    private void OnTestConfigDataChange(People _people)
    {
        ShowBodyLine();
    }

    /// <summary>
    /// Reads the properties, so this loads the review and compare views if they are not loaded yet,
    /// and then refreshes both.
    /// </summary>
    public void ClearRemainScreenData()
    {
        reviewView.RefreshUI(false);
        compareView.RefreshUI(true);
    }

    public void RefreshUI()
    {
        // Runs as a coroutine because the review and compare branches wait for the end of the
        // frame before showing their view.
        StartCoroutine(RefreshUI_impl());
    }

    /// <summary>
    /// On the Swing page, the action view is loaded if needed, shown and refreshed, and the other
    /// views are hidden only if already loaded. On Review or Compare, the other views are hidden
    /// first, and the target is shown and refreshed after the end of the frame. On any other page,
    /// nothing changes.
    /// </summary>
    private IEnumerator RefreshUI_impl()
    {
        if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing)
        {
            actionView.gameObject.SetActive(true);
            actionView.RefreshUI();

            if (_reviewView != null && _reviewView.enabled)
            {
                reviewView.gameObject.SetActive(false);
            }

            if (_compareView != null && _compareView.enabled)
            {
                compareView.gameObject.SetActive(false);
            }
        }
        else if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Review)
        {
            if(_actionView != null && _actionView.enabled)
            {
                actionView.gameObject.SetActive(false);
            }

            if (_compareView != null && _compareView.enabled)
            {
                compareView.gameObject.SetActive(false);
            }
            // The wait puts the frame end between hiding the other views and showing this one, so
            // the switch is never drawn with both showing.
            yield return new WaitForEndOfFrame();
            reviewView.gameObject.SetActive(true);
            reviewView.RefreshUI(false);

        }
        else if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Compare)
        {
            if (_actionView != null && _actionView.enabled)
            {
                actionView.gameObject.SetActive(false);
            }
            if (_reviewView != null && _reviewView.enabled)
            {
                reviewView.gameObject.SetActive(false);
            }
            yield return new WaitForEndOfFrame();
            compareView.gameObject.SetActive(true);
            compareView.RefreshUI(true);
        }
    }

    /// <summary>
    /// A person's back-swing right hand line flag is true only in Screens or Screen_Softball mode,
    /// on the Swing, Compare or Review page, when that person's test config has testID 7. Every
    /// other case, including a null config, sets it to false. For example, in Screens mode on
    /// Review, with people1 at testID 7 and people2 having no config, the result is true for
    /// people1 and false for people2.
    /// </summary>
    private void ShowBodyLine()
    {
        OpenDataType openDataType = MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType;
        PageType pageType = MonoSingleton<MainUIContext>.Instance.currentPage;
        People people1 = MonoSingleton<PeopleMag>.Instance.G_PeopleList[0];
        People people2 = MonoSingleton<PeopleMag>.Instance.G_PeopleList[1];
        if (openDataType == OpenDataType.Screens || openDataType == OpenDataType.Screen_Softball)
        {
            if (pageType == PageType.Swing || pageType == PageType.Compare || pageType == PageType.Review)
            {
                if (people1.CurrentTestConfigData != null)
                {
                    if (people1.CurrentTestConfigData.testID == 7)
                    {
                        people1.bodyLine.isShowTestBackSwingRightHandLine = true;
                    }
                    else
                    {
                        people1.bodyLine.isShowTestBackSwingRightHandLine = false;
                    }
                }
                else
                {
                    people1.bodyLine.isShowTestBackSwingRightHandLine = false;
                }

                if (people2.CurrentTestConfigData != null)
                {
                    if (people2.CurrentTestConfigData.testID == 7)
                    {
                        people2.bodyLine.isShowTestBackSwingRightHandLine = true;
                    }
                    else
                    {
                        people2.bodyLine.isShowTestBackSwingRightHandLine = false;
                    }
                }
                else
                {
                    people2.bodyLine.isShowTestBackSwingRightHandLine = false;
                }
            }
            else
            {
                people1.bodyLine.isShowTestBackSwingRightHandLine = false;
                people2.bodyLine.isShowTestBackSwingRightHandLine = false;
            }
        }
        else
        {
            people1.bodyLine.isShowTestBackSwingRightHandLine = false;
            people2.bodyLine.isShowTestBackSwingRightHandLine = false;
        }
    }
    /// <summary>
    /// Meant to be called when the dropdown changes. It writes the chosen type to the TestContext
    /// singleton, and it logs the selected index at error level on every call.
    /// </summary>
    public void ReviewListSwitch()
    {
        Debug.LogError("OnClickScreenPopButton " + _screenTypeList.value);
        // Dropdown index 0 and any unknown index map to None, 1 maps to zalroVex and 2 maps to
        // ZendeVelDynamics.
        switch (_screenTypeList.value)
        {
            case 0:
                TestContext.Instance.CurScreenConfigType = ScreenConfigType.None;
                break;
            case 1:
                TestContext.Instance.CurScreenConfigType = ScreenConfigType.zalroVex;
                break;
            case 2:
                TestContext.Instance.CurScreenConfigType = ScreenConfigType.ZendeVelDynamics;
                break;
            default:
                TestContext.Instance.CurScreenConfigType = ScreenConfigType.None;
                break;
        }
    }
}
}
