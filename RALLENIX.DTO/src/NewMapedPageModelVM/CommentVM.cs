/*
 * View models for comments and small display pieces. CommentVM carries id, author, text, likes,
 * post id, one attachment, creation date and a like count held apart from Likes; LikeVM and
 * RepostedUsersVM are UserInfoVM with nothing added. PostedFromVM, Coordinate and GEOTag stand
 * alone.
 */
using System;
using System.Collections.Generic;

namespace RALLENIX.DTO.NewMapedPageModelVM
{
    public class CommentVM
    {
        public string CommentId;

        public UserInfoVM User;

        public string Text;

        public List<LikeVM> Likes;

        public string PostId;

        /// <summary>
        /// Written as Mongo.Attachment, which resolves to RALLENIX.DTO.Mongo.Attachment through the
        /// enclosing RALLENIX.DTO namespace, since this file has no using for it.
        /// </summary>
        public Mongo.Attachment Attachment;

        public DateTime CreateDate;

        public int LikesCount;
    }

    public class LikeVM : UserInfoVM
    {
    }

    public class RepostedUsersVM : UserInfoVM
    {
    }
    public class PostedFromVM
    {
        public string DevisImageUrl;

        public string NetworkImageUrl;

        public string NetworkName;
    }

    public class Coordinate
    {
        public double Longitude;

        public double Latitude;
    }

    public class GEOTag
    {
        public string PlaceName { get; set; }

        public string Type { get; set; }

        public Coordinate Coordinates { get; set; }

        public string Address { get; set; }

        /// <summary>
        /// Creates Coordinates up front so a new GEOTag never has a null Coordinates; Longitude and
        /// Latitude start at 0.
        /// </summary>
        public GEOTag()
        {
            this.Coordinates = new Coordinate();
        }
    }
}
