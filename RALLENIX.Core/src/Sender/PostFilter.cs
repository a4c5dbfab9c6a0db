using RALLENIX.DTO.Mongo;
using RALLENIX.DTO.Interfaces;
using RALLENIX.Core.Reciever.SocialNetworkData;
using RALLENIX.Core.Client;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Generic;


namespace RALLENIX.Core.Sender
{
    /// <summary>
    /// Manages the AccountFilter Collection
    /// </summary>
    public static class PostFilter
    {

        #region ApiCalls

        /// <summary>
        /// Sets the Flag IsChecked for the specified Filter
        /// </summary>
        /// <param name="account">Current Account.</param>
        /// <param name="filterId">Id of the Filter</param>
        /// <returns>
        /// The task object representing the asynchronous operation.
        /// True if the given filter has been set to checked; False if not.
        /// </returns>
        public static async Task<bool> SetFilterChecked(Account account, string filterId)
        {
            var result = false;
            ManualResetEvent mreName = new ManualResetEvent(false);
            object lockObject = new object();

            RequestCallback<bool> cs = (success) =>
            {
                lock (lockObject)
                {
                    result = success;
                    mreName.Set();
                }
            };

            ErrorCallback er = async (err) =>
            {
                if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                {
                    GetPage.RefreshTokens(account);
                    result = await SetFilterChecked(account, filterId);
                }
                mreName.Set();
            };

            var task = Task.Factory.StartNew(() =>
                {
                    new ClientApi(account.Token).SetFilterChecked(cs, er, filterId);
                    mreName.WaitOne(20000);
                    return result;
                }
            );
            return await task;

        }

        /// <summary>
        /// Sets the flag IsChecked for the specified account and for the specified PostFilter
        /// </summary>
        /// <param name="account">Current Account.</param>
        /// <param name="accountId">Specified account to set its flag isChecked</param>
        /// <param name="filterId">Id of the Filter</param>
        /// <param name="isEnabled">The status of the flag isChecked</param>
        /// <returns>
        /// The task object representing the asynchronous operation.
        /// True if the given social network account for the given PostFilter has been
        /// set to isChecked=true (if isEnabled=true) or isChecked=false (if isEnabled=false).
        /// False otherwise
        /// </returns>
        public static async Task<bool> SetAccountChecked(Account account, string accountId, string filterId, bool isEnabled)
        {
            var result = false;
            ManualResetEvent mreName = new ManualResetEvent(false);
            object lockObject = new object();

            RequestCallback<bool> succes = (s) =>
            {
                lock (lockObject)
                {
                    result = s;
                    mreName.Set();
                }
            };

            ErrorCallback error = async (err) =>
            {
                if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                {
                    GetPage.RefreshTokens(account);
                    result = await SetAccountChecked(account, accountId, filterId, isEnabled);
                }
                mreName.Set();
            };

            var task = Task.Factory.StartNew(() =>
            {
                new ClientApi(account.Token).SetAccountChecked(succes, error, accountId, filterId, isEnabled);
                mreName.WaitOne(20000);
                return result;
            }
            );
            return await task;
        }

        /// <summary>
        /// Creates a filter for the specified account.
        /// </summary>
        /// <param name="account">Current Account.</param>
        /// <param name="filterName">Name of the filter</param>
        /// <param name="accountIds">Social network accounts</param>
        /// <returns>
        /// The task object representing the asynchronous operation.
        /// The id of the new filter
        /// </returns>
        public static async Task<string> CreateFilter(Account account, string filterName, List<string> accountIds = null)
        {
            string result = "-1";
            bool retrying = false;
            ManualResetEvent mreName = new ManualResetEvent(false);
            object lockObject = new object();

            RequestCallback<string> success = (s) =>
            {
                lock (lockObject)
                {
                    result = s;
                    mreName.Set();
                }
            };

            ErrorCallback error = async (err) =>
            {
                if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                {
                    retrying = true;
                    GetPage.RefreshTokens(account);
                    result = await CreateFilter(account, filterName, accountIds);
                }
                else
                {
                    result = "-1";
                }
                mreName.Set();
            };

            var task = Task.Factory.StartNew(() =>
            {
                new ClientApi(account.Token).CreateFilter(success, error, filterName, accountIds);
                if (!mreName.WaitOne(20000) && retrying)
                    mreName.WaitOne();
                return result;
            }
            );
            return await task;
        }

