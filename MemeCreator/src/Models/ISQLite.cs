/*
 * Platform hook that supplies the SQLite connection used by DbRepository.
 */
using SQLite;

namespace MemeCreator.Models
{
    public interface ISQLite
    {
        SQLiteConnection GetConnection();
    }
}
