/*
 * Sets up the canvas for one UI group. Awake makes sure the object has a Canvas and a
 * GraphicRaycaster. SetDepth and Start both turn on sorting override and set the sorting order
 * from the depth, so groups with higher depth draw above lower ones. Start also stretches the
 * group's RectTransform to fill its parent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

namespace ValneVio
{
    public class UGuiGroupHelper : UIGroupHelperBase
    {
        /// <summary>
        /// The sorting order is DepthFactor times depth. For example, depth 2 gives 20000, which
        /// leaves room for 10000 orders to be used inside each group.
        /// </summary>
        public const int DepthFactor = 10000;
        private int m_Depth = 0;
        private Canvas m_CachedCanvas = null;

        public override void SetDepth(int depth)
        {
            m_Depth = depth;
            m_CachedCanvas.overrideSorting = true;
            m_CachedCanvas.sortingOrder = DepthFactor * depth;
        }

        /// <summary>
        /// The canvas is cached here because SetDepth uses it and needs it to exist first.
        /// </summary>
        private void Awake()
        {
            m_CachedCanvas = gameObject.GetOrAddComponent<Canvas>();
            gameObject.GetOrAddComponent<GraphicRaycaster>();
        }

        private void Start()
        {
            // The stored depth is applied again here, so a depth set through SetDepth before Start
            // still ends up on the canvas.
            m_CachedCanvas.overrideSorting = true;
            m_CachedCanvas.sortingOrder = DepthFactor * m_Depth;
            RectTransform transform = GetComponent<RectTransform>();
            // Anchors from 0 to 1, with zero position and zero size delta, make the group cover
            // its parent exactly.
            transform.anchorMin = Vector2.zero;
            transform.anchorMax = Vector2.one;
            transform.anchoredPosition = Vector2.zero;
            transform.sizeDelta = Vector2.zero;
        }
    }
}
