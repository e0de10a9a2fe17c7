// Working replacement for the DOTween library (DG.Tweening), written from the scripts' calls: tweens
// that move, scale and rotate over their duration after their delay, and sequences, on the engine
// stand-in's scaled clock, so that Time.timeScale 0 halts them. It is not DOTween's code; see
// README.md.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these two eases exist here, and any ease except Linear plays as OutQuad, part * (2 -
    /// part). DOTween itself offers many more eases.
    /// </summary>
    public enum Ease { OutQuad, Linear }

    public enum LoopType { Restart, Incremental }

    public enum RotateMode { Fast }

    public abstract class Tween
    {
        internal float _delay;
        internal float _elapsed;
        internal int _loops = 1;
        internal LoopType _loopType;
        internal Ease _ease = Ease.OutQuad;
        internal bool _relative;
        internal bool _killed;
        internal TweenCallback _onComplete;

        internal abstract float LoopDuration { get; }

        internal float Duration => _loops < 0 ? float.PositiveInfinity : _delay + LoopDuration * _loops;

        /// <summary>
        /// Sets what the tween shows at the given time since it began, its delay included.
        /// </summary>
        internal abstract void Goto(float time);

        /// <summary>
        /// With complete, a tween that ends goes to its end and calls its OnComplete first; one
        /// that loops forever just stops.
        /// </summary>
        public void Kill(bool complete = false)
        {
            if (_killed)
            {
                return;
            }
            _killed = true;
            DOTween._tweens.Remove(this);
            if (complete && _loops >= 0)
            {
                Goto(Duration);
                _onComplete?.Invoke();
            }
        }

        /// <summary>
        /// The loop that the time falls in, and how far into it, from 0 to 1.
        /// </summary>
        internal (int loop, float part) Position(float time)
        {
            float t = time - _delay;
            if (LoopDuration <= 0f)
            {
                return (0, 1f);
            }
            int loop = (int)(t / LoopDuration);
            if (_loops >= 0 && loop >= _loops)
            {
                return (_loops - 1, 1f);
            }
            return (loop, t / LoopDuration - loop);
        }
    }

    public sealed class Tweener : Tween
    {
        private readonly Object _target;
        private readonly Func<Vector3> _get;
        private readonly Action<Vector3> _set;
        private readonly Vector3 _end;
        private readonly Vector3 _axes;
        private readonly float _duration;
        private bool _started;
        private Vector3 _from;
        private Vector3 _change;

        internal Tweener(Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, Vector3 axes, float duration)
        {
            _target = target;
            _get = get;
            _set = set;
            _end = end;
            _axes = axes;
            _duration = duration;
        }

        internal bool TargetGone => !_target;

        internal override float LoopDuration => _duration;

        internal override void Goto(float time)
        {
            if (time < _delay || !_target)
            {
                return;
            }
            if (!_started)
            {
                _started = true;
                _from = _get();
                Vector3 change = _relative ? _end : _end - _from;
                _change = new Vector3(change.x * _axes.x, change.y * _axes.y, change.z * _axes.z);
            }
            (int loop, float part) = Position(time);
            float eased = _ease == Ease.Linear ? part : part * (2f - part);
            Vector3 value = (_loopType == LoopType.Incremental ? _from + _change * loop : _from) + _change * eased;
            Vector3 now = _get();
            _set(new Vector3(_axes.x != 0f ? value.x : now.x, _axes.y != 0f ? value.y : now.y, _axes.z != 0f ? value.z : now.z));
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween, TweenCallback callback)> _items = new List<(float, Tween, TweenCallback)>();
        private float _length;
        private int _loop = -1;
        private float _last;

        internal override float LoopDuration => _length;

        public Sequence Append(Tween tween)
        {
            DOTween._tweens.Remove(tween);
            _items.Add((_length, tween, null));
            _length += tween.Duration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            _length += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            _items.Add((_length, null, callback));
            return this;
        }

        /// <summary>
        /// Each loop plays the parts again from their first start values; a callback runs once a
        /// loop, when the time passes it.
        /// </summary>
        internal override void Goto(float time)
        {
            if (time < _delay)
            {
                return;
            }
            (int loop, float part) = Position(time);
            float t = part * _length;
            if (loop != _loop)
            {
                _loop = loop;
                _last = -1f;
            }
            foreach ((float at, Tween tween, TweenCallback callback) in _items.ToArray())
            {
                if (t >= at && tween != null)
                {
                    tween.Goto(Math.Min(t - at, tween.Duration));
                }
                else if (t >= at && _last < at)
                {
                    callback();
                }
            }
            _last = t;
        }
    }

    public static class DOTween
    {
        internal static List<Tween> _tweens = new List<Tween>();
        private static DOTweenComponent _component;

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T tween) where T : Tween
        {
            if (!_component)
            {
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                _component = go.AddComponent<DOTweenComponent>();
            }
            _tweens.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in _tweens.ToArray())
            {
                if (tween._killed || (tween as Tweener)?.TargetGone == true)
                {
                    _tweens.Remove(tween);
                    continue;
                }
                tween._elapsed += deltaTime;
                tween.Goto(tween._elapsed);
                if (tween._elapsed >= tween.Duration)
                {
                    tween._killed = true;
                    _tweens.Remove(tween);
                    tween._onComplete?.Invoke();
                }
            }
        }
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update() => DOTween.Update(Time.deltaTime);
    }

    public static class ShortcutExtensions
    {
        private static Tweener To(Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, Vector3 axes, float duration) => DOTween.Add(new Tweener(target, get, set, end, axes, duration));

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) => To(t, () => t.position, v => t.position = v, endValue, Vector3.one, duration);

        public static Tweener DOMoveX(this Transform t, float endValue, float duration) => To(t, () => t.position, v => t.position = v, new Vector3(endValue, 0f, 0f), new Vector3(1f, 0f, 0f), duration);

        public static Tweener DOMoveY(this Transform t, float endValue, float duration) => To(t, () => t.position, v => t.position = v, new Vector3(0f, endValue, 0f), new Vector3(0f, 1f, 0f), duration);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) => To(t, () => t.localPosition, v => t.localPosition = v, new Vector3(0f, endValue, 0f), new Vector3(0f, 1f, 0f), duration);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) => To(t, () => t.localScale, v => t.localScale = v, endValue, Vector3.one, duration);

        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);

        public static Tweener DOScaleY(this Transform t, float endValue, float duration) => To(t, () => t.localScale, v => t.localScale = v, new Vector3(0f, endValue, 0f), new Vector3(0f, 1f, 0f), duration);

        /// <summary>
        /// The rotate mode is ignored, and the Euler angles move straight from their start values
        /// to the end values. Going from 350 to 10 degrees therefore turns 340 degrees backwards,
        /// where DOTween's RotateMode.Fast takes the short way of 20 degrees.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode) => To(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, Vector3.one, duration);

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration) => To(t, () => t.anchoredPosition, v => t.anchoredPosition = v, new Vector3(endValue, 0f, 0f), new Vector3(1f, 0f, 0f), duration);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t._delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t._ease = ease;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            t._relative = true;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t._loops = loops;
            t._loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t._onComplete = action;
            return t;
        }
    }
}
