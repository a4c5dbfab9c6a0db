/*
 * Exposes callback-based RALLENIX client calls for filters and accounts as awaitable tasks. Each
 * method starts a background task that issues the call, blocks on a ManualResetEvent for up to 20
 * seconds, then either rethrows an exception captured by the failure callback or returns the value
 * the success callback stored. A null response or a timeout returns the initial value instead: an
 * empty list or a new, empty filter.
 */
using RALLENIX.Core.Client;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Model.RALLENIX;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using RALLENIX.DTO.Mongo;

namespace RALLENIX.Core.Reciever.SocialNetworkData
{
    public static class GetFilter
    {
        /// <summary>
        /// Returns the filters of the user the token belongs to. The result and failure variables
        /// are captured by the callbacks and read by the task after the wait ends.
        /// </summary>
        public static async Task<List<GeneralAccountFilter>> GetUserFilters(string token)
        {
            var taskFact = new TaskFactory();
            var mre = new ManualResetEvent(false);
            var lockObject = new object();
            var filters = new List<GeneralAccountFilter>();
            Exception failure = null;
            return await taskFact.StartNew(() =>
            {
                new ClientApi(token).GetUserFilters((List<GeneralAccountFilter> rallenixFilters) =>
                    {
                        lock (lockObject)
                        {
                            if (rallenixFilters != null)
                            {
                                // The received list is kept as is and replaces the empty default.
                                filters = rallenixFilters;
                                mre.Set();
                            }
                            else mre.Set();
                        }
                    }, (Exception err) =>
                    {
                        // Stored rather than thrown, because an exception inside the callback
                        // would not reach the awaiting caller.
                        failure = err;
                        mre.Set();
                    }
                    );
                // The wait result is ignored; after a timeout, with no callback run, the empty
                // list is returned.
                mre.WaitOne(20000);
                // Throwing inside the task faults it, so the await in the caller rethrows this
                // exception.
                if (failure != null) throw failure;
                return filters;
            });
        }

        /// <summary>
        /// Returns the user's active filter, or a new empty GeneralAccountFilter when the response
        /// is null or does not arrive within the wait.
        /// </summary>
        public static async Task<GeneralAccountFilter> GetActiveFilter(string token)
        {
            var taskFact = new TaskFactory();
            var mre = new ManualResetEvent(false);
            var lockObject = new object();
            var filter = new GeneralAccountFilter();
            Exception failure = null;
            return await taskFact.StartNew(() =>
            {
                new ClientApi(token).GetActiveFilter((GeneralAccountFilter rallenixFilter) =>
                {
                    lock (lockObject)
                    {
                        if (rallenixFilter != null)
                        {
                            filter = rallenixFilter;
                            mre.Set();
                        }
                        else mre.Set();
                    }
                }, (Exception er) =>
                {
                    failure = er;
                    mre.Set();
                }
                    );
                mre.WaitOne(20000);
                if (failure != null) throw failure;
                return filter;
            });
        }

        /// <summary>
        /// Returns the default filter under the same rules: a captured error is rethrown, and a
        /// null response or timeout gives an empty filter.
        /// </summary>
        public static async Task<GeneralAccountFilter> GetDefaultFilter(string token)
        {
            var taskFact = new TaskFactory();
            var mre = new ManualResetEvent(false);
            var lockObject = new object();
            var filter = new GeneralAccountFilter();
            Exception failure = null;
            return await taskFact.StartNew(() =>
            {
                new ClientApi(token).GetDefaultFilter((GeneralAccountFilter f) =>
                {
                    lock (lockObject)
                    {
                        if (f != null)
                        {
                            filter = f;
                            mre.Set();
                        }
                        else mre.Set();
                    }
                }, (Exception err) =>
                {
                    failure = err;
                    mre.Set();
                }
                    );
                mre.WaitOne(20000);
                if (failure != null) throw failure;
                return filter;
            });   
        }

        /// <summary>
        /// Returns all accounts linked to the token's user.
        /// </summary>
        public static async Task<List<Account>> GetAllAccounts(string token)
        {
            // A null token returns an empty list without calling the API.
            if (token == null)
            {
                return new List<Account>(0);
            }
            var taskFact = new TaskFactory();
            var mreName = new ManualResetEvent(false);
            var lockObject = new object();
            var accounts = new List<Account>();
            Exception failure = null;
            return await taskFact.StartNew(() =>
            {
                new ClientApi(token).GetAllAccounts((List<Account> a) =>
        {
            lock (lockObject)
            {
                if (a != null)
                {
                    accounts = a;
                    mreName.Set();
                }
                else mreName.Set();
            }

        }, (Exception err) =>
        {
                failure = err;
                mreName.Set();
        }
            );
                mreName.WaitOne(20000);
                if (failure != null) throw failure;
                return accounts;
            });
        }

        /// <summary>
        /// Returns the accounts reported by the client's GetActiveAccounts call for this token;
        /// only the token is passed, and a null token is not checked here.
        /// </summary>
        public static async Task<List<Account>> GetListAccountByPageId(string token)
        {
            var taskFact = new TaskFactory();
            var mreName = new ManualResetEvent(false);
            var lockObject = new object();
            var accounts = new List<Account>();
            Exception failure = null;
            return await taskFact.StartNew(() =>
            {
                new ClientApi(token).GetActiveAccounts((List<Account> a) =>
           {
               lock (lockObject)
               {
                   if (a != null)
                   {
                       accounts = a;
                       mreName.Set();
                   }
                   else mreName.Set();
               }

           }, (Exception err) =>
           {
                   failure = err;
                   mreName.Set();
           }
               );
                // Same timeout rule: with no callback within 20 seconds the empty list is
                // returned.
                mreName.WaitOne(20000);
                if (failure != null) throw failure;
                return accounts;
            });
        }
    }
}
