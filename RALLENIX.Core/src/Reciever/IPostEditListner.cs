/*
 * Declares one UpdatePost method that hands a GeneralPost object to implementers.
 */
using RALLENIX.DTO.Model.RALLENIX;
namespace RALLENIX.Core.Reciever
{
    public interface IPostEditListner
    {
        void UpdatePost(GeneralPost post);
    }
}
