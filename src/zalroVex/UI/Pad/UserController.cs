/*
 * Sets up the user page. Awake opens the keyboard window, Start sizes the search panel from the
 * screen's aspect and focuses the input at index, and Update moves focus through ifs on Tab.
 */
using UnityEngine;
using System.Collections;
using zalroVex.UI.Pad;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace zalroVex.UI.Pad
{
public class UserController : MonoBehaviour {
	public SearchuserNew SearchUI;
	public UserInfoEditorVB EditInfoUI;
	public InputField[] ifs;
    private EventSystem es;
	public int index;

	public void Awake()
    {
        Client.Utils.Singleton<Client.Utils.ApplicationUI>.Instance.openWindowObject(Client.Utils.WINDOWOBJECT_TYPE.IP_KEYBOARD, Client.Utils.SHOW_EFFECT.NONE, false,true);
	}

	// Use this for initialization
	void Start () {
        float width = Screen.currentResolution.width;
        float height = Screen.currentResolution.height;
        float searchUIWidth = 100;

        if ((width / height) > 1.6f)
        {
            // At 1920x1080 (aspect 1.78): (1920*800/1080 - 680)/4 ≈ 185.6, so the panel is about
            // 325.6 wide. At 1.6 or below it is 340.
            searchUIWidth = ((width * 800) / height - 140 - 540) / 4;
        }else
        {
            searchUIWidth = 200;
        }
        SearchUI.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,searchUIWidth + 140);

        es = EventSystem.current;
        es.SetSelectedGameObject(ifs[index].gameObject, new BaseEventData(es));
    }
	//tab鍵切換橘色框
	public void Update()
	{
		if (Input.GetKeyDown (KeyCode.Tab)) {
			index++;
			// Tab wraps back to the first input after the last one.
			if(index >= ifs.Length)
			{
				index =0;
			}
            es.SetSelectedGameObject(ifs[index].gameObject, new BaseEventData(es));
        }
	}
	
    public void OnDestroy () {

	}



    /// <summary>
    /// 刷新UI
    /// </summary>
    public void RefreshUI()
    {
        StartCoroutine(RefreshUI_impl());
    }

    private IEnumerator RefreshUI_impl()
    {
        yield break;
    }

    public void OnEnable(){
        // Enabling the page always reactivates the search list.
        SearchUI.gameObject.SetActive(true);
    }

    public void OnDisable(){
    }

    public void OnDistroy(){
    }
}
}
