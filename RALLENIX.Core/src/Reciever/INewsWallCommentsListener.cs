/*
 * Declares an Update method whose caller passes an integer count to implementers.
 */
namespace RALLENIX.Core.Reciever
{
    public interface INewsWallCommentsListener
    {
        void Update(int count);
    }
}
