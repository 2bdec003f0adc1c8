// Stand-in for the HOTween tween library (outside code, not in this project): the static entry point,
// the parameter builders and the enums. The tweens advance each frame on UnityEngine.EngineDriver.Tick.
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween.Core
{
    public class TweenDelegate
    {
        public delegate void TweenCallback();
    }
}

namespace Holoville.HOTween
{
    /// <summary>
    /// Order matters: Linear, then for each family In, Out, InOut (see Ease.Evaluate).
    /// </summary>
    public enum EaseType
    {
        Linear,
        EaseInSine, EaseOutSine, EaseInOutSine,
        EaseInQuad, EaseOutQuad, EaseInOutQuad,
        EaseInCubic, EaseOutCubic, EaseInOutCubic,
        EaseInQuart, EaseOutQuart, EaseInOutQuart,
        EaseInQuint, EaseOutQuint, EaseInOutQuint,
        EaseInExpo, EaseOutExpo, EaseInOutExpo,
        EaseInCirc, EaseOutCirc, EaseInOutCirc,
        EaseInElastic, EaseOutElastic, EaseInOutElastic,
        EaseInBack, EaseOutBack, EaseInOutBack,
        EaseInBounce, EaseOutBounce, EaseInOutBounce,
        EaseInStrong, EaseOutStrong, EaseInOutStrong
    }

    /// <summary>
    /// Restart plays each loop from the start; Yoyo plays every other loop backwards in time;
    /// YoyoInverse plays it backwards with the ease applied from the end.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Yoyo,
        YoyoInverse
    }

    public enum UpdateType
    {
        TimeScaleIndependentUpdate
    }

    public static class HOTween
    {
        static readonly List<ABSTweenComponent> tweens = new List<ABSTweenComponent>();

        static HOTween()
        {
            EngineDriver.Tick += Update;
            EngineDriver.Resetting += Clear;
        }

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            Tweener t = new Tweener(target, duration, parms ?? new TweenParms());
            Add(t);
            return t;
        }

        public static Tweener To(object target, float duration, string propName, object endValue)
        {
            return To(target, duration, new TweenParms().Prop(propName, endValue));
        }

        /// <summary>
        /// Kills the running tweens (not those inside a Sequence) of that target.
        /// </summary>
        public static int Kill(object target)
        {
            int count = 0;
            foreach (ABSTweenComponent t in tweens.ToArray())
            {
                Tweener tw = t as Tweener;
                if (tw != null && ReferenceEquals(tw.target, target))
                {
                    tw.Kill();
                    count++;
                }
            }
            return count;
        }

        internal static void Add(ABSTweenComponent t)
        {
            if (!tweens.Contains(t))
            {
                tweens.Add(t);
            }
        }

        internal static void Remove(ABSTweenComponent t)
        {
            tweens.Remove(t);
        }

        static void Clear()
        {
            foreach (ABSTweenComponent t in tweens.ToArray())
            {
                t.Kill();
            }
            tweens.Clear();
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (ABSTweenComponent t in tweens.ToArray())
            {
                if (t.killed)
                {
                    continue;
                }
                try
                {
                    if (t.HasDestroyedTarget())
                    {
                        t.Kill();
                    }
                    else
                    {
                        t.Update(dt);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    public class TweenParms
    {
        internal readonly List<PropTween> props = new List<PropTween>();
        internal EaseType easeType = EaseType.EaseOutQuad;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal TweenDelegate.TweenCallback onComplete;
        internal bool autoKill = true;
        internal bool speedBased;

        public TweenParms Prop(string propName, object endValue)
        {
            return Prop(propName, endValue, false);
        }

        public TweenParms Prop(string propName, object endValue, bool isRelative)
        {
            props.Add(new PropTween(propName, endValue, isRelative));
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            this.easeType = easeType;
            return this;
        }

        /// <summary>
        /// -1 loops forever. With a yoyo each direction counts as one loop.
        /// </summary>
        public TweenParms Loops(int loops, LoopType loopType)
        {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallback function)
        {
            onComplete = function;
            return this;
        }

        public TweenParms AutoKill(bool active)
        {
            autoKill = active;
            return this;
        }

        /// <summary>
        /// The duration given to HOTween.To becomes a speed in units per second.
        /// </summary>
        public TweenParms SpeedBased(bool speedBased)
        {
            this.speedBased = speedBased;
            return this;
        }
    }

    public class SequenceParms
    {
        /// <summary>
        /// Here every update type advances by the frame's Time.deltaTime.
        /// </summary>
        public SequenceParms UpdateType(UpdateType updateType)
        {
            return this;
        }
    }
}
