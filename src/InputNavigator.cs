/*
 * Moves UI focus with the Tab key. Each frame it checks for Tab and selects the Selectable found
 * below the currently selected object, using the EventSystem captured in Start. The selected
 * object is expected to carry a Selectable component.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputNavigator : MonoBehaviour {

    EventSystem system1;
    bool _isSelect = false;

    void Start()
    {
        system1 = EventSystem.current;
    }

	void Update ()
	{
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            Selectable next = null;
            if (Input.GetKeyDown(KeyCode.Tab) && system1.currentSelectedGameObject != null)
            {
                next = system1.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();
            }

            if (next != null)
            {
                InputField inputfield = next.GetComponent<InputField>();
                system1.SetSelectedGameObject(next.gameObject, new BaseEventData(system1));
            }
        }
	}
}
