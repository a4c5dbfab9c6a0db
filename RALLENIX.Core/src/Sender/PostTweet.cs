/*
 * Wraps three callback-based Twitter repository operations (retweet, delete tweet, block user) as
 * awaitable methods that report success as a bool. Each method starts a task that builds a
 * repository from the account's token pair and passes it a success callback and an error callback,
 * both of which signal a ManualResetEvent. The method then blocks for up to 20 seconds on that
 * signal. Only the success callback sets the result to true, so an error or a timeout gives false.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using RALLENIX.Core.Repository;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Model.Twitter;
using RALLENIX.DTO.Mongo;

namespace RALLENIX.Core.Sender
{
    public class PostTweet
    {
        public static async  Task<bool> Retweet(Account account, string tweetId)
        {
            bool response = false;
            // Signalled by either callback, so the wait below ends as soon as the call has
            // succeeded or failed.
            var mre = new ManualResetEvent(false);
            await new TaskFactory().StartNew(() =>
            {
                new TwitterRepository(account.Token, account.TokenSecret)
                    .Retweet(delegate(TwTweets tweets)
                    {
                        response = true;
                        mre.Set();
                    }, delegate (Exception exception)
                    {
                        // The exception is ignored and only the signal is sent, so response stays
                        // false.
                        mre.Set();
                    }, tweetId);
            });

            // The timeout is 20000 ms. The event is disposed only when it was signalled; if the
            // wait times out, response is still false when returned.
            if (mre.WaitOne(20000))
                mre.Dispose();
            return response;
        }

        public static async Task<bool> RemoveTweet(Account account, string tweetId)
        {
            bool response = false;
            var mre = new ManualResetEvent(false);
            await new TaskFactory().StartNew(() =>
            {
                new TwitterRepository(account.Token, account.TokenSecret)
                    .RemoveTweet(delegate (TwTweets tweets)
                    {
                        response = true;
                        mre.Set();
                    }, delegate (Exception exception)
                    {
                        mre.Set();
                    }, tweetId);
            });

            if (mre.WaitOne(20000))
                mre.Dispose();
            return response;
        }

        public static async Task<bool> BlockUser(Account account, string userId)
        {
            bool response = false;
            var mre = new ManualResetEvent(false);
            await new TaskFactory().StartNew(() =>
            {
                new TwitterRepository(account.Token, account.TokenSecret)
                    .BlockUser(delegate (TwTweets tweets)
                    {
                        response = true;
                        mre.Set();
                    }, delegate (Exception exception)
                    {
                        mre.Set();
                    }, userId);
            });

            if (mre.WaitOne(20000))
                mre.Dispose();
            return response;
        }
    }
}
