namespace MemeCreator.Droid.Helpers
{
    /// <summary>
    /// Told by RotateGestureDetector when a two-finger turn begins, each time the fingers move (the angle, then the
    /// scale) and when one of them lifts. The turn goes on only while OnRotateBegin returns true.
    /// </summary>
    public interface IOnRotateGestureListener
    {
        bool OnRotateBegin(RotateGestureDetector detector);

        void OnRotate(RotateGestureDetector detector);

        void OnRotateEnd(RotateGestureDetector detector);

        void OnScale(RotateGestureDetector detector);
    }
}
