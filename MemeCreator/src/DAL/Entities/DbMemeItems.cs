/*
 * Database row for one cached meme image, grouped by community and keyed by an auto-incremented
 * id.
 */
using SQLite;

namespace MemeCreator.DAL.Entities
{
    public class DbMemeItems
    {
        #region Properties

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Lookup column used by DbRepository for both reading and de-duplicating; it has no index
        /// or unique constraint.
        /// </summary>
        public string CommunityId { get; set; }

        public string ImageUrl { get; set; }

        public string PostId { get; set; }

        public string Price { get; set; }

        #endregion
    }
}
