/*
 * Declares a single argument-free Update method for implementers to answer notifications.
 */
namespace RALLENIX.Core.Reciever
{
    public interface INewsListener
    {
        void  Update();
    }
}
