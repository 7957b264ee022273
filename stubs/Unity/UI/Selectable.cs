// Stand-in for UnityEngine.UI.Selectable/ColorBlock (Unity engine, not available here): interactable state,
// selection on pointer down, navigation to the nearest selectable in a direction.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color disabledColor;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                ColorBlock block;
                block.normalColor = new Color(1f, 1f, 1f, 1f);
                block.highlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f);
                block.disabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f);
                return block;
            }
        }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition
        {
            None,
            ColorTint
        }

        private static readonly List<Selectable> s_Selectables = new List<Selectable>();
        private bool m_Interactable = true;
        private Graphic m_TargetGraphic;

        public ColorBlock colors = ColorBlock.defaultColorBlock;
        public Transition transition = Transition.ColorTint;

        // A placeholder prefab's selectable shows itself through an Image on its own object.
        public Graphic targetGraphic
        {
            get
            {
                if (m_TargetGraphic == null && gameObject.isPlaceholder)
                    m_TargetGraphic = GetComponent<Image>();
                return m_TargetGraphic;
            }
            set { m_TargetGraphic = value; }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            // Unity's setter also clears this object's selection when interactable is turned off,
            // and it updates the tint.
            set { m_Interactable = value; }
        }

        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Selectables.Add(this);
        }

        protected override void OnDisable()
        {
            s_Selectables.Remove(this);
            base.OnDisable();
        }

        public Selectable FindSelectableOnDown()
        {
            return FindSelectable(transform.rotation * Vector3.down);
        }

        // The interactable selectable whose position lies most nearly along dir and closest, weighting alignment by distance.
        private Selectable FindSelectable(Vector3 dir)
        {
            // Unity measures from this rect's edge to the other rects' centres and skips
            // selectables whose navigation is None; here both ends are transform positions.
            Vector3 from = transform.position;
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            foreach (Selectable sel in s_Selectables)
            {
                if (sel == this || !sel.IsInteractable())
                    continue;
                Vector3 offset = sel.transform.position - from;
                float along = Vector3.Dot(dir.normalized, offset);
                if (along <= 0f)
                    continue;
                float score = along / offset.sqrMagnitude;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = sel;
                }
            }
            return best;
        }

        /// <summary>
        /// Any pointer button selects here; Unity's Selectable reacts only to the left button and
        /// skips navigation None.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (IsInteractable() && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }
    }
}
