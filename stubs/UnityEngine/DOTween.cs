// Stand-in for DOTween: not DOTween's code, only the members that src/ calls. Tweens move a transform
// from its current value to the target over the duration in scaled time, stepped by the Engine each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { OutQuad, InOutQuad }

    public enum LoopType { Restart, Yoyo }

    public class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal Action<float> apply;
        internal bool killed, paused;

        public Tween SetEase(Ease ease) { this.ease = ease; return this; }
        public Tween SetLoops(int loops, LoopType loopType) { this.loops = loops; this.loopType = loopType; return this; }
        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }

        /// <summary>Jumps to the end and calls OnComplete.</summary>
        public void Complete()
        {
            if (killed)
                return;
            killed = true;
            apply(loops > 0 && loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f);
            DOTween.Call(onComplete);
        }

        internal void Step(float delta)
        {
            if (target is UnityEngine.Object o && o == null)
            {
                killed = true;
                return;
            }
            elapsed += delta;
            int loop = duration > 0f ? (int)(elapsed / duration) : int.MaxValue;
            if (loops >= 0 && loop >= loops)
            {
                Complete();
                return;
            }
            float t = (elapsed - loop * duration) / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                t = 1f - t;
            apply(Eased(t));
        }

        float Eased(float t)
        {
            if (ease == Ease.InOutQuad)
                return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            return 1f - (1f - t) * (1f - t);
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Add(object target, float duration, Action<float> apply)
        {
            var tween = new Tweener { target = target, duration = duration, apply = apply };
            tweens.Add(tween);
            return tween;
        }

        internal static void Step(float delta)
        {
            foreach (Tween tween in tweens.ToArray())
                if (!tween.killed && !tween.paused)
                    tween.Step(delta);
            tweens.RemoveAll(t => t.killed);
        }

        internal static void Call(TweenCallback callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public static void Kill(object target)
        {
            foreach (Tween tween in tweens)
                if (Equals(tween.target, target))
                    tween.killed = true;
        }

        public static void KillAll() => tweens.ForEach(t => t.killed = true);
        public static void PauseAll() => tweens.ForEach(t => t.paused = true);
        public static void PlayAll() => tweens.ForEach(t => t.paused = false);
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.position;
            return DOTween.Add(target, duration, p => target.position = start + (endValue - start) * p);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            float start = target.position.y;
            return DOTween.Add(target, duration, p =>
            {
                Vector3 position = target.position;
                position.y = start + (endValue - start) * p;
                target.position = position;
            });
        }

        public static void DOKill(this Component target) => DOTween.Kill(target);
    }
}
