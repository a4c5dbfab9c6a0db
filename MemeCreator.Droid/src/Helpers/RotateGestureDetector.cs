/*
 * Tracks the first two touch pointers of a gesture and reports each move's rotation in degrees and
 * scale factor to an IOnRotateGestureListener. Pointer ids of -1 mean an empty slot: Down fills
 * the first slot, and PointerDown fills the second and snapshots both positions. The listener's
 * OnRotateBegin result then decides whether tracking proceeds. Angle and Scale are deltas against
 * the previous Move, not totals since the gesture began. Lifting either tracked pointer ends the
 * gesture.
 */
using System;
using Android.Views;


namespace MemeCreator.Droid.Helpers
{
    public class RotateGestureDetector
    {
        public bool IsInProgress { get; private set; }
        public float Angle { get; private set; }
        public float Scale { get; private set; }

        private float oldX2;
        private float oldY2;
        private float oldX1;
        private float oldY1;
        private int pointerId1;
        private int pointerId2;
        private IOnRotateGestureListener listener;
        public RotateGestureDetector(IOnRotateGestureListener listener)
        {
            this.listener = listener;
            pointerId1 = -1;
            pointerId2 = -1;
        }

        public bool OnTouchEvent(MotionEvent e)
        {
            int actionIndex = e.ActionIndex;
            int actionId = e.GetPointerId(actionIndex);
            switch (e.ActionMasked)
            {
                // A fresh touch resets the slots: the first finger becomes pointer 1 and no
                // gesture is active.
                case MotionEventActions.Down:
                    pointerId1 = actionId;
                    pointerId2 = -1;
                    IsInProgress = false;
                    break;
                case MotionEventActions.PointerDown:
                    // A third finger is ignored, because only an empty second slot gets filled.
                    if (pointerId1 != -1 && pointerId2 == -1)
                    {
                        pointerId2 = actionId;
                        int indexPointer1 = e.FindPointerIndex(pointerId1);
                        int indexPointer2 = e.FindPointerIndex(pointerId2);
                        oldX1 = e.GetX(indexPointer1);
                        oldY1 = e.GetY(indexPointer1);
                        oldX2 = e.GetX(indexPointer2);
                        oldY2 = e.GetY(indexPointer2);
                        Angle = 0;
                        if (listener != null)
                        {
                            IsInProgress = listener.OnRotateBegin(this);
                        }
                    }
                    break;
                case MotionEventActions.Move:
                    if (IsInProgress)
                    {
                        int indexPointer1 = e.FindPointerIndex(pointerId1);
                        int indexPointer2 = e.FindPointerIndex(pointerId2);
                        float newX1 = e.GetX(indexPointer1);
                        float newY1 = e.GetY(indexPointer1);
                        float newX2 = e.GetX(indexPointer2);
                        float newY2 = e.GetY(indexPointer2);
                        // Atan2 gives the direction, in radians, of the vector from pointer 2 to
                        // pointer 1, before and after this move.
                        double angle1 = Math.Atan2(oldY1 - oldY2, oldX1 - oldX2);
                        double angle2 = Math.Atan2(newY1 - newY2, newX1 - newX2);
                        float newAngle = (float)(angle1 - angle2);
                        // Example: pointer 2 at (0,0) and pointer 1 moving from (10,0) to (0,10)
                        // gives 0 minus pi/2, so Angle is -90. With y pointing down the screen,
                        // that is a clockwise turn.
                        Angle = newAngle * (180 / (float)Math.PI);
                        listener?.OnRotate(this);

                        var oldLine = Math.Pow(oldX1 - oldX2, 2) + Math.Pow(oldY1 - oldY2, 2);
                        var newLine = Math.Pow(newX1 - newX2, 2) + Math.Pow(newY1 - newY2, 2);
                        // Ratio of finger distances: fingers 100 px apart that move to 120 px
                        // apart give a Scale of 1.2.
                        Scale = (float)Math.Sqrt(newLine / oldLine);
                        listener?.OnScale(this);

                        // Saving the new positions makes the next Move measure only the change
                        // since this one.
                        oldX1 = newX1;
                        oldY1 = newY1;
                        oldX2 = newX2;
                        oldY2 = newY2;
                    }
                    break;
                case MotionEventActions.Up:
                case MotionEventActions.PointerUp:
                    if (IsInProgress)
                    {
                        // If the first pointer lifts, the second is promoted to first. Either way
                        // the second slot ends empty, which ends the gesture below.
                        if (actionId == pointerId1)
                        {
                            pointerId1 = pointerId2;
                            pointerId2 = -1;
                        }
                        else if (actionId == pointerId2)
                        {
                            pointerId2 = -1;
                        }
                        if (pointerId1 == -1 || pointerId2 == -1)
                        {
                            IsInProgress = false;
                            listener?.OnRotateEnd(this);
                        }
                    }
                    break;
            }
            // Every event is reported as consumed, whatever its type.
            return true;
        }
    }
}
