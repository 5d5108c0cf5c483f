// Stand-in for DOTween's shortcut extensions (ShortcutExtensions, DOTweenModuleUI,
// DOTweenModuleSprite, DOTweenModuleAudio): tweens on engine objects, which are their targets.
// Each reads its start value when it starts (after any delay), as DOTween does.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static float Lerp(float a, float b, float k) => a + (b - a) * k;
        private static float DeltaAngle(float from, float to) { float d = (to - from) % 360f; return d > 180f ? d - 360f : d < -180f ? d + 360f : d; }

        internal static TweenerCore<Vector3, Vector3, VectorOptions> Vector(object target, float duration, Func<Action<float>> setup) =>
            new TweenerCore<Vector3, Vector3, VectorOptions>(target, duration, setup);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, duration, () =>
            {
                var start = target.position;
                return k => target.position = Vector3.LerpUnclamped(start, endValue, k);
            });

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration) =>
            Vector(target, duration, () =>
            {
                float start = target.position.x;
                return k => { var p = target.position; p.x = Lerp(start, endValue, k); target.position = p; };
            });

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration) =>
            Vector(target, duration, () =>
            {
                float start = target.position.y;
                return k => { var p = target.position; p.y = Lerp(start, endValue, k); target.position = p; };
            });

        /// <summary>
        /// snapping is ignored here; in DOTween true rounds the tweened values to whole numbers.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Vector(target, duration, () =>
            {
                float start = target.localPosition.x;
                return k => { var p = target.localPosition; p.x = Lerp(start, endValue, k); target.localPosition = p; };
            });

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration) =>
            Vector(target, duration, () =>
            {
                var start = target.localScale;
                var end = new Vector3(endValue, endValue, endValue);
                return k => target.localScale = Vector3.LerpUnclamped(start, end, k);
            });

        /// Turns by the shortest way to these euler angles.
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration) =>
            new TweenerCore<Quaternion, Vector3, QuaternionOptions>(target, duration, () =>
            {
                var start = target.rotation.eulerAngles;
                var delta = new Vector3(DeltaAngle(start.x, endValue.x), DeltaAngle(start.y, endValue.y), DeltaAngle(start.z, endValue.z));
                return k => target.rotation = Quaternion.Euler(start + delta * k);
            });

        /// numJumps hops of this height on the way to endValue; the sequence's target is the transform.
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            var jump = Vector(target, duration, () =>
            {
                var start = target.position;
                int jumps = Math.Max(1, numJumps);
                return k =>
                {
                    float hop = k * jumps - (float)Math.Floor(k * jumps);
                    target.position = Vector3.LerpUnclamped(start, endValue, k) + Vector3.up * (4f * jumpPower * hop * (1f - hop));
                };
            });
            var s = DOTween.Sequence();
            s.target = target;
            return s.Append(jump);
        }

        /// Moves through the waypoints at constant speed; OnWaypointChange(i) fires as waypoint i is
        /// reached either way (0 at the start when the transform is already there).
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear)
        {
            var waypoints = (Vector3[])path.Clone();
            TweenerCore<Vector3, Path, PathOptions> tween = null;
            tween = new TweenerCore<Vector3, Path, PathOptions>(target, duration, () =>
            {
                var p = tween.path = new Path(target.position, waypoints);
                return k => target.position = p.At(k);
            });
            return tween;
        }

        public static TweenerCore<float, float, FloatOptions> DOOrthoSize(this Camera target, float endValue, float duration) =>
            new TweenerCore<float, float, FloatOptions>(target, duration, () =>
            {
                float start = target.orthographicSize;
                return k => target.orthographicSize = Lerp(start, endValue, k);
            });

        public static int DOKill(this Component target) => DOTween.Kill(target);

        public static int DOPause(this Component target)
        {
            int paused = 0;
            foreach (var t in DOTween.Find(target, true))
            {
                t.playing = false;
                paused++;
            }
            return paused;
        }
    }

    public static class DOTweenModuleUI
    {
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            new TweenerCore<Vector2, Vector2, VectorOptions>(target, duration, () =>
            {
                var start = target.anchoredPosition;
                return k => target.anchoredPosition = start + (endValue - start) * k;
            });

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            new TweenerCore<Vector2, Vector2, VectorOptions>(target, duration, () =>
            {
                float start = target.anchoredPosition.x;
                return k => { var p = target.anchoredPosition; p.x = start + (endValue - start) * k; target.anchoredPosition = p; };
            });

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration) =>
            new TweenerCore<Color, Color, ColorOptions>(target, duration, () =>
            {
                float start = target.color.a;
                return k => { var c = target.color; c.a = start + (endValue - start) * k; target.color = c; };
            });
    }

    public static class DOTweenModuleSprite
    {
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration) =>
            new TweenerCore<Color, Color, ColorOptions>(target, duration, () =>
            {
                float start = target.color.a;
                return k => { var c = target.color; c.a = start + (endValue - start) * k; target.color = c; };
            });
    }

    public static class DOTweenModuleAudio
    {
        public static TweenerCore<float, float, FloatOptions> DOSetFloat(this AudioMixer target, string floatName, float endValue, float duration) =>
            new TweenerCore<float, float, FloatOptions>(target, duration, () =>
            {
                target.GetFloat(floatName, out float start);
                return k => target.SetFloat(floatName, start + (endValue - start) * k);
            });
    }
}
