/*
 * Fetches VKontakte city titles for the given ids by blocking for up to 20 seconds on an
 * asynchronous repository callback, then returns whatever titles arrived.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using RALLENIX.Core.Repository;
using RALLENIX.DTO.Mongo;

#endregion

namespace RALLENIX.Core.Reciever.SocialNetworkData
{
    /// <summary>
    /// Список городов
    /// </summary>
    public static class Cities
    {
        /// <summary>
        /// Возвращает список городов
        /// </summary>
        /// <param name="account">Аккаунт пользователя (необходимо для создания ключа)</param>
        /// <param name="Ids">Лист фильтров</param>
        /// <returns>Список полученных городов</returns>
        public static List<string> GetVkontakteCities(Account account, string Ids)
        {
            var mre = new ManualResetEvent(false);
            var vkCities = new List<string>();
            new VKRepository(account.SourceNetworkId, account.Token).GetCities(cities =>
            {
                // The catch makes sure the wait is released even if the response carries no data.
                // In that case, and on error or timeout, an empty list is returned.
                try
                {
                    if (cities != null)
                    {
                        vkCities.AddRange(cities.response.Select(city => city.title));
                    }
                    mre.Set();
                }
                catch (Exception)
                {
                    mre.Set();
                }
            }, err => mre.Set(), Ids);
            mre.WaitOne(20000);
            return vkCities;
        }
    }
}
