// Stand-in for the Spine runtime, a renderer: nothing is drawn. It keeps the animation that was set
// and the speed it would play at.
namespace Spine
{
    public class AnimationState
    {
        public string Current { get; private set; }

        public void SetAnimation(int trackIndex, string animationName, bool loop) => Current = animationName;
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        public AnimationState state = new AnimationState();
        public float timeScale = 1f;
    }
}
