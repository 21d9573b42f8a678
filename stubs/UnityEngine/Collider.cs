// Stand-in for UnityEngine.Collider and BoxCollider: bounds from the box and the object's world position.
namespace UnityEngine
{
    public class Collider : Component
    {
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        public override Bounds bounds
        {
            get { return new Bounds(transform.position + m_Center, m_Size); }
        }
    }
}
