/*
 * Connects a native touch view to FormsGestureView. GestureView passes touch events to a
 * RotateGestureDetector, and the detector calls back through the listener methods to raise
 * RotationChanged and ScaleChanged. The renderer copies those values into the element's
 * RotationInfo and ScaleInfo.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using MemeCreator.Droid.CustomRenders;
using MemeCreator.Droid.Helpers;
using MemeCreator.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(FormsGestureView), typeof(GestureViewRenderer))]
namespace MemeCreator.Droid.CustomRenders
{
    public class GestureViewRenderer : ViewRenderer<FormsGestureView, GestureView>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<FormsGestureView> e)
        {
            base.OnElementChanged(e);

            // The native view and its handlers are created only on first attach, and the lambdas
            // capture that first element.
            if (e.OldElement == null)
            {
                FormsGestureView formsView = e.NewElement;
                GestureView gestureView = new GestureView(Context);
                gestureView.RotationChanged += (object sender, float f) => { formsView.RotationInfo = f; };
                gestureView.ScaleChanged += (object sender, float f) => { formsView.ScaleInfo = f; };
                SetNativeControl(gestureView);
            }


        }
    }

    public class GestureView : global::Android.Views.View, Droid.Helpers.IOnRotateGestureListener
    {
        public event EventHandler<float> RotationChanged;
        public event EventHandler<float> ScaleChanged;
        private RotateGestureDetector rotateDetector;
        private float rotation;
        private float scale;

        public GestureView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// Only this constructor creates the detector; it is the one the renderer calls.
        /// </summary>
        public GestureView(Context context) : base(context)
        {
            this.rotateDetector = new RotateGestureDetector(this);
        }

        public GestureView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public GestureView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        public GestureView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // The detector sees each event first, and the base view handles it only when the
            // detector does not consume it.
            return rotateDetector.OnTouchEvent(e) || base.OnTouchEvent(e);
        }

        public bool OnRotateBegin(RotateGestureDetector detector)
        {
            return true;
        }

        public void OnRotate(RotateGestureDetector detector)
        {
            // C# remainder keeps the sign, so an angle of -370 becomes -10 and 725 becomes 5.
            rotation = detector.Angle % 360.0f;
            RotationChanged?.Invoke(this, rotation);
        }
        

        public void OnRotateEnd(RotateGestureDetector detector) { }

        public void OnScale(RotateGestureDetector detector)
        {
            // The detector's scale is passed on unchanged.
            scale = detector.Scale;
            ScaleChanged?.Invoke(this, scale);
        }
    }
}
