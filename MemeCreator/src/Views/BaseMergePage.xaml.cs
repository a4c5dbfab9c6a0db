/*
 * Base page for merge screens that turns touch gestures into changes on the overlay image of a
 * BaseMergeViewModel: pan moves it, pinch and the wrapper's scale events resize it, and rotation
 * events and marker drags turn it. Subclasses must set _viewModel before any gesture arrives,
 * because every handler reads it. Transform changes clear SavedPreviously, and most are followed
 * by MoveMarker so the marker tracks the overlay.
 */
using System;
using MemeCreator.ViewModels;
using Xamarin.Forms;

namespace MemeCreator.Views
{
    public partial class BaseMergePage : ContentPage
    {
        public BaseMergeViewModel _viewModel;
        /// <summary>
        /// Running overlay scale, and the value that is clamped; ChangeScale adds gesture factors
        /// to it as offsets.
        /// </summary>
        public double currentScale = 1;

        public BaseMergePage()
        {
            InitializeComponent();
        }

        protected virtual void AddImage()
        {

        }

        protected virtual void RemoveImage()
        {

        }

        protected void StackLayoutWrapperOnScaleChanged(object sender, float f)
        {
            if (!_viewModel.CanMoveImage || _viewModel.OverlayImageVM == null)
            {
                return;
            }
            ChangeScale(f);
            _viewModel.MoveMarker();
        }

        protected void StackLayoutWrapperOnRotationChanged(object sender, float f)
        {
            if (!_viewModel.CanMoveImage || _viewModel.OverlayImageVM == null)
            {
                return;
            }
            // Rotation events are subtracted from the angle, while MarkerDrag adds its offset.
            _viewModel.OverlayImageVM.Angle -= f;
            _viewModel.SavedPreviously = false;
            _viewModel.MoveMarker();
        }

        protected void MarkerDrag(object sender, PanUpdatedEventArgs e)
        {
            if (!_viewModel.CanMoveImage)
            {
                return;
            }

            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    // The overlay's centre, in the same coordinates as its X and Y; the drag
                    // rotates and scales the overlay about this point.
                    var xCenter = _viewModel.OverlayImageVM.X + _viewModel.OverlayImageVM.DisplayWidth / 2;
                    var yCenter = _viewModel.OverlayImageVM.Y + _viewModel.OverlayImageVM.DisplayHeight / 2;
                    var x = (sender as Image).TranslationX;
                    var y = (sender as Image).TranslationY;

                    // Pan totals count from the gesture start, so adding the marker's translation
                    // gives the finger position.
                    var tempx = e.TotalX + x;
                    var tempy = e.TotalY + y;

                    _viewModel.OverlayMarker.X = (float)tempx;
                    _viewModel.OverlayMarker.Y = (float)tempy;

                    // The scale factor is the current distance from the centre divided by the
                    // starting distance. For example, a start of 50 and a current distance of 75
                    // gives 1.5.
                    var startTouchLength = Math.Sqrt(Math.Pow(x - xCenter, 2) + Math.Pow(y - yCenter, 2));
                    var currentTouchLength = Math.Sqrt(Math.Pow(tempx - xCenter, 2) + Math.Pow(tempy - yCenter, 2));

                    var startTouchAngle = Math.Atan2(y - yCenter, x - xCenter) * 180 / (float)Math.PI;
                    var currentTouchAngle = Math.Atan2(tempy - yCenter, tempx - xCenter) * 180 / (float)Math.PI;

                    // Wraps the angle difference into -180..180 so crossing the atan2 seam turns
                    // the short way: 170 to -170 gives -340, corrected to 20.
                    var offsetAngle = (float)(currentTouchAngle - startTouchAngle);
                    if (offsetAngle < -180f)
                    {
                        offsetAngle += 360;
                    }

                    if (offsetAngle > 180)
                    {
                        offsetAngle -= 360;
                    }

                    _viewModel.OverlayImageVM.Angle += offsetAngle;
                    var scroll = currentTouchLength / startTouchLength;
                    ChangeScale((float)scroll);

                    _viewModel.MoveMarker();
                    break;
            }

            _viewModel.MoveMarker();
        }

        protected void ChangeScale(float scale)
        {
            // Adds the factor's excess over 1, so 1.2 raises the scale by 0.2 (1 → 1.2 → 1.4 on
            // repeated calls) and 0.8 lowers it by 0.2. The result is then held within
            // MinScale..MaxScale.
            currentScale += scale - 1;

            if (currentScale >= _viewModel.MaxScale)
            {
                currentScale = _viewModel.MaxScale;
            }

            if (currentScale <= _viewModel.MinScale)
            {
                currentScale = _viewModel.MinScale;
            }

            _viewModel.SavedPreviously = false;
            _viewModel.OverlayImageVM.Scale = (float)currentScale;
        }

        protected void OverlayImagePanGesture_PanUpdated(object sender, PanUpdatedEventArgs e)
        {
            if (!_viewModel.CanMoveImage)
            {
                return;
            }

            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    _viewModel.TranslateOverlayImage((float)e.TotalX, (float)e.TotalY);
                    break;
            }
        }

        protected void PinchGestureRecognizer_OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (!_viewModel.CanMoveImage)
            {
                return;
            }

            switch (e.Status)
            {
                case GestureStatus.Running:
                    // Xamarin reports the pinch Scale relative to the previous update, so each
                    // update nudges currentScale by that change.
                    ChangeScale((float)e.Scale);
                    _viewModel.MoveMarker();

                    break;
            }
        }
    }
}
