// Stand-in for spine-unity's components (Spine.Unity.SkeletonRenderer, SkeletonAnimation): a
// skeleton and its animation state, advanced once a frame on UnityEngine.Player.Tick by
// Time.deltaTime × timeScale while the component is active and enabled. Nothing is drawn.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        [NonSerialized] private Skeleton _skeleton;

        public Skeleton Skeleton => _skeleton ??= new Skeleton(new SkeletonData());
        public Skeleton skeleton => Skeleton;
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        [NonSerialized] private AnimationState _state;

        /// Speed of every track of this skeleton; 0 freezes it.
        public float timeScale = 1f;

        public AnimationState AnimationState => _state ??= new AnimationState();
        public AnimationState state => AnimationState;

        private void OnEnable() => Player.Tick += Advance;

        private void OnDisable() => Player.Tick -= Advance;

        private void Advance()
        {
            if (isActiveAndEnabled)
                AnimationState.Update(Time.deltaTime * timeScale);
        }
    }
}
