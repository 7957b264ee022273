/*
 * Shows or hides the loading overlay by turning its GameObject on or off.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingPanel : MonoBehaviour {
    public void Show()
    {
        gameObject.SetActive( true ); 
    }

    public void Hide()
    {
        gameObject.SetActive( false ); 
    }
}
