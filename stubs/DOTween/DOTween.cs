// Stand-in for DOTween's static class (DG.Tweening.DOTween) and its extension classes
// TweenExtensions and TweenSettingsExtensions. The live tweens advance on UnityEngine.Player.Tick.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> Active = new List<Tween>();
        private static bool _subscribed;

        internal static void Add(Tween t)
        {
            if (!_subscribed)
            {
                _subscribed = true;
                Player.Tick += Tick;
            }
            Active.Add(t);
        }

        /// For the engine's Player.Reset: drops every tween and the Tick subscription (renewed by the next tween).
        internal static void Clear()
        {
            foreach (var t in Active) t.KillNow();
            Active.Clear();
            Player.Tick -= Tick;
            _subscribed = false;
        }

        // Advances the top-level tweens that were live at the start of the frame.
        private static void Tick()
        {
            float dt = Time.deltaTime;
            foreach (var t in Active.ToArray())
            {
                if (t.killed || t.nested) continue;
                try { t.Update(dt); }
                catch (Exception e)
                {
                    Debug.LogError("DOTween: a tween failed and was killed: " + e);
                    t.KillNow();
                }
            }
            Active.RemoveAll(t => t.killed || t.nested);
        }

        /// The live top-level tweens with this target.
        internal static List<Tween> Find(object target, bool playingOnly)
        {
            var found = new List<Tween>();
            foreach (var t in Active)
                if (!t.killed && !t.nested && ReferenceEquals(t.target, target) && (!playingOnly || t.playing))
                    found.Add(t);
            return found;
        }

        public static Sequence Sequence() => new Sequence();

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new TweenerCore<float, float, FloatOptions>(null, duration, () =>
            {
                float start = getter();
                return k => setter(start + (endValue - start) * k);
            });

        /// <summary>
        /// Matches only the tween's target by reference; DOTween also kills tweens whose id equals
        /// the argument.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            var found = Find(targetOrId, false);
            foreach (var t in found) t.Kill(complete);
            return found.Count;
        }

        /// The live tweens with this target, or null when there are none.
        public static List<Tween> TweensByTarget(object target, bool playingOnly = false)
        {
            var found = Find(target, playingOnly);
            return found.Count > 0 ? found : null;
        }

        /// <summary>
        /// Empty here; DOTween uses it to size its tween pools.
        /// </summary>
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }
    }

    public static class TweenExtensions
    {
        /// Goes to time `to` (delay skipped), then plays or stays paused.
        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t == null || t.killed || t.nested) return;
            t.delayDone = t.delay;
            t.playing = andPlay;
            t.MoveTo(to, true);
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed || t.nested) return;
            if (complete && t.loops >= 0)
            {
                t.backwards = false;
                t.delayDone = t.delay;
                t.MoveTo(t.FullDuration, true);
            }
            t.KillNow();
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && !t.killed && !t.IsComplete) t.playing = true;
            return t;
        }

        /// Plays back towards the start; OnRewind fires there.
        public static void PlayBackwards(this Tween t)
        {
            if (t == null || t.killed) return;
            t.backwards = true;
            if (t.elapsed > 0) t.playing = true;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.AppendTween(t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s.JoinTween(t);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.AddCallback(callback);
            return s;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onRewind = action;
            return t;
        }

        public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween
        {
            t.onWaypointChange = action;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// -1 loops forever.
        public static T SetLoops<T>(this T t, int loops) where T : Tween => SetLoops(t, loops, LoopType.Restart);

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops;
            t.loopType = loopType;
            return t;
        }
    }
}
