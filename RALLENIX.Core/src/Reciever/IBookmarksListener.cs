/*
 * Declares one parameterless Update method that implementers provide as a notification hook.
 */
namespace RALLENIX.Core.Reciever
{
    public interface IBookmarksListener
    {
        void Update();
    }
}
