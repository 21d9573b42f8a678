// Stand-in for Spine's Animation: a named animation of a skeleton.
namespace Spine
{
    public class Animation
    {
        public Animation(string name)
        {
            Name = name;
        }

        public string Name
        {
            get;
            private set;
        }
    }
}
