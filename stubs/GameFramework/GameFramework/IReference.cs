// Stand-in for GameFramework's IReference: an object the reference pool can clear and reuse.
namespace GameFramework
{
    public interface IReference
    {
        void Clear();
    }
}
