/*
 * Lets Unity objects call Common's component and child helpers with method syntax. Each method
 * only forwards its arguments to the Common method of the same name.
 */
using UnityEngine;

namespace Client.Utils
{
    /// <summary>
    /// Extension-method forms of Common's component and child helpers.
    /// </summary>
    public static class CommonExtension
    {
        public static T GetComponet<T>(this GameObject obj) where T : Component
        {
            return Common.GetComponet<T>(obj);
        }

        public static void AddChild(this Transform parent, Transform addtran)
        {
            Common.AddChild(parent, addtran);
        }

        public static void AddChildRecTransform(this Transform parent, Transform addtran)
        {
            Common.AddChildRecTransform(parent, addtran);
        }

        /// <summary>
        /// The compiler picks this overload when both arguments are typed as RectTransform, and the
        /// one above for plain Transforms; both reach Common.AddChildRecTransform.
        /// </summary>
        public static void AddChildRecTransform(this RectTransform parent, RectTransform addtran)
        {
            Common.AddChildRecTransform(parent, addtran);
        }

        public static void ClearChildren(this Component com)
        {
            Common.ClearChildren(com);
        }
    }
}
