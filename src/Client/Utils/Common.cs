using UnityEngine;
using System.Collections;

namespace Client.Utils
{
    /// <summary>
    /// static functions collection
    /// </summary>
    public class Common
    {

        public Common()
        {

        }

        /// <summary>
        /// call co without binding component
        /// </summary>
        public static Coroutine StartCoroutine(IEnumerator ie)
        {
            // Runs on the shared MainMono, so the coroutine is tied to that object's lifetime, not
            // the caller's. Disabling or destroying the caller does not stop it.
            return MonoSingleton<MainBehaviour>.Instance.MainMono.StartCoroutine(ie);
        }

        /// <summary>
        /// call co with component
        /// </summary>
        public static Coroutine StartCoroutine(IEnumerator ie, MonoBehaviour mono)
        {
            // A destroyed MonoBehaviour also compares equal to null under Unity's overloaded ==,
            // so it falls back to the shared runner instead of starting on a dead object.
            if (mono != null)
                return mono.StartCoroutine(ie);
            return Common.StartCoroutine(ie);
        }

        #region components

        /// <summary>
        /// Add T in obj
        /// return T if success ; return null if fail
        /// </summary>
        private static T addComponent<T>(GameObject obj) where T : Component
        {
            if (obj == null)
                return null;
            // Returns the existing T when there is one, so calling twice never adds a second
            // component of the same type.
            T t = obj.GetComponent<T>();
            if (t == null)
            {
                t = obj.AddComponent<T>();
            }
            return t;
        }

        /// <summary>
        /// Add T in obj
        /// return T if success ; return null if fail
        /// </summary>
        public static T AddComponent<T>(GameObject obj) where T : Component
        {
            return addComponent<T>(obj);
        }

        /// <summary>
        /// Add T in obj
        /// return T if success ; return null if fail
        /// </summary>
        public static T AddComponent<T>(Component obj) where T : Component
        {
            // Unlike the GameObject overload, obj must not be null here, because .gameObject is
            // read before any null check.
            return addComponent<T>(obj.gameObject);
        }

        /// <summary>
        /// get T in obj
        /// return null if not exist;
        /// </summary>
        public static T GetComponet<T>(GameObject obj) where T : Component
        {
            if (obj == null)
                return null;
            T t = obj.GetComponent<T>();
            // A missing component is logged as an error and null is returned. A null obj returns
            // null without logging.
            if (t == null) {
				LogManager.GetInstance().error ("GetComponet<T>(GameObject) {0} is null", obj.name);			
            }
            return t;
        }

        /// <summary>
        /// Add child to parent
        /// </summary>
        public static void AddChild(GameObject parent, GameObject child)
        {
            if (parent == null || child == null)
                return;

            AddChild(parent.transform, child.transform);
        }

        /// <summary>
        /// Add child to parent
        /// </summary>
        public static void AddChild(Transform parent, Transform addtran)
        {
            if (parent == null || addtran == null)
                return;

            // Set the parent first, then reset the local values. SetParent keeps the world pose,
            // so local values set before it would be recomputed. Afterwards the child sits at the
            // parent's origin with unit scale and no rotation.
            addtran.SetParent(parent);
            addtran.localScale = Vector3.one;
            addtran.localPosition = Vector3.zero;
            addtran.localEulerAngles = Vector3.zero;
        }

        /// <summary>
        /// Add child to parent
        /// </summary>
        public static void AddChildRecTransform(Transform parent, Transform addtran)
        {
            if (parent == null || addtran == null)
                return;

            addtran.SetParent(parent);
            addtran.localScale = Vector3.one;
            addtran.localPosition = Vector3.zero;
            addtran.localEulerAngles = Vector3.zero;
        }


        /// <summary>
        /// Add child to parent
        /// </summary>
        public static void AddChildRecTransform(RectTransform parent, RectTransform addtran)
        {
            if (parent == null || addtran == null)
                return;

            // Only position, scale and rotation are reset. Anchors, pivot and size of the
            // RectTransform stay as they were.
            addtran.SetParent(parent);
            addtran.localScale = Vector3.one;
            addtran.localPosition = Vector3.zero;
            addtran.localEulerAngles = Vector3.zero;
        }

