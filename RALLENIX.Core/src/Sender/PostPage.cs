/*
 * Wraps callback-based remote calls (ClientApi for the service's own account and profile
 * operations, TwitterRepository and VKRepository for Twitter and VKontakte) in awaitable Task
 * methods. Almost every method follows one pattern: create a ManualResetEvent and a result
 * variable captured by closure, start the remote call, let the success or error callback write the
 * result and set the event, then block on the event and return whatever the variable holds. Most
 * waits are capped at 20000 ms, so a call that never calls back returns the initial value (false,
 * null or 0). The result variable and the event are shared between the waiting code and the
 * callbacks, so every callback path must set the event. A few account methods retry themselves
 * after a 401 once GetPage.RefreshTokens has refreshed the account.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using RALLENIX.DTO.Interfaces;
using RALLENIX.DTO.Mongo;
using Newtonsoft.Json;
using RALLENIX.DTO.Model.VKontakte;
using RALLENIX.Core.Sender;
using RALLENIX.DTO.Model;
using RALLENIX.Core.Repository;
using RALLENIX.Core.Client;
using RALLENIX.Core.Reciever.SocialNetworkData;
using RALLENIX.DTO.Model.Twitter;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
namespace RALLENIX.Core.Sender
{
    /// <summary>
    /// Stateless: each method builds its own client, event and result variables, so concurrent
    /// calls share nothing through this class.
    /// </summary>
    public static class PostPage
    {

        /// <summary>
        /// Returns the page id from the service. Returns the string "409" when the service answers
        /// with HTTP 409, and null for any other failure. The wait has no timeout, so the task ends
        /// only when one of the two callbacks runs.
        /// </summary>
        public async static Task<String> RegisterUser(String firstName, String lastName, String email, String password, String language = null)
        {
            // The remote call runs inside a factory task so the caller awaits it. The blocking
            // WaitOne below then holds a pool thread instead of the caller's thread.
            TaskFactory cTaskFactory = new TaskFactory();
            // Starts unsignalled. Both callbacks set it, and only then does WaitOne let the task
            // body read pageId.
            ManualResetEvent mre = new ManualResetEvent(false);
            String pageId = null;
            // The lambda's return value becomes the awaited result. pageId is captured by closure,
            // so whatever a callback wrote before mre.Set() is what gets returned.
            String registrationResult = await cTaskFactory.StartNew<String>(() =>
            {
                // Null token: registration is made without an existing session.
                ClientApi clientApi = new ClientApi(null);
               

                // Success path: the id handed to the callback is passed through unchanged.
                clientApi.RegisterNewUser( delegate(String resultPageId)
                {                                        
                    pageId = resultPageId;
                    mre.Set();                    
                }, delegate(Exception error)
                {
                              
                    // Any exception inside this block falls to the catch, which maps it to null. A
                    // non-WebException makes retError null, and a missing or non-HTTP response
                    // fails the cast or the StatusCode read.
                    try
                    {
                        var retError = (error as WebException);
                        // Reads the HTTP status of the failed request so a conflict can be told
                        // apart from other errors.
                        var returnResponse = ((HttpWebResponse)retError.Response).StatusCode;

                        var returnValue = (int)returnResponse;                                               
                        // Example: a 409 Conflict response gives returnValue 409, so pageId
                        // becomes "409". A 500 response gives null, the same as a network error
                        // with no response.
                        if(returnValue == 409)
                        {
                            // The status code is returned as the page id string. Callers must
                            // check for "409" before treating the value as an id.
                            pageId = returnValue.ToString();     
                        }
                        else
                        {
                            pageId = null;
                        }
                       
                    }
                    catch (Exception error2)
                    {
                        // Errors that cannot be inspected (no WebException, no HTTP response) are
                        // reported exactly like non-409 failures.
                        pageId = null;
                    }
                    // Set after the try/catch so the waiting task is released on every error path.
                    // Without it WaitOne would block forever.
                    mre.Set();
                }, firstName, lastName, email, password, language);

                // Unbounded wait: if ClientApi never calls either delegate, this task never
                // completes.
                mre.WaitOne();
                return pageId;
            });
            return registrationResult;
        }

        /// <summary>
        /// Overload that registers with a Google token, optionally tied to an existing user id.
        /// Error handling and results match the name/email overload: a page id on success, "409" on
        /// conflict, null otherwise, with no timeout.
        /// </summary>
        public async static Task<String> RegisterUser(String googleToken, String existingUserId = null)
        {
            TaskFactory cTaskFactory = new TaskFactory();
            ManualResetEvent mre = new ManualResetEvent(false);
            String pageId = null;
            String registrationResult = await cTaskFactory.StartNew<String>(() =>
            {
                ClientApi clientApi = new ClientApi(null);


                // The same RegisterNewUser name is called with the token arguments. The overload
                // is chosen by the trailing parameters.
                clientApi.RegisterNewUser(delegate(String resultPageId)
                {
                    pageId = resultPageId;
                    mre.Set();
                }, delegate(Exception error)
                {

                    // Same mapping as the other overload: only an HTTP 409 WebException produces a
                    // non-null value on the error path.
                    try
                    {
                        var retError = (error as WebException);
                        var returnResponse = ((HttpWebResponse)retError.Response).StatusCode;

                        var returnValue = (int)returnResponse;
                        if (returnValue == 409)
                        {
                            pageId = returnValue.ToString();
                        }
                        else
                        {
                            pageId = null;
                        }

                    }
                    catch (Exception error2)
                    {
                        pageId = null;
                    }
                    mre.Set();
                }, googleToken, existingUserId);

                // No timeout here either, so completion depends entirely on a callback arriving.
                mre.WaitOne();
                return pageId;
            });
            return registrationResult;
        }
        /// <summary>
        /// Registers by email and username. Unlike the RegisterUser overloads, every error is
        /// reported as null, with no 409 distinction, and the wait is capped.
        /// </summary>
        public async static Task<String> RegisterUserByEmail(String email, String username, String password, String language = null)
        {
            TaskFactory cTaskFactory = new TaskFactory();
            ManualResetEvent mre = new ManualResetEvent(false);
            String pageId = null;
            String registrationResult = await cTaskFactory.StartNew<String>(() =>
            {
                ClientApi clientApi = new ClientApi(null);
                // Success writes the returned page id. The error delegate below leaves pageId at
                // its initial null.
                clientApi.RegisterNewUserByEmail(delegate(String resultPageId)
                {  
                    pageId = resultPageId;               
                    mre.Set();
                }, delegate(Exception error)
                {
                    // Only releases the wait, so any failure, including a conflict, surfaces as
                    // null.
                    mre.Set();
                }, email, username, password, language);

                // Capped at 20000 ms. If no callback arrives in time the task returns pageId as it
                // is, normally still null.
                mre.WaitOne(20000);
                return pageId;
            });
            return registrationResult;
        }

        /// <summary>
        /// Sends profile details after registration (gravatar, gender, birthday, optional photo
        /// bytes and file name) for the given page. Returns the service's success flag, or false on
        /// error.
        /// </summary>
        public async static Task<bool> AfterRegisterUser(String pageId, String email, String gravatar, String gender, DateTime birthday, byte[] photoBytes, String photoName)
        {
            TaskFactory cTaskFactory = new TaskFactory();
            bool successfullyUpdated = false;
            ManualResetEvent mre = new ManualResetEvent(false);
            bool updateResult = await cTaskFactory.StartNew(() =>
            {
                ClientApi clientApi = new ClientApi(null);
                // Success passes the service's boolean straight through. False from the service
                // and an exception both end as false.
                clientApi.AfterRegisterNewUser(delegate(bool success)
                {
                    successfullyUpdated = success;                   
                    mre.Set();
                }, delegate(Exception error)
                {
                    successfullyUpdated = false;
                    mre.Set();
                }, pageId, email, gravatar, gender, birthday, photoBytes, photoName);

                // No timeout: the result is returned only after one of the callbacks has run.
                mre.WaitOne();
                return successfullyUpdated;
            });
            return updateResult;
        }

        /// <summary>
        /// Asks the service which registration state the token's user is in. Null means the call
        /// failed or timed out; it does not name a state.
        /// </summary>
        public async static Task<RegistrationStateEnum?> GetRegistrationStatus(Token token)
        {
            TaskFactory cTaskFactory = new TaskFactory();
            // Nullable so "no answer" (error or 20-second timeout) can be told apart from every
            // real enum value.
            RegistrationStateEnum? isRegistrationPassed = null;
            ManualResetEvent mre = new ManualResetEvent(false);
            RegistrationStateEnum? registrationState = await cTaskFactory.StartNew<RegistrationStateEnum?>(() =>
            {
                // Authenticated with the token's access_token, so the state returned is that
                // user's.
                ClientApi clientApi = new ClientApi(token.access_token);
                clientApi.GetRegistrationStatus(delegate(RegistrationStateEnum isPassed)
                {
                    isRegistrationPassed = isPassed;
                    mre.Set();
                }, delegate(Exception error)
                {
                    mre.Set();
                });

                // After 20000 ms without a callback the task returns null.
                mre.WaitOne(20000);
                return isRegistrationPassed;
            });
            return registrationState;
        }

        /// <summary>
        /// Asks the service to save the registration status for the token's user. Returns the
        /// boolean from the success callback, and false on error or timeout.
        /// </summary>
        public async static Task<bool> SaveRegistrationStatus(Token token)
        {
            TaskFactory cTaskFactory = new TaskFactory();
            ManualResetEvent mre = new ManualResetEvent(false);
            bool result = false;
            bool registrationState = await cTaskFactory.StartNew<bool>(() =>
            {
                ClientApi clientApi = new ClientApi(token.access_token);
                // The success callback's flag becomes the result. The error callback leaves it
                // false.
                clientApi.SaveRegistrationStatus(delegate(bool x)
                {
                    result = x;
                    mre.Set();
                }, delegate(Exception error)
                {
                    mre.Set();
                });

                mre.WaitOne(20000);
                return result;
            });
            return registrationState;
        }

        /// <summary>
        /// Links accToAdd to the page of rallenixAccount and returns the string from the service's
        /// success callback. Returns null on failure, timeout, or a failed retry.
        /// </summary>
        public async static Task<String> AddAccountToPage(Account rallenixAccount, Account accToAdd)
        {
            TaskFactory cTaskFactory = new TaskFactory();
            String successfullyAdded = null;
            ManualResetEvent mre = new ManualResetEvent(false);
            String addingAccResult = await cTaskFactory.StartNew<String>(() =>
            {
                // The account's own token authenticates the call. After a refresh, the retry reads
                // the token again from the same Account object.
                ClientApi clientApi = new ClientApi(rallenixAccount.Token);
                clientApi.AddAccountToPage(delegate(String success)
                {
                    successfullyAdded = success;
                    mre.Set();
                }, async delegate(Exception err)
                {
                    // A 401 is recognised only by the text "401" in the error message. The retry
                    // happens only when the account has a token and GetPage.RefreshTokens reports
                    // success. Any other error leaves the result null.
                    if (err.Message.Contains("401") && !String.IsNullOrEmpty(rallenixAccount.Token) && GetPage.RefreshTokens(rallenixAccount))
                    {
                        // Recursive retry through this same method with the refreshed account. It
                        // can retry again if another 401 arrives and the refresh succeeds again.
                        successfullyAdded = await PostPage.AddAccountToPage(rallenixAccount, accToAdd);
                    }
                    // Because the delegate is async, this Set runs only after the awaited retry
                    // finishes. The outer WaitOne therefore covers the retry too, but still only
                    // for 20000 ms in total.
                    mre.Set();
                }, accToAdd);

                // If the first call plus any retry take longer than 20000 ms, null is returned
                // even if the retry later succeeds.
                mre.WaitOne(20000);
                return successfullyAdded;
            });

            return addingAccResult;
        }

        /// <summary>
        /// Removes the account with accountId from the page of rallenixAccount. Uses the same 401
        /// refresh-and-retry scheme as AddAccountToPage. Returns false on error or timeout.
        /// </summary>
        public async static Task<bool> DeleteAccountById(Account rallenixAccount, String accountId)
        {
            TaskFactory cTaskFactory = new TaskFactory();
            bool successfullyDeleted = false;
            ManualResetEvent mre = new ManualResetEvent(false);
            bool deleteResult = await cTaskFactory.StartNew<bool>(() =>
            {
                ClientApi clientApi = new ClientApi(rallenixAccount.Token);
                clientApi.DeleteAccountById(delegate(bool success)
                {
                    successfullyDeleted = success;
                    mre.Set();
                }, async delegate(Exception err)
                {
                    // Same retry condition as AddAccountToPage: message contains "401", a token is
                    // present, and RefreshTokens returns true.
                    if (err.Message.Contains("401") && !String.IsNullOrEmpty(rallenixAccount.Token) && GetPage.RefreshTokens(rallenixAccount))
                    {
                        // The retried result replaces successfullyDeleted before the event is set
                        // below.
                        successfullyDeleted = await PostPage.DeleteAccountById(rallenixAccount, accountId);
                    }
                    mre.Set();
                }, accountId);

                mre.WaitOne(20000);
                return successfullyDeleted;
            });

            return deleteResult;
        }

        /// <summary>
        /// Deletes the service profile of acc. A 401 triggers a token refresh and a recursive
        /// retry. Other failures and timeouts return false.
        /// </summary>
        public async static Task<bool> DeleteRallenixProfile(Account acc)
        {
            TaskFactory cTaskFactory = new TaskFactory();
            bool result = false;
            ManualResetEvent mre = new ManualResetEvent(false);            
            bool deleteLayer = await cTaskFactory.StartNew<bool>(() =>
            {
                ClientApi clientApi = new ClientApi(acc.Token);
                clientApi.DeleteRallenixProfile(delegate(bool deleteResult)
                {
                    // deleteResult is already a bool, so the conversion leaves the value
                    // unchanged.
                    result = Convert.ToBoolean(deleteResult);
                    mre.Set();
                }, async delegate(Exception err)
                {
                    // Retry only after a confirmed token refresh, so an account without a token
                    // fails straight to false.
                    if (err.Message.Contains("401") && !String.IsNullOrEmpty(acc.Token) && GetPage.RefreshTokens(acc))
                    {
                        result = await PostPage.DeleteRallenixProfile(acc);
                    }
                    mre.Set();
                });

                mre.WaitOne(20000);
                return result;
            });

            return deleteLayer;
        }

        /// <summary>
        /// Sends a set of field names and values to the service for the account. Success requires
        /// the reply string to equal "True", ignoring case. A 401 triggers a refresh and a
        /// recursive retry.
        /// </summary>
        public async static Task<bool> EditRallenixData(Account account, Dictionary<String, Object> fields)
        {
            TaskFactory cTaskFactory = new TaskFactory();
            Boolean result = false;
            ManualResetEvent mre = new ManualResetEvent(false);

            // Lock object local to this call. It serialises the success callback's write and Set
            // only against other code holding this same object.
            Object obje = new Object();
            Boolean editLayer = await cTaskFactory.StartNew<Boolean>(() =>
            {
                ClientApi clientApi = new ClientApi(account.Token);
                    clientApi.EditRallenixData(delegate(String success)
                    {
                        lock (obje)
                        {
                            // Example: "true" or "TRUE" sets result to true. "False", any other
                            // text, or null leaves it false.
                            if (String.Equals(success, "True", StringComparison.OrdinalIgnoreCase))
                            {
                                result = true;
                            }
                            mre.Set();
                        }
                    }, async delegate(Exception err)
                    {

                        // Only the error path retries. A reply other than "True" is treated as a
                        // plain failure with no refresh.
                        if (err.Message.Contains("401") && !String.IsNullOrEmpty(account.Token) && GetPage.RefreshTokens(account))
                        {
                            // The retried call's boolean overwrites result before mre.Set()
                            // releases the waiting task.
                            result = await PostPage.EditRallenixData(account, fields);
                        }
                        mre.Set();
                    }, fields);
                mre.WaitOne(20000);
                return result;
            });
            return editLayer;
        }

        /// <summary>
        /// Updates first name, last name and gender with a raw token string. Success again means a
        /// case-insensitive "True" reply. There is no 401 retry, so an expired token simply returns
        /// false.
        /// </summary>
        public async static Task<Boolean> EditRallenixGeneralData(String token, String firstName, String lastName, String gender)
        {
            TaskFactory cTaskFactory = new TaskFactory();
            Boolean result = false;
            ManualResetEvent mre = new ManualResetEvent(false);

            Object obje = new Object();            
            Boolean editLayer = await cTaskFactory.StartNew<Boolean>(() =>
            {
                ClientApi clientApi = new ClientApi(token);
                    clientApi.EditRallenixGeneralData(delegate(String success)
                    {
                        lock (obje)
                        {
                            // Only an exact "True" (any case) counts. Whatever the reply text, the
                            // event is still set, so the wait ends at once.
                            if (String.Equals(success, "True", StringComparison.OrdinalIgnoreCase))
                            {
                                result = true;
                            }                                                       
                            mre.Set();
                        }
                    }, delegate(Exception errorCallback)
                    {                      
                        // Errors only release the wait; result stays false.
                        mre.Set();
                    }, firstName, lastName, gender);
                mre.WaitOne(20000);
                return result;
            });
            return editLayer;
        }

		/// <summary>
		/// Updates email, website and optional skype. Follows the same "True"-string success rule
		/// and 20-second cap as EditRallenixGeneralData.
		/// </summary>
		public async static Task<Boolean> EditRallenixContactData(String token, String email, String website, String skype = null)
		{
			TaskFactory cTaskFactory = new TaskFactory();
			Boolean result = false;
			ManualResetEvent mre = new ManualResetEvent(false);
			Object obje = new Object();

			Boolean editLayer = await cTaskFactory.StartNew<Boolean>(() =>
			{
				ClientApi clientApi = new ClientApi(token);
				clientApi.EditRallenixContactData(delegate(String success)
				{
					lock (obje)
					{
						// A null or different reply leaves result false, while mre.Set() below
						// still ends the wait.
						if (String.Equals(success, "True", StringComparison.OrdinalIgnoreCase))
						{
							result = true;
						}
						mre.Set();
					}
				}, delegate(Exception errorCallback)
				{
					mre.Set();
				}, email, website, skype);
				mre.WaitOne(20000);
				return result;
			});
			return editLayer;		
		}

		/// <summary>
		/// Updates username, bio and the about-myself text. Success is a case-insensitive "True"
		/// reply; errors and timeouts give false.
		/// </summary>
		public async static Task<Boolean> EditRallenixOtherData(String token, String username, String bio,
			 String aboutMyself)
		{
			TaskFactory cTaskFactory = new TaskFactory();
			Boolean result = false;
			ManualResetEvent mre = new ManualResetEvent(false);
			Object obje = new Object();

			Boolean editLayer = await cTaskFactory.StartNew<Boolean>(() =>
			{
				ClientApi clientApi = new ClientApi(token);
				// Same success/error pairing as the other Edit*Data methods: each delegate ends
				// with mre.Set().
				clientApi.EditRallenixOtherData(delegate(String success)
				{
					lock (obje)
					{
						if (String.Equals(success, "True", StringComparison.OrdinalIgnoreCase))
						{
							result = true;
						}
						mre.Set();
					}
				}, delegate(Exception errorCallback)
				{
					mre.Set();
				}, username, bio, aboutMyself);
				mre.WaitOne(20000);
				return result;
			});
			return editLayer;
		}

        /// <summary>
        /// Applies field changes to a Twitter profile through TwitterRepository, using the
        /// account's token and token secret. Success means the user object held at the end has a
        /// non-zero id.
        /// </summary>
        public async static Task<bool> EditTwitterData(Account twAccount, Dictionary<string, string> fields)
        {
            TaskFactory cTaskFactory = new TaskFactory();
            ManualResetEvent mre = new ManualResetEvent(false);
            Object obj = new Object();
            bool layerResult = await cTaskFactory.StartNew<bool>(() =>
            {
                // Placeholder user. When no user arrives (error, timeout, or a null user), this
                // object is the one whose id is checked at the end.
                TwUsers result = new TwUsers();
                // Twitter calls need both Token and TokenSecret from the account, unlike the
                // service calls, which use only the token.
                TwitterRepository twitterRepository = new TwitterRepository(twAccount.Token, twAccount.TokenSecret);
                twitterRepository.ChangeTwitterData(delegate(TwUsers TwUser)
                {
                    try
                    {
                        lock (obj)
                        {
                            // A null user leaves the placeholder in place, so the outcome rests on
                            // the placeholder's id.
                            if (TwUser != null)
                            {
                                result = TwUser;
                            }
                            mre.Set();
                        }
                    }
                    catch(Exception ex)
                    {
                        // The try/catch ensures the event is set even if the success handling
                        // throws, so the wait does not run to its full 20 seconds.
                        mre.Set();
                    }                  
                },
                    delegate(Exception errorCallback)
                    {                      
                        mre.Set();
                    },fields
                    );
                mre.WaitOne(20000);
                // Example: a returned user with id 12345 gives true. No callback within 20000 ms
                // leaves the placeholder, whose id decides the result.
                return result.id != 0;
            });
            return layerResult;
        }

        /// <summary>
        /// Changes the Twitter display name. Results follow the same rule as EditTwitterData: a
        /// returned user with a non-zero id means success.
        /// </summary>
        public async static Task<bool> EditTwitterName(Account twAccount, String newName)
        {
            TaskFactory cTaskFactory = new TaskFactory();
            ManualResetEvent mre = new ManualResetEvent(false);
            Object obj = new Object();
            bool layerResult = await cTaskFactory.StartNew<bool>(() =>
            {
                TwUsers result = new TwUsers();
                TwitterRepository twitterRepository = new TwitterRepository(twAccount.Token, twAccount.TokenSecret);
                twitterRepository.ChangeTwitterName(delegate(TwUsers TwUser)
                {
                    try
                    {
                        lock (obj)
                        {
                            if (TwUser != null)
                            {
                                result = TwUser;
                            }
                            mre.Set();   
                        }
                    }
                    catch (Exception ex)
                    {
                        mre.Set();
                    }         
                },
                    delegate(Exception errorCallback)
                    {
                        mre.Set();
                    }, newName
                    );
                mre.WaitOne(20000);
                // Same non-zero id test. The placeholder stands in when no user was received.
                return result.id != 0;
            });
            return layerResult;
        }

        /// <summary>
        /// Changes the Twitter bio. Here the result user is declared outside the task, but is read
        /// only inside it after the wait.
        /// </summary>
        public async static Task<bool> EditTwitterBIO(Account twAccount, String newBIO)
        {
            TaskFactory cTaskFactory = new TaskFactory();           
            ManualResetEvent mre = new ManualResetEvent(false);
            Object obj = new Object();
            // Placeholder shared by closure with the callback below. It is replaced only when a
            // non-null user arrives.
            TwUsers result = new TwUsers();
            bool layerResult = await cTaskFactory.StartNew<bool>(() =>
            {
                TwitterRepository twitterRepository = new TwitterRepository(twAccount.Token, twAccount.TokenSecret);
                twitterRepository.ChangeTwitterBio(delegate(TwUsers TwUser)
                {
                    try
                    {
                        lock (obj)
                        {
                            if (TwUser != null)
                            {
                                result = TwUser;
                            }
                            mre.Set();
                        }
                    }
                    catch (Exception ex)
                    {
                        mre.Set();
                    }                  
                },
                    delegate(Exception errorCallback)
                    {                       
                        mre.Set();
                    }, newBIO
                    );
                mre.WaitOne(20000);
                return result.id != 0;
            });
            return layerResult;
        }

        /// <summary>
        /// Changes the Twitter location. Success and fallback work exactly as in EditTwitterBIO.
        /// </summary>
        public async static Task<bool> EditTwitterLocation(Account twAccount, String newLocation)
        {
            TaskFactory cTaskFactory = new TaskFactory();            
            ManualResetEvent mre = new ManualResetEvent(false);
            Object obj = new Object();
            TwUsers result = new TwUsers();
            bool layerResult = await cTaskFactory.StartNew<bool>(() =>
            {
                TwitterRepository twitterRepository = new TwitterRepository(twAccount.Token, twAccount.TokenSecret);
                twitterRepository.ChangeTwitterLocation(delegate(TwUsers TwUser)
                {
                    try
                    {
                        lock (obj)
                        {
                            if (TwUser != null)
                            {
                                result = TwUser;
                            }
                            mre.Set();
                        }
                    }
                    catch (Exception ex)
                    {
                        mre.Set();
                    }                   
                },
                    delegate(Exception errorCallback)
                    {                      
                        mre.Set();
                    }, newLocation
                    );
                mre.WaitOne(20000);
                return result.id != 0;
            });
            return layerResult;
        }

        /// <summary>
        /// Replaces the school list on the service profile and returns the boolean from the success
        /// callback. Errors and the 20-second timeout give false.
        /// </summary>
        public async static Task<bool> EditRallenixSchools(String token, List<DTO.Mongo.School> schools)
        {
            TaskFactory cTaskFactory = new TaskFactory();
            Boolean result = false;
            ManualResetEvent mre = new ManualResetEvent(false);
            Boolean editLayer = await cTaskFactory.StartNew<Boolean>(() =>
            {
                ClientApi clientApi = new ClientApi(token);
                // The callback's flag is copied as is. A false reply and an error both end as
                // false.
                clientApi.UpdateSchools(delegate(Boolean editResult)
                {
                    result = editResult;                       
                        mre.Set();
                }, delegate(Exception errorCallback)
                {                    
                    mre.Set();
                }, schools);
                mre.WaitOne(20000);
                return result;
            });
            return editLayer;
        }

        /// <summary>
        /// Replaces the high-school list. Returns the service's boolean, or false on error or
        /// timeout.
        /// </summary>
        public async static Task<bool> EditRallenixHighSchools(String token, List<HighSchool> highSchool)
        {
            TaskFactory cTaskFactory = new TaskFactory();
            Boolean result = false;
            ManualResetEvent mre = new ManualResetEvent(false);            
            Boolean editLayer = await cTaskFactory.StartNew<Boolean>(() =>
            {
                ClientApi clientApi = new ClientApi(token);
                clientApi.UpdateHighSchools(delegate(Boolean sc)
                {                   
                    result = sc;
                        mre.Set();                    
                }, delegate(Exception errorCallback)
                {                   
                    mre.Set();
                }, highSchool);
                mre.WaitOne(20000);
                return result;
            });
            return editLayer;
        }

        /// <summary>
        /// Replaces the job list. Result semantics match EditRallenixSchools.
        /// </summary>
        public async static Task<bool> EditRallenixJobs(String token, List<Job> jobs)
        {
            TaskFactory cTaskFactory = new TaskFactory();
            Boolean result = false;
            ManualResetEvent mre = new ManualResetEvent(false);            
            Boolean editLayer = await cTaskFactory.StartNew<Boolean>(() =>
            {
                ClientApi clientApi = new ClientApi(token);
                clientApi.UpdateJobs(delegate(Boolean sc)
                {                                       
                    // result starts false, so writing only on true gives the same value as copying
                    // sc.
                    if(sc)
                    {
                        result = sc;
                    }
                    mre.Set();                    
                }, delegate(Exception errorCallback)
                {                    
                    mre.Set();
                }, jobs);
                mre.WaitOne(20000);
                return result;
            });
            return editLayer;
        }

        /// <summary>
        /// Updates the about text. True only when the service reports true within 20000 ms.
        /// </summary>
        public async static Task<bool> EditRallenixAbout(String token, String about)
        {
            TaskFactory cTaskFactory = new TaskFactory();
            Boolean result = false;
            ManualResetEvent mre = new ManualResetEvent(false);            
            Boolean editLayer = await cTaskFactory.StartNew<Boolean>(() =>
            {
                ClientApi clientApi = new ClientApi(token);
                clientApi.UpdateAbout(delegate(Boolean sc)
                {
                    if(sc)
                    {
                        result = sc;
                    }
                    mre.Set();
                }, delegate(Exception errorCallback)
                {                
                    mre.Set();
                }, about);
                mre.WaitOne(20000);
                return result;
            });
            return editLayer;
        }

        /// <summary>
        /// Updates the website field. True only when the service confirms within the time limit.
        /// </summary>
        public async static Task<bool> EditRallenixWebsite(String token, String website)
        {
            TaskFactory cTaskFactory = new TaskFactory();
            Boolean result = false;
            ManualResetEvent mre = new ManualResetEvent(false);
            Boolean editLayer = await cTaskFactory.StartNew<Boolean>(() =>
            {
                ClientApi clientApi = new ClientApi(token);
                clientApi.UpdateWebsite(delegate(Boolean sc)
                {
                    if (sc)
                    {
                        result = sc;
                    }
                    mre.Set();                    
                }, delegate(Exception errorCallback)
                {                    
                    mre.Set();
                }, website);
                mre.WaitOne(20000);
                return result;
            });
            return editLayer;
        }

        /// <summary>
        /// Replaces the address list. Same true-only-on-confirmation rule as the neighbouring
        /// Update* wrappers.
        /// </summary>
        public async static Task<bool> EditRallenixAddresses(String token, List<Address> addresses)
        {
            TaskFactory cTaskFactory = new TaskFactory();
            Boolean result = false;
            ManualResetEvent mre = new ManualResetEvent(false);
            Boolean editLayer = await cTaskFactory.StartNew<Boolean>(() =>
            {
                ClientApi clientApi = new ClientApi(token);
                clientApi.UpdateAdresses(delegate(Boolean sc)
                {
                    if (sc)
                    {
                        result = sc;
                    }
                    mre.Set();
                }, delegate(Exception errorCallback)
                {                   
                    mre.Set();
                }, addresses);
                mre.WaitOne(20000);
                return result;
            });
            return editLayer;
        }

        /// <summary>
        /// Updates the Skype name with a raw token. The callback's boolean is returned; errors and
        /// timeouts give false.
        /// </summary>
        public async static Task<bool> EditRallenixSkype(String token, String newSkype)
        {
            TaskFactory cTaskFactory = new TaskFactory();
            Boolean result = false;
            ManualResetEvent mre = new ManualResetEvent(false);
            Object obje = new Object();
            Boolean editLayer = await cTaskFactory.StartNew<Boolean>(() =>
            {
                ClientApi clientApi = new ClientApi(token);
                clientApi.UpdateSkype(delegate(Boolean sc)
                    {
                            // Written before Set, so the waiting task reads the service's value
                            // once released.
                            result = sc;
                            mre.Set();
                },
                    delegate(Exception errorCallback)
                    {                        
                        mre.Set();
                    }, newSkype
                    );
                mre.WaitOne(20000);
                return result;
            });
            return editLayer;
        }

        /// <summary>
        /// Updates the religion field. Returns the service's flag, false on error or after 20000
        /// ms.
        /// </summary>
        public async static Task<bool> EditRallenixReligion(String token, String newReligion)
        {
            TaskFactory cTaskFactory = new TaskFactory();
            Boolean result = false;
            ManualResetEvent mre = new ManualResetEvent(false);
            Object obje = new Object();
            Boolean editLayer = await cTaskFactory.StartNew<Boolean>(() =>
            {
                ClientApi clientApi = new ClientApi(token);
                clientApi.UpdateReligion(delegate(Boolean sc)
                {
                        result = sc;                       
                        mre.Set();
                },
                    delegate(Exception errorCallback)
                    {                       
                        mre.Set();
                    }, newReligion
                    );
                mre.WaitOne(20000);
                return result;
            });
            return editLayer;
        }

        /// <summary>
        /// Updates the political views field. The success flag is passed through; failures and
        /// timeouts give false.
        /// </summary>
        public async static Task<bool> EditPolitics(String token, String politics)
        {
            TaskFactory cTaskFactory = new TaskFactory();
            Boolean result = false;
            ManualResetEvent mre = new ManualResetEvent(false);
            Object obje = new Object();
            Boolean editLayer = await cTaskFactory.StartNew<Boolean>(() =>
            {
                ClientApi clientApi = new ClientApi(token);
                clientApi.UpdatePolitics(delegate(Boolean sc)
                {
                        result = sc;
                        mre.Set();
                },
                    delegate(Exception errorCallback)
                    {                        
                        mre.Set();
                    }, politics
                    );
                mre.WaitOne(20000);
                return result;
            });
            return editLayer;
        }

        /// <summary>
        /// Sets the VKontakte status through VKRepository. Unlike the methods above, this one
        /// starts no factory task and has no await, so the 20-second wait blocks the calling
        /// thread.
        /// </summary>
        public async static Task<bool> EditVkontakteStatus(Account vkAccount, string newStatus)
        {
            ManualResetEvent mre = new ManualResetEvent(false);
            Object obj = new Object();
            int result = 0;
            // The repository is built from the account's network-side id and its token.
            VKRepository VkRepository = new VKRepository(vkAccount.SourceNetworkId, vkAccount.Token);
            VkRepository.EditVkontakteStatus(delegate(VKGenericRoot<int> Result)
            {
                try
                {
                    lock (obj)
                    {                       
                            // Only a response value of exactly 1 counts as success. Any other
                            // value leaves result 0.
                            if (Result.response == 1)
                            {
                                result = 1;
                            }
                            mre.Set();
                        }
                }
                catch (Exception ex)
                {
                    // Reached if Result or its contents throw while being read (for example a null
                    // Result). The event is still set so the wait ends.
                    mre.Set();
                }
            },
                delegate(Exception errorCallback)
                {                    
                    mre.Set();
                }, newStatus
                );
            // Times out after 20000 ms. result stays 0 unless the success path saw response 1.
            mre.WaitOne(20000);
            if (result != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Sends profile field changes to VKontakte. Success is judged by the changed flag in the
        /// returned profile info being 1. Like EditVkontakteStatus, it blocks the caller rather
        /// than a pool thread.
        /// </summary>
        public async static Task<bool> EditVkontakteData(Account vkAccount, Dictionary<string, string> fields)
        {
            ManualResetEvent mre = new ManualResetEvent(false);
            Object obj = new Object();
            int result = 0;
            VKRepository VkRepository = new VKRepository(vkAccount.SourceNetworkId, vkAccount.Token);

            VkRepository.EditVkontakteData(delegate(VKGenericRoot<VKProfileInfo> Result)
                {
                    try
                    {
                        lock (obj)
                        {
                            
                            // Example: changed == 1 makes the method return true. changed == 0, or
                            // a null response caught below, returns false.
                            if (Result.response.changed == 1)
                            {
                                result = 1;
                            }
                            mre.Set();
                        }
                    }
                    catch(Exception ex)
                    {
                        mre.Set();
                    }
                }, delegate(Exception errorCallback)
                {
                    
                    mre.Set();
                },fields
                );
            mre.WaitOne(20000);
            if (result != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Changes first name, last name and sex on VKontakte. Returns true only when the reply
        /// reports changed == 1. Waits on the calling thread for up to 20000 ms.
        /// </summary>
        public async static Task<bool> EditVkontakteGeneralData(Account vkAccount, String firstName, String lastName,
            String sex)
        {
            ManualResetEvent mre = new ManualResetEvent(false);
            Object obj = new Object();
            int result = 0;
            VKRepository VkRepository = new VKRepository(vkAccount.SourceNetworkId, vkAccount.Token);
            VkRepository.EditVkontakteGeneralData(delegate(VKGenericRoot<VKProfileInfo> Result)
            {
                try
                {
                    lock (obj)
                    {                           
                            // A reply whose response is missing throws here and is caught below,
                            // which still sets the event.
                            if (Result.response.changed == 1)
                            {
                                result = 1;
                            }
                            mre.Set();
                    }
                }
                catch (Exception ex)
                {
                    mre.Set();
                }

            }, delegate(Exception errorCallback)
            {               
                mre.Set();
            }, firstName, lastName, sex
            );
            // After the wait, result is 1 only if the success callback saw changed == 1 in time.
            mre.WaitOne(20000);

            if (result != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Sends the user's birthday through SetRegistrationStatus and returns the registration
        /// state the service reports afterwards. Null means error or timeout.
        /// </summary>
        public async static Task<RegistrationStateEnum?> SaveAge(Token token, DateTime birthday)
        {
            TaskFactory cTaskFactory = new TaskFactory();
            RegistrationStateEnum? registrationState =null;
            ManualResetEvent mre = new ManualResetEvent(false);
            RegistrationStateEnum? registrationResult = await cTaskFactory.StartNew<RegistrationStateEnum?>(() =>
            {
                ClientApi clientApi = new ClientApi(token.access_token);
                // The success callback supplies the new state. The error callback leaves
                // registrationState null.
                clientApi.SetRegistrationStatus(delegate(RegistrationStateEnum isPassed)
                {
                    registrationState = isPassed;                    
                    mre.Set();
                }, delegate(Exception error)
                {
                    mre.Set();
                }, birthday);

                mre.WaitOne(20000);
                return registrationState;
            });
            return registrationResult;
        }

        /// <summary>
        /// 1) AcceptLicence
        /// </summary>
        public async static Task<bool> AcceptLicence(Token token)
        {
            // The string passed to the success callback is ignored: any success reply makes the
            // result true. Errors or no reply within 20000 ms give false.
            TaskFactory cTaskFactory = new TaskFactory();
            bool result = false;
            ManualResetEvent mre = new ManualResetEvent(false);
            bool registrationResult = await cTaskFactory.StartNew<bool>(() =>
            {
                ClientApi clientApi = new ClientApi(token.access_token);
                clientApi.AcceptLicence(delegate(String isPassed)
                {
                    result = true;
                    mre.Set();
                }, delegate(Exception error)
                {
                    mre.Set();
                });

                mre.WaitOne(20000);
                return result;
            });
            return registrationResult;
        }

        /// <summary>
        /// 2) VerifyRegistrationByParent
        /// </summary>
        public async static Task<bool> VerifyRegistrationByParent(Token token, String email)
        {
            // Asks for the registration to be verified through the given email. True means only
            // that the service called the success callback.
            TaskFactory cTaskFactory = new TaskFactory();
            bool result = false;
            ManualResetEvent mre = new ManualResetEvent(false);
            bool verificationResult = await cTaskFactory.StartNew<bool>(() =>
            {
                ClientApi clientApi = new ClientApi(token.access_token);
                clientApi.VerifyRegistrationByParent(delegate(String isPassed)
                {
                    // Any reply string counts as verification passed; its content is not
                    // inspected.
                    result = true;
                    mre.Set();
                }, delegate(Exception error)
                {
                    mre.Set();
                }, email);

                mre.WaitOne(20000);
                return result;
            });
            return verificationResult;
        }

        /// <summary>
        /// 3) SendConfirmationCodeToEmail
        /// </summary>
        public async static Task<bool> SendConfirmationCodeToEmail(Token token)
        {
            // Asks the service to email a confirmation code to the token's user. True once the
            // success callback runs, false otherwise.
            TaskFactory cTaskFactory = new TaskFactory();
            bool result = false;
            ManualResetEvent mre = new ManualResetEvent(false);
            bool verificationResult = await cTaskFactory.StartNew<bool>(() =>
            {
                ClientApi clientApi = new ClientApi(token.access_token);
                clientApi.SendConfirmationCodeToEmail(delegate(String isSended)
                {
                    // The reply text is ignored, so any successful response means the code was
                    // sent.
                    result = true;
                    mre.Set();
                }, delegate(Exception error)
                {
                    mre.Set();
                });

                mre.WaitOne(20000);
                return result;
            });
            return verificationResult;
        }

        /// <summary>
        /// 4) ConfirmEmail
        /// </summary>
        public async static Task<bool> ConfirmEmail(Token token, String code)
        {
            // Submits the emailed code for confirmation. True only if the service accepts the
            // request via the success callback within 20000 ms.
            TaskFactory cTaskFactory = new TaskFactory();
            bool result = false;
            ManualResetEvent mre = new ManualResetEvent(false);
            bool verificationResult = await cTaskFactory.StartNew<bool>(() =>
            {
                ClientApi clientApi = new ClientApi(token.access_token);
                clientApi.ConfirmEmail(delegate(String isConfirmed)
                {
                    // The reply string is not checked, so acceptance is signalled only by which
                    // callback runs.
                    result = true;
                    mre.Set();
                }, delegate(Exception error)
                {
                    mre.Set();
                }, code);

                mre.WaitOne(20000);
                return result;
            });
            return verificationResult;
        }

        /// <summary>
        /// Changes the first name with a raw token. Unlike EditRallenixGeneralData, any success
        /// reply counts, whatever its text.
        /// </summary>
        public async static Task<bool> EditName(String token, String firstName)
        {
            TaskFactory cTaskFactory = new TaskFactory();
            Boolean result = false;
            ManualResetEvent mre = new ManualResetEvent(false);

            Object obje = new Object();
            Boolean editLayer = await cTaskFactory.StartNew<Boolean>(() =>
            {
                ClientApi clientApi = new ClientApi(token);
                clientApi.EditName(delegate(String success)
                    {
                        lock (obje)
                        {
                            // Set to true without looking at the reply string, so a reply such as
                            // "False" still returns true.
                            result = true;
                            mre.Set();
                        }
                    }, delegate(Exception errorCallback)
                    {
                        mre.Set();
                    }, firstName);
                mre.WaitOne(20000);
                return result;
            });
            return editLayer;
        }

        /// <summary>
        /// Calls VKRepository.TrackVisitor for the account and reports whether the response equals
        /// 1. Like the other VK methods, it waits on the calling thread.
        /// </summary>
        public async static Task<bool> TrackVisitor(Account vkAccount)
        {

            ManualResetEvent mre = new ManualResetEvent(false);
            Object obj = new Object();
            int result = 0;
            VKRepository VkRepository = new VKRepository(vkAccount.SourceNetworkId, vkAccount.Token);
            VkRepository.TrackVisitor(delegate(VKGenericRoot<int> Result)
            {
                try
                {
                    lock (obj)
                    {                        
                            // Only response 1 counts. A null or different reply leaves result 0,
                            // which becomes false.
                            if (Result.response == 1)
                            {
                                result = 1;
                            }
                            mre.Set();
                        }
                }
                catch (Exception ex)
                {
                    mre.Set();
                }
            },
                delegate(Exception errorCallback)
                {                    
                    mre.Set();
                }
                );
            mre.WaitOne(20000);
            if (result != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Starts the forgotten-password flow for an email. True means the service called the
        /// success callback within 20000 ms; the reply text is ignored.
        /// </summary>
        public async static Task<bool> ForgotPassword(string email)
        {
            TaskFactory cTaskFactory = new TaskFactory();
            bool result = false;
            ManualResetEvent mre = new ManualResetEvent(false);            
            bool layerResult = await cTaskFactory.StartNew<bool>(() =>
            {                
                // No token: the password-reset calls work without an authenticated session.
                ClientApi clientApi = new ClientApi(null);                
                clientApi.ForgotPassword(
                    delegate(string success)
                    {
                        result = true;
                        mre.Set();
                    },
                    delegate(Exception error)
                    {
                        mre.Set();
                    }, email);
                mre.WaitOne(20000);
                return result;
            });
            return layerResult;
        }

        /// <summary>
        /// Checks a reset code for an email. True only when the service's success callback runs
        /// before the 20-second limit.
        /// </summary>
        public async static Task<bool> CheckRefreshingCode(string email, string code)
        {
            TaskFactory cTaskFactory = new TaskFactory();
            bool result = false;
            ManualResetEvent mre = new ManualResetEvent(false);
            bool layerResult = await cTaskFactory.StartNew<bool>(() =>
            {
                ClientApi clientApi = new ClientApi(null);
                clientApi.CheckRefreshingCode(
                    delegate(string success)
                    {
                        result = true;
                        mre.Set();
                    },
                    delegate(Exception error)
                    {
                        mre.Set();
                    }, email, code);
                mre.WaitOne(20000);
                return result;
            });
            return layerResult;
        }

        /// <summary>
        /// Sets a new password using the email and reset code. True when the service calls the
        /// success callback in time; errors and timeouts give false.
        /// </summary>
        public async static Task<bool> RefreshPassword(string email, string code, string password)
        {
            TaskFactory cTaskFactory = new TaskFactory();
            bool result = false;
            ManualResetEvent mre = new ManualResetEvent(false);
            bool layerResult = await cTaskFactory.StartNew<bool>(() =>
            {
                ClientApi clientApi = new ClientApi(null);
                clientApi.RefreshPassword(
                    delegate(string success)
                    {
                        result = true;
                        mre.Set();
                    },
                    delegate(Exception error)
                    {
                        mre.Set();
                    }, email, code, password);
                mre.WaitOne(20000);
                return result;
            });
            return layerResult;
        }
    }
}
