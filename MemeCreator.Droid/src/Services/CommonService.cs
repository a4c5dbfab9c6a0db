/*
 * Returns the orientation listener's current value, reached through the MainActivity stored in
 * Holder.
 */
using MemeCreator.Models;

namespace MemeCreator.Droid.Services
{
    public class CommonService : ICommonService
    {
        public int GetDeviceOrientation()
        {
            return Helpers.Holder.Main.orientationListener.CurrentOrientation;
        }
    }
}
