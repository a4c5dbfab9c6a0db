/*
 * Plain display row for one friend: a numeric id, a name, a photo and a network type, with no
 * protobuf attributes.
 */
namespace RALLENIX.DTO.Model
{
    public class FriendsListModel
    {
        public int FriendId { get; set; }
        public string Name { get; set; }
        public string Photo { get; set; }
        public string SocialType { get; set; }
    }
}
