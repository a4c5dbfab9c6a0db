/*
 * Flat view model of a user: three image URL sizes, name, URL in another network, user id, network
 * type, page type and an online flag.
 */
using RALLENIX.DTO.Mongo;

namespace RALLENIX.DTO.NewMapedPageModelVM
{
    public class UserInfoVM
    {
        //SmallImage
        public string SmallImageUrl;

        public string MediumImageUrl;

        public string LargeImageUrl;

        public string Name;

        public string UrlInOtherNetwork;

        public string UserId;

        public string NetworkType;

        public PageType Type;

        public bool IsOnline;
    }
}
