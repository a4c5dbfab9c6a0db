/*
 * Local SQLite cache of community meme images and linked social accounts. Every read and write
 * goes through one static lock. Several repositories each open their own connection from ISQLite
 * yet never touch the database at the same time. Saving skips rows already stored, so repeated
 * calls only add new items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MemeCreator.DAL.Entities;
using MemeCreator.Models;
using Xamarin.Forms;
using RALLENIX.DTO.Mongo;

namespace MemeCreator.DAL
{
    /// <summary>
    /// Репозиторий базы данных
    /// </summary>
    public class DbRepository
    {
        #region Fields

        /// <summary>
        /// Static, so the lock spans all instances, including the one each MainViewModel creates.
        /// </summary>
        static readonly object Locker = new object();
        SQLite.SQLiteConnection _database;

        #endregion

        /// <summary>
        /// Gets a connection from the platform and creates both tables if they do not exist yet.
        /// Any exception here is swallowed, so _database can stay null. Every method below would
        /// then throw NullReferenceException.
        /// </summary>
        public DbRepository()
        {
            try
            {
                _database = DependencyService.Get<ISQLite>().GetConnection();
                _database.CreateTable<DbMemeItems>();
                _database.CreateTable<DbAccount>();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        #region Методы

        /// <summary>
        /// Reads the community's stored rows once, then inserts each meme whose ImageUrl is not
        /// among them. The stored list is not refreshed during the loop. Two memes with the same
        /// ImageUrl in one call are therefore both inserted.
        /// </summary>
        public void SaveStickerSet(string communityId, List<MemeItem> memes)
        {
            lock (Locker)
            {
                var itemsList = _database.Table<DbMemeItems>()
                    .Where(a => a.CommunityId == communityId).ToList();
                foreach (var memeItem in memes)
                {
                    // Matching is by ImageUrl only within this community; the same URL under
                    // another community id is stored again.
                    if (itemsList == null ||
                        !itemsList.Any(x => x.ImageUrl == memeItem.ImageUrl))
                    {
                        _database.Insert(new DbMemeItems
                        {
                            CommunityId = communityId,
                            ImageUrl = memeItem.ImageUrl,
                            PostId = memeItem.PostId,
                            Price = memeItem.Price
                        });
                    }
                }
                _database.Commit();
            }
        }

        /// <summary>
        /// Runs the query on a thread-pool thread under the shared lock and maps each row back into
        /// a MemeItem with its Price. An unknown community gives an empty list.
        /// </summary>
        public async Task<List<MemeItem>> GetItems(string communityId)
        {
            return await Task.Run(() =>
            {
                lock (Locker)
                {
                    return _database.Table<DbMemeItems>()
                        .Where(x => x.CommunityId == communityId)
                        ?.ToList()
                        .Select(dbMemeItems => new MemeItem(dbMemeItems.ImageUrl, dbMemeItems.PostId){Price = dbMemeItems.Price})
                        .ToList();
                }
            });
        }

        /// <summary>
        /// Inserts an account only if no stored row has the same SourceNetworkId. An existing row
        /// is left as is, so a newer Token or TokenSecret for that id is not saved.
        /// </summary>
        public void SaveAccount(Account account)
        {
            lock (Locker)
            {
                var dbAccount = _database.Table<DbAccount>().FirstOrDefault(a => a.SourceNetworkId == account.SourceNetworkId);

                if(dbAccount != null)
                    return;
                _database.Insert(new DbAccount
                {
                    SourceNetworkId = account.SourceNetworkId,
                    AvatarUrl = account.AvatarUrl,
                    Name = account.Name,
                    NetworkType = account.NetworkType,
                    Token = account.Token,
                    TokenSecret = account.TokenSecret
                });

                    _database.Commit();
            }
        }

        /// <summary>
        /// Returns every stored account, each with its auto-incremented Id, in whatever order
        /// SQLite reads them.
        /// </summary>
        public List<DbAccount> GetAllAccounts()
        {
            lock (Locker)
            {
                return _database.Table<DbAccount>().ToList();
            }
        }

        #endregion
    }
}
