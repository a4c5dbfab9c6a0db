/*
 * Pairs a picture URL with the PageInfo of its sender.
 */
using RALLENIX.DTO.Mongo;

namespace RALLENIX.DTO.Mongo
{
    public class Meme
    {
        public string PictureUrl { get; set; }

        public PageInfo Sender { get; set; }
    }
}
