/*
 * Animates a scrollbar as a looping progress indicator. A repeating timer advances a shared value
 * every 0.05 seconds, wrapping it to 0 after 1, and Update writes that value into the scrollbar.
 * StartUpdate and StopUpdate turn the stepping on and off and can pin the value.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingProgressBar : MonoBehaviour
{
    public bool updateSize = false;
    public Scrollbar loadingbar;
    public Image loadingHandle;

    private float updateVal;
    public float updateStep = 0.1f;
    /// <summary>
    /// Starts as true, so the bar animates from Start even if StartUpdate is never called.
    /// </summary>
    private bool updating = true;

    private readonly float UpdateInterval = 0.05f;

    void Awake()
	{
        if (loadingbar == null)
        {
            loadingbar = GetComponent<Scrollbar>();
        }

        if (loadingHandle == null)
        {
            // Falls back to a child path lookup. If the path is missing, Find returns null and
            // GetComponent throws.
            loadingHandle = transform.Find("Sliding Area/Handle").GetComponent<Image>();
        }

	}

    // Use this for initialization
    void Start()
    {
        updateVal = 0f;
        // Ticks begin 0.1 seconds after Start and repeat every UpdateInterval, independent of the
        // frame rate.
        InvokeRepeating("UpdateLoadingBarStep", 0.1f, UpdateInterval);
    }

    public void HideLoadingHandle()
    {
        if (loadingHandle == null)
        {
            loadingHandle = transform.Find("Sliding Area/Handle").GetComponent<Image>();
        }

        if (loadingHandle != null)
        {
            loadingHandle.gameObject.SetActive(false);
        }
    }

    public void ShowLoadingHandle()
    {
        if (loadingHandle != null)
        {
            loadingHandle.gameObject.SetActive(true);
        }
    }

    #region outside api
    public void SetProgress(float p)
    {
        updateVal = p;
    }

    public void StartUpdate(float startProgress = 0f)
    {
        updating = true;
        updateVal = startProgress;
        ShowLoadingHandle();
    }

    public void StopUpdate(float endProgress = 1f)
    {
        updating = false;
        updateVal = endProgress;
    }
    #endregion
    void UpdateLoadingBarStep()
    {
        if (updating && loadingbar != null && loadingbar.isActiveAndEnabled)
        {
            // With the default step of 0.1, each tick adds 0.005, which is 0.1 per second. A full
            // sweep from 0 to 1 therefore takes about 10 seconds before it wraps to 0.
            updateVal = updateVal + updateStep * UpdateInterval;
            if (updateVal > 1)
            {
                updateVal = 0f;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (loadingbar != null && loadingbar.isActiveAndEnabled)
        {
            // In size mode, the handle is pinned at the start and its length grows. In the other
            // mode, the handle position moves.
            if (updateSize)
            {
                loadingbar.value = 0;
                loadingbar.size = updateVal;
            }
            else
            {
                loadingbar.value = updateVal;
            }
        }
    }
}
