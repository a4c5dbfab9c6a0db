/*
 * Database row for a linked social account. It reuses all of Account's fields and adds an
 * auto-incremented key.
 */
using RALLENIX.DTO.Mongo;
using SQLite;

namespace MemeCreator.DAL.Entities
{
    public class DbAccount : Account
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
    }
}
