using UnityEngine;

/// <summary>
/// On-screen keyboard for text input on tablets. It records whether the keyboard is up and which
/// input it serves; only Android and iOS count as pads that need one, so on Windows nothing is
/// shown and panels stay where they are.
/// </summary>
public class KeyBoardManager
{
    private static KeyBoardManager _instance;

    public static KeyBoardManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new KeyBoardManager();
            }
            return _instance;
        }
    }

    public bool isPad = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;

    private bool _isShow;
    private GameObject _target;

    /// <summary>
    /// Raises the keyboard for the input target (on a pad only), or lowers it.
    /// </summary>
    public void callKeyBoardBtn(bool show, GameObject target = null)
    {
        if (show)
        {
            _isShow = isPad;
            _target = target;
        }
        else
        {
            SetKeyBoardGameObjectHide();
        }
    }

    public void SetKeyBoardGameObjectHide()
    {
        _isShow = false;
        _target = null;
    }
}
