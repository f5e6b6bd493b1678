/*
 * Time-based tweens for UI values. Each animation records Time.time when it is constructed.
 * GetParameter turns the elapsed time into a fraction from 0 to 1. GetValue combines that fraction
 * with the start and target values through the curve, or through Quaternion.Lerp for rotations.
 * Callers poll GetValue, which returns a boxed value they must cast, and check IsFinished. None of
 * these classes invokes the completion callback; it is only exposed through Completed, so the
 * caller must run it.
 */
using System;
using UnityEngine;

namespace PeldaRia.UI.Animations
{
    public abstract class BaseAnimation
    {
        /// <summary>
        /// Matches the signature of Mathf.SmoothStep and Mathf.Lerp, so either can be passed
        /// directly.
        /// </summary>
        public delegate float Interpolate(float a, float b, float t);
        public const float DefaultDuration = 0.3f;

        protected float       startTime;
        protected float       duration;
        protected Action      completed;
        protected Interpolate curve;

        public abstract object GetValue();

        protected BaseAnimation(float duration = DefaultDuration,
                                Action completed = null,
                                Interpolate curve = null)
        {
            this.startTime = Time.time;
            this.duration = duration;
            this.completed = completed;
            // A null curve means SmoothStep, which eases in and out; pass Mathf.Lerp for constant
            // speed.
            this.curve = curve ?? Mathf.SmoothStep;
        }

        /// <summary>
        /// Not clamped: it goes negative once the animation is over, e.g. 0.5 s into a 0.3 s
        /// animation gives -0.2.
        /// </summary>
        public float RemainingTime => duration - (Time.time - startTime);

        public Action Completed => completed;

        /// <summary>
        /// Uses a strict comparison, so at exactly startTime + duration the animation still counts
        /// as running.
        /// </summary>
        public bool IsFinished => Time.time > startTime + duration;

        protected float GetParameter()
        {
            // Avoids dividing by zero: a zero or negative duration jumps straight to the target.
            if (duration <= 0)
            {
                return 1f;
            }
            // E.g. 0.15 s into a 0.3 s animation gives 0.5; the result stays between 0 and 1 after
            // the end.
            return Mathf.Clamp01((Time.time - startTime) / duration); 
        }
    }

    public class ColorAnimation : BaseAnimation
    {
        protected Color startValue;
        protected Color targetValue;

        public ColorAnimation(Color startValue,
                              Color targetValue,
                              float duration = DefaultDuration,
                              Action completed = null,
                              Interpolate curve = null)
            : base(duration, completed, curve)
        { 
            this.startValue = startValue;
            this.targetValue = targetValue;
        }

        public override object GetValue()
        {
            var t = GetParameter();
            // Each channel, alpha included, is interpolated separately with the same fraction.
            var r = this.curve(this.startValue.r, this.targetValue.r, t);
            var g = this.curve(this.startValue.g, this.targetValue.g, t);
            var b = this.curve(this.startValue.b, this.targetValue.b, t);
            var a = this.curve(this.startValue.a, this.targetValue.a, t);

            return new Color(r, g, b, a);
        }
    }

    public class FloatAnimation : BaseAnimation
    {
        protected float startValue;
        protected float targetValue;

        public FloatAnimation(float startValue,
                              float targetValue,
                              float duration = DefaultDuration,
                              Action completed = null,
                              Interpolate curve = null)
            : base(duration, completed, curve)
        {
            this.startValue = startValue;
            this.targetValue = targetValue;
        }

        /// <summary>
        /// The setter changes only the target, not the start or the timer, so the current value can
        /// jump toward the new target.
        /// </summary>
        public float TargetValue
        {
            get
            {
                return targetValue;
            }
            set
            {
                targetValue = value;
            }
        }  

        public override object GetValue()
        {
            var t = GetParameter();
            return this.curve(this.startValue, this.targetValue, t);
        }
    }

    public class QuaternionAnimation : BaseAnimation
    {
        protected Quaternion startValue;
        protected Quaternion targetValue;

        public QuaternionAnimation(Quaternion startValue, 
                                   Quaternion targetValue, 
                                   float duration = DefaultDuration, 
                                   Action completed = null, 
                                   Interpolate curve = null)
            : base(duration, completed, curve)
        {
            this.startValue = startValue;
            this.targetValue = targetValue;
        }

        /// <summary>
        /// Retargets without a jump. The current rotation becomes the new start, and the remaining
        /// time becomes the new duration from now, so the end time is kept. If the animation has
        /// already finished, the remaining time is zero or negative, and GetParameter then snaps
        /// straight to the new target.
        /// </summary>
        public void UpdateTargetValue(Quaternion newTrargetValue)
        {
            startValue = (Quaternion)GetValue();
            duration = RemainingTime;
            startTime = Time.time;
            targetValue = newTrargetValue;
        }

        #region BaseAnimation

        public override object GetValue()
        {
            var t = GetParameter();
            // The curve given to the constructor is not used here; rotations always follow
            // Quaternion.Lerp.
            return Quaternion.Lerp(startValue, targetValue, t);
        }

        #endregion
    }

    public class Vector2Animation : BaseAnimation
    {
        protected Vector2 startValue;
        protected Vector2 targetValue;

        public Vector2Animation(Vector2 startValue, 
                                Vector2 targetValue, 
                                float duration = DefaultDuration, 
                                Action completed = null, 
                                Interpolate curve = null)
            : base(duration, completed, curve)
        {
            this.startValue = startValue;
            this.targetValue = targetValue;
        }

        public override object GetValue()
        { 
            var t = GetParameter();
            var x = this.curve(this.startValue.x, this.targetValue.x, t);
            var y = this.curve(this.startValue.y, this.targetValue.y, t);
                
            return new Vector2(x, y);
        }
    }

    public class Vector3Animation : BaseAnimation
    {
        protected Vector3 startValue;
        protected Vector3 targetValue;

        public Vector3Animation(Vector3 startValue,
                                Vector3 targetValue,
                                float duration = DefaultDuration,
                                Action completed = null,
                                Interpolate curve = null)
            : base(duration, completed, curve)
        {
            this.startValue = startValue;
            this.targetValue = targetValue;
        }

        public override object GetValue()
        {
            var t = GetParameter();
            var x = this.curve(this.startValue.x, this.targetValue.x, t);
            var y = this.curve(this.startValue.y, this.targetValue.y, t);
            var z = this.curve(this.startValue.z, this.targetValue.z, t);

            return new Vector3(x, y, z);
        }
    }
}
