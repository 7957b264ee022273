/*
 * Holds one UI window's settings and runtime status: the constructor records its type, load mode
 * and resource string and leaves the GameObject null, so each window starts hidden, with no
 * GameObject and both timer IDs at -1.
 */
using UnityEngine;
using UnityEngine.Events;
using Client;
using Client.TableConversion;

namespace Client.Utils {
    public class WindowObject
    {
        public WindowObject(WINDOWOBJECT_TYPE t, UILOAD_MODE m, string r)
        {
            this.windowObject = null;
            this.type = t;
            this.loadMode = m;
            this.res = r;
        }

        public GameObject windowObject;
        public WINDOWOBJECT_TYPE type;
        public UILOAD_MODE loadMode;
        public string res;
        public UI_STATE state = UI_STATE.HIDE;
        public SHOW_EFFECT effect;
        public bool isDestroy;
        public int destoryTimeID = -1;
        /// <summary>
        /// -1 means no show timer is set.
        /// </summary>
        public int showTimeID = -1;
    }
}
