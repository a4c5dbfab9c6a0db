// Stand-in for Mono.Android's Android.Views: views without drawing, a surface that exists while its view is attached
// to the window, the window's display (upright: the activity keeps portrait), touch events and the orientation sensor.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context)
        {
        }

        public Context Context { get; }

        public Android.Content.Res.Resources Resources => Context.Resources;

        public Android.Graphics.Drawables.Drawable Background { get; private set; }

        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable d)
        {
            Background = d;
        }

        /// <summary>Nothing is drawn, so padding and layout requests change nothing.</summary>
        public void SetPadding(int left, int top, int right, int bottom)
        {
        }

        public void RequestLayout()
        {
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            return false;
        }

        internal virtual void DispatchAttachedToWindow()
        {
        }

        internal virtual void DispatchDetachedFromWindow()
        {
        }
    }

    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public void AddView(View child)
        {
            // Accepts a view that is already a child here or elsewhere, where Android throws
            // IllegalStateException when the child already has a parent.
            _children.Add(child);
        }

        public void RemoveView(View child)
        {
            _children.Remove(child);
        }

        internal override void DispatchAttachedToWindow()
        {
            foreach (var child in _children.ToList())
                child.DispatchAttachedToWindow();
        }

        internal override void DispatchDetachedFromWindow()
        {
            foreach (var child in _children.ToList())
                child.DispatchDetachedFromWindow();
        }
    }

    public interface ISurfaceHolder : IJavaObject
    {
        void AddCallback(ISurfaceHolderCallback callback);
    }

    public interface ISurfaceHolderCallback : IJavaObject
    {
        void SurfaceChanged(ISurfaceHolder holder, Android.Graphics.Format format, int width, int height);

        void SurfaceCreated(ISurfaceHolder holder);

        void SurfaceDestroyed(ISurfaceHolder holder);
    }

    /// <summary>Its surface is created (then sized) once the view is attached to the window and destroyed when it leaves.</summary>
    public class SurfaceView : View
    {
        private readonly SurfaceHolder _holder = new SurfaceHolder();
        private bool _hasSurface;

        public SurfaceView(Context context) : base(context)
        {
        }

        public ISurfaceHolder Holder => _holder;

        internal override void DispatchAttachedToWindow()
        {
            // Creation waits for a posted message, and SurfaceChanged then gives the whole
            // display's pixel size in Rgb565, where Android reports the size of the surface, which
            // follows the view's.
            Android.OS.Looper.MainLooper.Post(() =>
            {
                if (_hasSurface)
                    return;
                _hasSurface = true;
                var metrics = Resources.DisplayMetrics;
                foreach (var callback in _holder.Callbacks.ToList())
                    callback.SurfaceCreated(_holder);
                foreach (var callback in _holder.Callbacks.ToList())
                    callback.SurfaceChanged(_holder, Android.Graphics.Format.Rgb565, metrics.WidthPixels, metrics.HeightPixels);
            });
        }

        internal override void DispatchDetachedFromWindow()
        {
            if (!_hasSurface)
                return;
            _hasSurface = false;
            foreach (var callback in _holder.Callbacks.ToList())
                callback.SurfaceDestroyed(_holder);
        }

        private class SurfaceHolder : Java.Lang.Object, ISurfaceHolder
        {
            public List<ISurfaceHolderCallback> Callbacks { get; } = new List<ISurfaceHolderCallback>();

            public void AddCallback(ISurfaceHolderCallback callback)
            {
                Callbacks.Add(callback);
            }
        }
    }

    public enum SurfaceOrientation
    {
        Rotation0,
        Rotation90,
        Rotation180,
        Rotation270
    }

    public class Display : Java.Lang.Object
    {
        public SurfaceOrientation Rotation => SurfaceOrientation.Rotation0;
    }

    public interface IWindowManager : IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    internal class WindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        PointerDown = 5,
        PointerUp = 6
    }

    /// <summary>A touch event; pointer i has id i.</summary>
    public class MotionEvent : Java.Lang.Object
    {
        private readonly float[] _xy;

        /// <summary>The screen's report of a touch: the action, the pointer it concerns and each pointer's x, y.</summary>
        public MotionEvent(MotionEventActions action, int actionIndex, params float[] xy)
        {
            ActionMasked = action;
            ActionIndex = actionIndex;
            _xy = xy;
        }

        public MotionEventActions ActionMasked { get; }
        public int ActionIndex { get; }

        public int GetPointerId(int pointerIndex)
        {
            return pointerIndex;
        }

        public int FindPointerIndex(int pointerId)
        {
            return pointerId < _xy.Length / 2 ? pointerId : -1;
        }

        public float GetX(int pointerIndex)
        {
            return _xy[2 * pointerIndex];
        }

        public float GetY(int pointerIndex)
        {
            return _xy[2 * pointerIndex + 1];
        }
    }

    /// <summary>Told the device's angle (0-359 degrees) by the sensor while enabled.</summary>
    public abstract class OrientationEventListener : Java.Lang.Object
    {
        internal static List<OrientationEventListener> Enabled { get; } = new List<OrientationEventListener>();

        protected OrientationEventListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected OrientationEventListener(Context context)
        {
        }

        protected OrientationEventListener(Context context, Android.Hardware.SensorDelay rate)
        {
        }

        public abstract void OnOrientationChanged(int orientation);

        public bool CanDetectOrientation()
        {
            // Always true, where Android answers true only when the device has a sensor it can use
            // for orientation.
            return true;
        }

        public void Enable()
        {
            // Only records the listener once in the shared Enabled list, where Android registers
            // it with the orientation sensor at the rate given to the constructor, which these
            // constructors ignore.
            if (!Enabled.Contains(this))
                Enabled.Add(this);
        }
    }
}
