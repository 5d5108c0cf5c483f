// Stand-in for DOTween (DG.Tweening): the tween, tweener and sequence types, with their timing.
// A tween runs from 0 to its full duration (loops × one cycle), after its delay; each frame
// DOTween advances it by Time.deltaTime × timeScale (see DOTween.cs).
using System;
using System.Collections.Generic;
using DG.Tweening.Plugins.Core.PathCore;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    /// <summary>
    /// Only six eases exist here, while DOTween's Ease has many more, such as InQuad and OutBounce.
    /// </summary>
    public enum Ease { Linear, InSine, OutSine, InOutSine, OutQuad, OutExpo }
    /// <summary>
    /// DOTween also has LoopType.Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// DOTween also offers CatmullRom and CubicBezier paths; here Path only joins the points with
    /// straight segments.
    /// </summary>
    public enum PathType { Linear }

    public abstract class Tween
    {
        public float timeScale = 1f;
        public TweenCallback onComplete;
        internal TweenCallback onRewind;
        internal TweenCallback<int> onWaypointChange;
        internal object target;
        internal float delay, delayDone;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal bool autoKill = true, playing = true, backwards, killed, started, nested;
        internal float elapsed;
        /// Set by a render that stopped early (a path paused at a waypoint): the time it stopped at.
        internal float stopTime = -1f;

        internal Tween() => DOTween.Add(this);

        internal abstract float Duration { get; }
        internal float FullDuration => loops < 0 ? float.PositiveInfinity : Duration * loops;
        internal bool IsComplete => !backwards && elapsed >= FullDuration;
        internal virtual void Startup() { }
        /// Shows the tween at cycle time b, coming from cycle time a (both eased).
        internal abstract void Render(float a, float b, bool callbacks);

        /// One frame of a top-level tween.
        internal void Update(float dt)
        {
            if (!playing || killed) return;
            if (target is UnityEngine.Object o && o == null) { KillNow(); return; }
            dt *= timeScale;
            if (!backwards && delayDone < delay)
            {
                delayDone += dt;
                if (delayDone < delay) return;
                dt = delayDone - delay;
                delayDone = delay;
            }
            MoveTo(backwards ? elapsed - dt : elapsed + dt, true);
        }

        /// Moves to time t (0..full), rendering each loop on the way; then completes or rewinds.
        internal void MoveTo(float t, bool callbacks)
        {
            if (killed) return;
            float full = FullDuration, d = Duration;
            t = Math.Max(0f, Math.Min(t, full));
            bool first = !started;
            if (first) { started = true; Startup(); }
            float from = elapsed;
            if (!first && t == from) return;
            bool forward = t >= from;
            elapsed = t;
            if (d <= 0) Render(0, 0, callbacks);
            else
            {
                float cur = from;
                int k = forward ? (int)Math.Ceiling(cur / d) - 1 : (int)Math.Floor(cur / d);
                k = Math.Max(0, loops > 0 ? Math.Min(k, loops - 1) : k);
                while (true)
                {
                    float lo = k * d;
                    float end = forward ? Math.Min(t, lo + d) : Math.Max(t, lo);
                    Render(Eased(k, cur - lo), Eased(k, end - lo), callbacks);
                    if (killed) return;
                    if (stopTime >= 0) { elapsed = t = stopTime; stopTime = -1f; break; }
                    cur = end;
                    if (cur == t) break;
                    k += forward ? 1 : -1;
                    if (loopType == LoopType.Restart) Render(forward ? d : 0, forward ? 0 : d, false);
                }
            }
            if (forward && t >= full && (from < full || first) && (nested || !backwards))
            {
                if (!nested) playing = false;
                if (callbacks) Fire(onComplete);
                if (!nested && autoKill) KillNow();
            }
            else if (!forward && t <= 0 && from > 0 && (nested || backwards))
            {
                if (!nested) playing = false;
                if (callbacks) Fire(onRewind);
                if (!nested && autoKill) KillNow();
            }
        }

        // Cycle time p of loop k, mirrored on the way back of a yoyo, then eased.
        private float Eased(int k, float p)
        {
            float d = Duration;
            if (loopType == LoopType.Yoyo && k % 2 == 1) p = d - p;
            return d * EaseValue(ease, p / d);
        }

        internal static float EaseValue(Ease e, float x)
        {
            switch (e)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(x * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(x * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * x) - 1f) / 2f;
                case Ease.OutQuad: return 1f - (1f - x) * (1f - x);
                case Ease.OutExpo: return x >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * x);
                default: return x;
            }
        }

        internal virtual void KillNow()
        {
            killed = true;
            playing = false;
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogError("DOTween callback: " + e); }
        }

        internal static void Fire(TweenCallback<int> callback, int value)
        {
            if (callback == null) return;
            try { callback(value); }
            catch (Exception e) { Debug.LogError("DOTween callback: " + e); }
        }
    }

    /// A tween of one value: setup runs when it starts (reading the start value) and returns
    /// the setter of the value at a share 0..1 of the way.
    public abstract class Tweener : Tween
    {
        private readonly float _duration;
        private readonly Func<Action<float>> _setup;
        private Action<float> _apply;
        internal Path path;
        private bool _pathStarted;

        internal Tweener(object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            _duration = Math.Max(0f, duration);
            _setup = setup;
        }

        internal override float Duration => _duration;
        internal override void Startup() => _apply = _setup();

        internal override void Render(float a, float b, bool callbacks)
        {
            float share = _duration > 0 ? b / _duration : 1f;
            if (path != null && !RenderWaypoints(_duration > 0 ? a / _duration : 0f, share, callbacks)) return;
            _apply(share);
        }

        // Fires OnWaypointChange for each waypoint passed between the shares a and b; stops there
        // (returning false) when a callback pauses the tween or turns it around.
        private bool RenderWaypoints(float a, float b, bool callbacks)
        {
            bool forward = b >= a, first = !_pathStarted;
            _pathStarted = true;
            int n = path.waypointShares.Length;
            for (int j = 0; j < n; j++)
            {
                int i = forward ? j : n - 1 - j;
                float s = path.waypointShares[i];
                bool passed = forward ? (s > a || s == a && first) && s <= b : s < a && s >= b;
                if (!passed) continue;
                _apply(s);
                bool wasBackwards = backwards;
                if (callbacks) Fire(onWaypointChange, i);
                if (killed) return false;
                if (!playing || backwards != wasBackwards)
                {
                    stopTime = s * _duration;
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// The type parameters go unused here: DOTween's TweenerCore keeps typed getter, setter, start
    /// and end values and plugin options, none of which this stub holds.
    /// </summary>
    public sealed class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal TweenerCore(object target, float duration, Func<Action<float>> setup) : base(target, duration, setup) { }
    }

    /// Owns its tweens and callbacks and plays them on its own timeline.
    public sealed class Sequence : Tween
    {
        private struct Item
        {
            public float time;
            public Tween tween;
            public TweenCallback callback;
        }

        private readonly List<Item> _items = new List<Item>();
        private float _duration, _lastAppend;

        internal Sequence() { }

        internal override float Duration => _duration;

        internal void Add(Tween t, float at, bool append)
        {
            if (t == null || t.nested || t.killed) return;
            t.nested = true;
            float start = at + t.delay;
            t.delay = t.delayDone = 0f;
            _items.Add(new Item { time = start, tween = t });
            if (append) _lastAppend = at;
            _duration = Math.Max(_duration, start + t.FullDuration);
        }

        internal void AddCallback(TweenCallback callback)
        {
            _items.Add(new Item { time = _duration, callback = callback });
        }

        internal void AppendTween(Tween t) => Add(t, _duration, true);
        internal void JoinTween(Tween t) => Add(t, _lastAppend, false);

        internal override void Render(float a, float b, bool callbacks)
        {
            bool forward = b >= a;
            for (int j = 0; j < _items.Count && !killed; j++)
            {
                var it = _items[forward ? j : _items.Count - 1 - j];
                if (it.callback != null)
                {
                    bool hit = forward ? (it.time > a || it.time == 0 && a == 0) && it.time <= b : it.time < a && it.time >= b;
                    if (hit && callbacks) Fire(it.callback);
                    continue;
                }
                var tw = it.tween;
                if (tw.killed || !tw.started && (!forward || b < it.time)) continue;
                if (tw.target is UnityEngine.Object o && o == null) continue;
                // Float rounding of the item's start may leave it a hair short of its end: snap to it.
                float local = b - it.time;
                tw.MoveTo(Math.Abs(local - tw.FullDuration) < 1e-4f ? tw.FullDuration : local, callbacks);
            }
        }

        internal override void KillNow()
        {
            base.KillNow();
            foreach (var it in _items) it.tween?.KillNow();
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>
    /// These structs are empty here, whereas DOTween's option structs carry settings such as
    /// snapping, so this stub has no such settings to read.
    /// </summary>
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct ColorOptions { }
    public struct PathOptions { }
    public struct QuaternionOptions { }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// The points of a DOPath tween, walked at constant speed: waypointShares[i] is the share of
    /// the length at which waypoint i is reached.
    public class Path
    {
        internal readonly Vector3[] points;
        internal readonly float[] pointShares;
        internal readonly float[] waypointShares;

        /// From the start position through the waypoints (the start counts as waypoint 0 when it
        /// is already there).
        internal Path(Vector3 start, Vector3[] waypoints)
        {
            var list = new List<Vector3>();
            if (waypoints.Length == 0 || (waypoints[0] - start).magnitude > 1e-4f) list.Add(start);
            int offset = list.Count;
            list.AddRange(waypoints);
            points = list.ToArray();
            var lengths = new float[points.Length];
            for (int i = 1; i < points.Length; i++) lengths[i] = lengths[i - 1] + (points[i] - points[i - 1]).magnitude;
            float total = lengths[points.Length - 1];
            pointShares = new float[points.Length];
            for (int i = 0; i < points.Length; i++) pointShares[i] = total > 0 ? lengths[i] / total : (i == 0 ? 0f : 1f);
            waypointShares = new float[waypoints.Length];
            for (int i = 0; i < waypoints.Length; i++) waypointShares[i] = pointShares[i + offset];
        }

        internal Vector3 At(float share)
        {
            for (int i = 1; i < points.Length; i++)
            {
                if (share > pointShares[i] && i < points.Length - 1) continue;
                float span = pointShares[i] - pointShares[i - 1];
                float k = span > 0 ? (share - pointShares[i - 1]) / span : 1f;
                return Vector3.LerpUnclamped(points[i - 1], points[i], Math.Max(0f, Math.Min(1f, k)));
            }
            return points[0];
        }
    }
}