        /// <summary>
        /// Add child to parent
        /// </summary>
        public static void AddChild(Transform parent, Transform addtran, Vector3 scale, Vector3 position, Vector3 angle)
        {
            if (parent == null || addtran == null)
                return;

            addtran.SetParent(parent);
            addtran.localScale = scale;
            addtran.localPosition = position;
            addtran.localEulerAngles = angle;
        }

        /// <summary>
        /// remove child from game object
        /// </summary>
        public static void ClearChildren(GameObject obj)
        {
            if (obj == null)
                return;

            // Destroy is deferred to the end of the frame, so childCount stays the same during the
            // loop and every child is visited. The children are still present until the frame
            // ends.
            for (int i = 0; i < obj.transform.childCount; i++)
            {
                GameObject.Destroy(obj.transform.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// remove child from component
        /// </summary>
        public static void ClearChildren(Component com)
        {
            if (com == null)
                return;

            ClearChildren(com.gameObject);
        }

        /// <summary>
        /// find obj or a child of obj by name, at any depth
        /// return null if not exist
        /// </summary>
        public static GameObject getGameObject(GameObject obj, string name)
        {
            return obj == null ? null : PnMobile.CommonUtility.FindChild(obj, name);
        }

        #endregion

        #region Color

        /// <summary>
        /// Lerp two colors
        /// </summary>
        public static Color LerpColor(Color from, Color to, float value)
        {
            // There is no clamping, and all four channels, alpha included, are blended. Value 0.25
            // from black to white gives grey 0.25, and values outside 0..1 extrapolate.
            return (to - from) * value + from;
        }

        /// <summary>
        /// Lerp two colors
        /// </summary>
        public static Color LerpColor(Color from, Color to, float low, float high, float value)
        {
            // The value is clamped through Normalize, so anything outside low..high gives exactly
            // from or to.
            float _value = Normalize(low, high, value);
            return LerpColor(from, to, _value);
        }

        #endregion

        #region Values

        /// <summary>
        /// Normalize a float between 0 and 1
        /// low <= value <= high
        /// </summary>
        public static float Normalize(float low, float high, float value)
        {
            // The bounds are checked before the division, so low == high returns 0 or 1 and never
            // divides by zero. Example: low 10, high 20, value 15 gives 0.5.
            if (value <= low)
                return 0;
            if (value >= high)
                return 1;
            return (value - low) / (high - low);
        }



        #endregion

        #region time

        /// <summary>
        /// get string from seconds
        /// format: mm:ss
        /// </summary>
        public static string GetTimeString(float seconds)
        {
            // Minutes do not wrap into hours: 125.7 gives "02:05" and 6000 gives "100:00".
            int second = (int)(seconds % 60);
            int minute = (int)(seconds / 60);
            return string.Format("{0:00}:{1:00}", minute, second);
        }

        /// <summary>
        /// get string from year month and day
        /// </summary>
        public static string GetDateString(int year, int month, int day)
        {
            // The DateTime constructor throws ArgumentOutOfRangeException for an invalid month or
            // day. MMM uses the current culture's month abbreviation.
            string dates = (new System.DateTime(year, month, day)).ToString("MMM dd, yyyy");
            return dates;
        }

        #endregion

        #region guid

        public static string GenerateId()
        {       
            // Each factor is 1..256, and the product of all 16 bytes wraps silently in 64 bits.
            // After Ticks is subtracted, a negative result prints as 16 hex digits.
            long i = 1;
            foreach (byte b in System.Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            return string.Format("{0:x}", i - System.DateTime.Now.Ticks);
        }
        public static string Generate32Id()
        {
           // This uses the default GUID format: 36 characters, 32 hex digits with hyphens.
           return System.Guid.NewGuid().ToString();
        }

        #endregion
    }
}