        /// <summary>
        /// Deletes the specified Filter.
        /// </summary>
        /// <param name="account">Current Account.</param>
        /// <param name="filterId">Id of the filter</param>
        /// <returns>
        /// The task object representing the asynchronous operation.
        /// True if the filter has been deleted; False if not.
        /// </returns>
        public static async Task<bool> DeleteFilter(Account account, string filterId)
        {
            var result = false;
            ManualResetEvent mreName = new ManualResetEvent(false);
            object lockObject = new object();

            RequestCallback<bool> success = (s) =>
            {
                lock (lockObject)
                {
                    result = s;
                    mreName.Set();
                }
            };

            ErrorCallback error = async (err) =>
            {
                if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                {
                    GetPage.RefreshTokens(account);
                    result = await DeleteFilter(account, filterId);
                }
                mreName.Set();
            };

            var task = Task.Factory.StartNew(() =>
            {
                new ClientApi(account.Token).DeleteFilter(success, error, filterId);
                mreName.WaitOne(20000);
                return result;
            }
            );
            return await task;
        }

        /// <summary>
        /// Remove the given accounts from all filters
        /// </summary>
        /// <param name="account">Current Account.</param>
        /// <param name="accountId">The id of the account to remove from filters</param>
        /// <returns>
        /// The task object representing the asynchronous operation.
        /// True if the given social network account has been removed from all his filters; False if not
        /// </returns>
        public static async Task<bool> RemoveAccountInFilters(Account account, string accountId)
        {
            ManualResetEvent mre = new ManualResetEvent(false);
            object lockObject = new object();
            var result = false;

            RequestCallback<bool> succes = (s) =>
            {
                lock (lockObject)
                {
                    if (s)
                        result = true;
                    mre.Set();
                }
            };

            ErrorCallback errorCallback = async (err) =>
            {
                if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                {
                    GetPage.RefreshTokens(account);
                    result = await RemoveAccountInFilters(account, accountId);
                }
                mre.Set();
            };

            var task = Task.Factory.StartNew(() =>
            {
                new ClientApi(account.Token).RemoveAccountInFilters(succes, errorCallback, accountId);
                mre.WaitOne(20000);
                return result;
            }
            );

            return await task;
        }

        /// <summary>
        /// Adds an account to the specified filter
        /// </summary>
        /// <param name="account">Current Account.</param>
        /// <param name="filterId">Id of the filter</param>
        /// <param name="accountId">Id of the account</param>
        /// <returns>
        /// The task object representing the asynchronous operation.
        /// True if the account has been added to the filter; False if not
        /// </returns>
        public static async Task<bool> AddAccountToFilter(Account account, string filterId, string accountId)
        {
            var result = false;
            ManualResetEvent mreName = new ManualResetEvent(false);
            object lockObject = new object();

            RequestCallback<bool> success = (s) =>
            {
                lock (lockObject)
                {
                    result = s;
                    mreName.Set();
                }
            };

            ErrorCallback error = async (err) =>
            {
                if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                {
                    GetPage.RefreshTokens(account);
                    result = await AddAccountToFilter(account, filterId, accountId);
                }
                else
                {
                    result = false;
                }
                mreName.Set();

            };

            var task = Task.Factory.StartNew(() =>
            {
                new ClientApi(account.Token).AddAccountToFilter(success, error, filterId, accountId);
                mreName.WaitOne(20000);
                return result;
            }
            );
            return await task;
        }

        /// <summary>
        /// Removes the specified account from the specified filter
        /// </summary>
        /// <param name="account">Current Account.</param>
        /// <param name="filterId">Id of the filter</param>
        /// <param name="accountId">Id of the account</param>
        /// <returns>
        /// The task object representing the asynchronous operation.
        /// True if the account has been removed from the filter; False if not
        /// </returns>
        public static async Task<bool> DeleteAccountFromFilter(Account account, string filterId, string accountId)
        {
            var result = false;
            ManualResetEvent mreName = new ManualResetEvent(false);
            object lockObject = new object();

            RequestCallback<bool> success = (s) =>
            {
                lock (lockObject)
                {
                    result = s;
                    mreName.Set();
                }
            };

            ErrorCallback error = async (err) =>
            {
                if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token))
                {
                    GetPage.RefreshTokens(account);
                    result = await DeleteAccountFromFilter(account, filterId, accountId);
                }
                mreName.Set();
            };

            var task = Task.Factory.StartNew(() =>
            {
                new ClientApi(account.Token).DeleteAccountFromFilter(success, error, filterId, accountId);
                mreName.WaitOne(20000);
                return result;
            }
            );
            return await task;
        }

        #endregion
    }
}
