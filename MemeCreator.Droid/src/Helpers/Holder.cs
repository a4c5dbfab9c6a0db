/*
 * Static slot holding the MainActivity so Android services can reach it.
 */
using Xamarin.Forms;

namespace MemeCreator.Droid.Helpers
{
    public class Holder
    {
        public static MainActivity Main;

        
    }
}
