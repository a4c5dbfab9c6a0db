/*
 * Reduces raw rotation degrees from the Android orientation sensor to four quadrants numbered 0 to
 * 3. OrientationChanged is raised only when the quadrant actually changes. The last quadrant is
 * kept in a field exposed through CurrentOrientation, which callers can also overwrite.
 */
using System;
using Android.Content;
using Android.Hardware;
using Android.Views;

namespace MemeCreator.Droid.Helpers
{
    public class MyOrientationListener : OrientationEventListener
    {
        /// <summary>
        /// Degrees of tolerance either side of 0, 90, 180 and 270; readings between bands, such as
        /// 45, match no quadrant.
        /// </summary>
        private int threshhold = 30;
        private int curentOrientation;

        public int CurrentOrientation
        {
            get { return curentOrientation; }
            set { curentOrientation = value; }
        }

        public event EventHandler<int> OrientationChanged;

        public MyOrientationListener(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MyOrientationListener(Context context) : base(context)
        {
        }

        public MyOrientationListener(Context context, SensorDelay rate) : base(context, rate)
        {
        }

        public override void OnOrientationChanged(int orientation)
        {
            var newOrientation = 0;
            if ((orientation >= 360 - threshhold && orientation <= 360) ||
                (orientation >= 0 && orientation <= threshhold))
            {
                newOrientation = 0;
            }
            else if (orientation >= 90 - threshhold && orientation <= 90 + threshhold)
            {
                newOrientation = (int) 1;
            }
            else if (orientation >= 180 - threshhold && orientation <= 180 + threshhold)
            {
                newOrientation = (int) 2;
            }
            else if (orientation >= 270 - threshhold && orientation <= 270 + threshhold)
            {
                newOrientation = (int) 3;
            }
            else
            {
                // Readings in the gaps between bands, such as 50 or 135, keep the previous
                // quadrant. So does Android's -1 for a flat device.
                newOrientation = curentOrientation;
            }

            // Only a change is stored and announced; for example, 80 then 95 both map to 1 and
            // raise one event.
            if (newOrientation != curentOrientation)
            {
                curentOrientation = newOrientation;
                OrientationChanged?.Invoke(this, curentOrientation);
            }
        }

    
    }
}
