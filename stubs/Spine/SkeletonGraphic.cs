// Stands in for spine-unity's SkeletonGraphic (a Spine skeleton shown as a UI graphic): it holds a
// Spine stand-in Skeleton and AnimationState and advances the animations each frame; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        /// <summary>The skeleton's slot names (the stand-in loads no skeleton data file).</summary>
        public string[] slotNames = { "root" };
        /// <summary>How long every animation lasts, in seconds of simulated time.</summary>
        public float animationDuration = 1f;

        Skeleton skeleton;
        AnimationState state;

        public Skeleton Skeleton { get { return skeleton ?? (skeleton = new Skeleton(slotNames)); } }

        public AnimationState AnimationState
        {
            get
            {
                if (state == null)
                    state = new AnimationState();
                state.animationDuration = animationDuration;
                return state;
            }
        }

        public virtual void Update()
        {
            if (state != null)
                state.Update(Time.deltaTime);
        }
    }
}
