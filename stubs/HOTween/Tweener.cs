// Stand-in for the HOTween tween library (outside code, not in this project): Tweener and Sequence,
// the property interpolation by reflection and the easing curves.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public abstract class ABSTweenComponent
    {
        internal bool killed;
        internal bool paused;
        internal bool isComplete;

        /// <summary>
        /// When set, the tween is killed (removed) as soon as it completes.
        /// </summary>
        public bool autoKillOnComplete { get; set; } = true;

        public void Play()
        {
            if (!killed)
            {
                paused = false;
            }
        }

        public void Pause()
        {
            paused = true;
        }

        /// <summary>
        /// Rewinds to the start values and plays from there.
        /// </summary>
        public abstract void Restart();

        public virtual void Kill()
        {
            killed = true;
            HOTween.Remove(this);
        }

        /// <summary>
        /// For a coroutine: yields each frame until the tween completes (or is killed).
        /// </summary>
        public IEnumerator WaitForCompletion()
        {
            while (!isComplete && !killed)
            {
                yield return null;
            }
        }

        internal abstract void Update(float dt);

        internal abstract bool HasDestroyedTarget();
    }

    public class Tweener : ABSTweenComponent
    {
        internal readonly object target;
        internal Sequence owner;
        readonly float duration;
        readonly TweenParms parms;
        readonly List<PropTween> props = new List<PropTween>();
        bool started;
        float loopDuration;
        float elapsed;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            this.target = target;
            this.duration = duration;
            this.parms = parms;
            autoKillOnComplete = parms.autoKill;
            loopDuration = duration;
            foreach (PropTween p in parms.props)
            {
                // Each tweener keeps its own copy, so one TweenParms may serve several tweens.
                PropTween prop = new PropTween(p.name, p.endValue, p.relative);
                if (prop.Resolve(target))
                {
                    props.Add(prop);
                }
            }
        }

        int LoopCount
        {
            get { return Math.Max(parms.loops, 1); }
        }

        /// <summary>
        /// All loops; infinite for Loops(-1); 0 when a loop takes no time.
        /// </summary>
        internal float FullDuration
        {
            get
            {
                if (parms.speedBased)
                {
                    ReadStartValues();
                }
                if (loopDuration <= 0)
                {
                    return 0;
                }
                return parms.loops < 0 ? float.PositiveInfinity : loopDuration * LoopCount;
            }
        }

        /// <summary>
        /// Start values are read when the tween first runs (so a tween later in a Sequence starts
        /// from what the earlier ones left). A speed-based tween needs them at once for its duration.
        /// </summary>
        void ReadStartValues()
        {
            if (started)
            {
                return;
            }
            started = true;
            foreach (PropTween p in props)
            {
                p.Startup(target);
            }
            if (parms.speedBased)
            {
                float distance = props.Count > 0 ? props[0].Distance : 0;
                loopDuration = duration > 0 ? distance / duration : 0;
            }
        }

        internal override void Update(float dt)
        {
            if (killed || paused || isComplete || owner != null)
            {
                return;
            }
            GoTo(elapsed + dt);
        }

        /// <summary>
        /// Moves to that time. Reaching the end applies the end values, fires OnComplete once and,
        /// outside a Sequence, kills the tween when it auto-kills.
        /// </summary>
        internal void GoTo(float time)
        {
            ReadStartValues();
            float full = FullDuration;
            if (time >= full)
            {
                elapsed = full;
                Apply();
                isComplete = true;
                if (parms.onComplete != null)
                {
                    parms.onComplete();
                }
                if (isComplete && autoKillOnComplete && owner == null)
                {
                    Kill();
                }
                return;
            }
            elapsed = Math.Max(time, 0);
            if (parms.loops < 0)
            {
                // Keeps the clock small on endless loops; two loops keep the yoyo direction.
                elapsed %= 2 * loopDuration;
            }
            Apply();
        }

        internal void Rewind()
        {
            elapsed = 0;
            isComplete = false;
            if (started)
            {
                Apply();
            }
        }

        public override void Restart()
        {
            if (killed)
            {
                return;
            }
            Rewind();
            paused = false;
        }

        internal override bool HasDestroyedTarget()
        {
            UnityEngine.Object o = target as UnityEngine.Object;
            return !ReferenceEquals(o, null) && o == null;
        }

        void Apply()
        {
            int loop = LoopCount - 1;
            float u = 1;
            if (loopDuration > 0)
            {
                loop = (int)Math.Floor(elapsed / loopDuration);
                u = elapsed / loopDuration - loop;
                if (parms.loops >= 0 && loop >= LoopCount)
                {
                    loop = LoopCount - 1;
                    u = 1;
                }
            }
            float factor;
            if (parms.loopType == LoopType.Restart || loop % 2 == 0)
            {
                factor = Easing.Evaluate(parms.easeType, u);
            }
            else if (parms.loopType == LoopType.Yoyo)
            {
                factor = Easing.Evaluate(parms.easeType, 1 - u);
            }
            else
            {
                factor = 1 - Easing.Evaluate(parms.easeType, u);
            }
            foreach (PropTween p in props)
            {
                p.Apply(target, factor);
            }
        }
    }

    /// <summary>
    /// A timeline of tweens, intervals and callbacks. Created paused: Play or Restart starts it.
    /// </summary>
    public class Sequence : ABSTweenComponent
    {
        class Item
        {
            public float time;
            public Tweener tween;
            public TweenDelegate.TweenCallback callback;
            public bool done;
        }

        readonly List<Item> items = new List<Item>();
        float duration;
        float elapsed;
        // Bumped by Restart and Kill, so an update that a callback restarted or killed stops there.
        int run;

        public Sequence() : this(new SequenceParms())
        {
        }

        /// <summary>
        /// parms is ignored here, so loops, callbacks and the other settings it carries have no
        /// effect, whereas HOTween applies them to the sequence.
        /// </summary>
        public Sequence(SequenceParms parms)
        {
            paused = true;
            HOTween.Add(this);
        }

        /// <summary>
        /// The tweener leaves the running list: the sequence drives it from now on.
        /// </summary>
        public float Append(Tweener tweener)
        {
            tweener.owner = this;
            HOTween.Remove(tweener);
            items.Add(new Item { time = duration, tween = tweener });
            duration += tweener.FullDuration;
            return duration;
        }

        public float AppendInterval(float duration)
        {
            this.duration += duration;
            return this.duration;
        }

        public float AppendCallback(TweenDelegate.TweenCallback callback)
        {
            items.Add(new Item { time = duration, callback = callback });
            return duration;
        }

        internal override void Update(float dt)
        {
            if (killed || paused || isComplete)
            {
                return;
            }
            int thisRun = run;
            elapsed = Math.Min(elapsed + dt, duration);
            foreach (Item item in items.ToArray())
            {
                if (item.done || item.time > elapsed)
                {
                    continue;
                }
                if (item.tween != null)
                {
                    if (item.tween.killed)
                    {
                        item.done = true;
                        continue;
                    }
                    item.tween.GoTo(elapsed - item.time);
                    item.done = item.tween.isComplete;
                }
                else
                {
                    item.done = true;
                    item.callback();
                }
                if (run != thisRun)
                {
                    return;
                }
            }
            if (elapsed >= duration)
            {
                isComplete = true;
                if (autoKillOnComplete)
                {
                    Kill();
                }
            }
        }

        public override void Restart()
        {
            if (killed)
            {
                return;
            }
            run++;
            // Backwards, so where tweens share a property the earliest one's start value wins.
            for (int i = items.Count - 1; i >= 0; i--)
            {
                items[i].done = false;
                if (items[i].tween != null)
                {
                    items[i].tween.Rewind();
                }
            }
            elapsed = 0;
            isComplete = false;
            paused = false;
        }

        public override void Kill()
        {
            run++;
            foreach (Item item in items)
            {
                if (item.tween != null)
                {
                    item.tween.killed = true;
                }
            }
            base.Kill();
        }

        internal override bool HasDestroyedTarget()
        {
            foreach (Item item in items)
            {
                if (item.tween != null && item.tween.HasDestroyedTarget())
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// One tweened field or property: float, Vector2, Vector3, Color, or a Quaternion given Euler
    /// angles (a Vector3). Values are handled as arrays of floats.
    /// </summary>
    class PropTween
    {
        internal readonly string name;
        internal readonly object endValue;
        internal readonly bool relative;
        FieldInfo field;
        PropertyInfo property;
        Type type;
        float[] from;
        float[] change;

        internal PropTween(string name, object endValue, bool relative)
        {
            this.name = name;
            this.endValue = endValue;
            this.relative = relative;
        }

        internal bool Resolve(object target)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target == null ? null : target.GetType(); t != null && type == null; t = t.BaseType)
            {
                property = t.GetProperty(name, flags);
                if (property != null && property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    type = property.PropertyType;
                    break;
                }
                property = null;
                field = t.GetField(name, flags);
                if (field != null)
                {
                    type = field.FieldType;
                }
            }
            // Only float, Vector2, Vector3, Color and Quaternion pass Length here; other types
            // that HOTween also tweens, such as int or Rect, are dropped with a warning.
            if (type == null || Length(type) == 0 || endValue == null || ToFloats(endValue) == null)
            {
                Debug.LogWarning("HOTween: cannot tween \"" + name + "\" of " + (target == null ? "null" : target.GetType().Name));
                return false;
            }
            return true;
        }

        internal void Startup(object target)
        {
            from = ToFloats(property != null ? property.GetValue(target) : field.GetValue(target));
            float[] end = ToFloats(endValue);
            change = new float[from.Length];
            for (int i = 0; i < from.Length; i++)
            {
                // A shorter end value (a Vector2 for a Vector3) leaves the other components alone.
                float v = i < end.Length ? end[i] : (relative ? 0 : from[i]);
                change[i] = relative ? v : v - from[i];
            }
        }

        /// <summary>
        /// The length of the change, for a speed-based tween.
        /// </summary>
        internal float Distance
        {
            get
            {
                float sum = 0;
                foreach (float c in change)
                {
                    sum += c * c;
                }
                return (float)Math.Sqrt(sum);
            }
        }

        internal void Apply(object target, float factor)
        {
            float[] v = new float[from.Length];
            for (int i = 0; i < v.Length; i++)
            {
                v[i] = from[i] + change[i] * factor;
            }
            object value = FromFloats(type, v);
            if (property != null)
            {
                property.SetValue(target, value);
            }
            else
            {
                field.SetValue(target, value);
            }
        }

        static int Length(Type type)
        {
            if (type == typeof(float)) return 1;
            if (type == typeof(Vector2)) return 2;
            if (type == typeof(Vector3) || type == typeof(Quaternion)) return 3;
            if (type == typeof(Color)) return 4;
            return 0;
        }

        static float[] ToFloats(object value)
        {
            if (value is Vector2 v2) return new float[] { v2.x, v2.y };
            if (value is Vector3 v3) return new float[] { v3.x, v3.y, v3.z };
            if (value is Color c) return new float[] { c.r, c.g, c.b, c.a };
            if (value is Quaternion q) return ToFloats(q.eulerAngles);
            if (value is float || value is int || value is double) return new float[] { Convert.ToSingle(value) };
            return null;
        }

        static object FromFloats(Type type, float[] v)
        {
            if (type == typeof(float)) return v[0];
            if (type == typeof(Vector2)) return new Vector2(v[0], v[1]);
            if (type == typeof(Vector3)) return new Vector3(v[0], v[1], v[2]);
            if (type == typeof(Quaternion)) return Quaternion.Euler(v[0], v[1], v[2]);
            return new Color(v[0], v[1], v[2], v[3]);
        }
    }

    /// <summary>
    /// The easing curves: each family's "in" curve, "out" and "in-out" made from it by symmetry.
    /// </summary>
    static class Easing
    {
        internal static float Evaluate(EaseType ease, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            if (ease == EaseType.Linear)
            {
                return t;
            }
            int family = ((int)ease - 1) / 3;
            switch (((int)ease - 1) % 3)
            {
                case 0:
                    return In(family, t);
                case 1:
                    return 1 - In(family, 1 - t);
                default:
                    return t < 0.5f ? In(family, 2 * t) / 2 : 1 - In(family, 2 - 2 * t) / 2;
            }
        }

        static float In(int family, float t)
        {
            switch (family)
            {
                case 0: // sine
                    return 1 - (float)Math.Cos(t * Math.PI / 2);
                case 1: // quad
                    return t * t;
                case 2: // cubic
                    return t * t * t;
                case 3: // quart
                    return t * t * t * t;
                case 5: // expo
                    return t <= 0 ? 0 : (float)Math.Pow(2, 10 * t - 10);
                case 6: // circ
                    return 1 - (float)Math.Sqrt(1 - t * t);
                case 7: // elastic
                    return t <= 0 || t >= 1 ? t : -(float)(Math.Pow(2, 10 * t - 10) * Math.Sin((t * 10 - 10.75) * (2 * Math.PI / 3)));
                case 8: // back
                    return t * t * (2.70158f * t - 1.70158f);
                case 9: // bounce
                    return 1 - BounceOut(1 - t);
                default: // quint, strong
                    return t * t * t * t * t;
            }
        }

        static float BounceOut(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
