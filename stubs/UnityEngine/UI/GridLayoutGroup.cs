// Stand-in for UnityEngine.UI.GridLayoutGroup: while enabled, places its active children in rows, upper left first.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : MonoBehaviour
    {
        public enum Constraint
        {
            Flexible,
            FixedColumnCount,
            FixedRowCount,
        }

        [SerializeField] private Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_Spacing = Vector2.zero;
        [SerializeField] private Constraint m_Constraint = Constraint.Flexible;
        [SerializeField] private int m_ConstraintCount = 2;

        public Vector2 cellSize
        {
            get { return m_CellSize; }
            set { m_CellSize = value; }
        }

        public Vector2 spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }

        public Constraint constraint
        {
            get { return m_Constraint; }
            set { m_Constraint = value; }
        }

        public int constraintCount
        {
            get { return m_ConstraintCount; }
            set { m_ConstraintCount = Mathf.Max(1, value); }
        }

        // Run by PlayerLoop in the layout phase: child k goes to column k % columns, row k / columns.
        internal void Layout()
        {
            List<Transform> children = new List<Transform>();
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                if (child.gameObject.activeSelf)
                {
                    children.Add(child);
                }
            }
            if (children.Count == 0)
            {
                return;
            }
            int columns;
            if (m_Constraint == Constraint.FixedColumnCount)
            {
                columns = m_ConstraintCount;
            }
            else if (m_Constraint == Constraint.FixedRowCount)
            {
                columns = (children.Count + m_ConstraintCount - 1) / m_ConstraintCount;
            }
            else
            {
                float width = ((RectTransform)transform).sizeDelta.x;
                columns = Mathf.Max(1, Mathf.FloorToInt((width + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));
            }
            for (int k = 0; k < children.Count; k++)
            {
                int column = k % columns;
                int row = k / columns;
                Vector3 p = children[k].localPosition;
                // Only positions are set: unlike Unity, children are not resized to cellSize, and
                // padding, start corner and alignment are not applied.
                children[k].localPosition = new Vector3(column * (m_CellSize.x + m_Spacing.x), 0f - row * (m_CellSize.y + m_Spacing.y), p.z);
            }
        }
    }
}
