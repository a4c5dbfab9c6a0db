/*
 * Describes a drive account by int id, network type, name, email, token and token secret; every
 * member is virtual, so subclasses may override any of them.
 */
namespace RALLENIX.DTO.Mongo
{
    public class DriveAccount
    {
        public virtual int Id { get; set; }

        public virtual string NetworkType { get; set; }

        public virtual string Name { get; set; }

        public virtual string Email { get; set; }

        public virtual string Token { get; set; }

        public virtual string TokenSecret { get; set; }
    }
}
