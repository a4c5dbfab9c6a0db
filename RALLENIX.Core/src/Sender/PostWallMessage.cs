namespace RALLENIX.Core.Sender
{
  #region Using Directives

  using Newtonsoft.Json;

  using RALLENIX.Core.Client;
  using RALLENIX.Core.Mappers;
  using RALLENIX.Core.Reciever.SocialNetworkData;
  using RALLENIX.Core.Repository;
  using RALLENIX.Core.Request;
  using SocialNetworkData = RALLENIX.Core.Reciever.SocialNetworkData;
  using RALLENIX.DTO.Interfaces;
  using RALLENIX.DTO.Model;
  using RALLENIX.DTO.Model.Facebook;
  using RALLENIX.DTO.Model.LinkedIn;
  using RALLENIX.DTO.Model.RALLENIX;
  using RALLENIX.DTO.Model.Twitter;
  using RALLENIX.DTO.Model.VKontakte;
  using RALLENIX.DTO.Mongo;

  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using System.Text.RegularExpressions;
  using System.Threading;
  using System.Threading.Tasks;

  #endregion

  /// <summary>Класс для работы со стеной социальной сети, отправка на стену нового сообщения</summary>
  public static class PostWallMessage
  {
    #region Методы (в том числе и публичные)

    #region ##PUBLIC##

    public static async Task<bool> DeleteWallMessage(Account account, string wallMessageId, string pageId)
    {
      bool response = false;
      var mre = new ManualResetEvent(false);
      switch (account.NetworkType)
      {
        case "VKontakte":

          // удаляем сообщение из VK, вконтакте не удаляет напрямую, даже если удаляешь "супер свое", сначала делается копия, а потом уже удаление в VK.
          var vkRepository = new VKRepository(account.SourceNetworkId, account.Token);
          vkRepository.DeletePost(
            delegate(VKGenericRoot<int> vkAnswer)
            {
              response = true;
              mre.Set();
            }, 
            delegate(Exception err)
            {
              mre.Set();
            }, 
            pageId, 
            wallMessageId);
          break;
        case "Facebook":
          await new TaskFactory().StartNew(
            delegate
            {
              var fbRepository = new FacebookRepository(account.Token);
              fbRepository.DeletePost(
                delegate(FbResponce t)
                {
                  response = true;
                  mre.Set();
                }, 
                delegate(Exception err)
                {
                  mre.Set();
                }, 
                wallMessageId);
            });

          break;
        case "Twitter":
          await new TaskFactory().StartNew(
            delegate
            {
              var twitterRepository = new TwitterRepository(account.Token, account.TokenSecret);
              twitterRepository.RemoveTweet(
                delegate(TwTweets t)
                {
                  response = true;
                  mre.Set();
                }, 
                delegate(Exception err)
                {
                  mre.Set();
                }, 
                wallMessageId);
            });

          mre.WaitOne(20000);
          break;
        case "RALLENIX":
          await new TaskFactory().StartNew(
            delegate
            {
              var rallenixRepository = new ClientApi(account.Token);
              rallenixRepository.DeletePost(
                delegate(bool answer)
                {
                  response = answer;
                  mre.Set();
                }, 
                async delegate(Exception err)
                {
                  // если 401 - истек токен, обновляем его в базе, тут же ставим его в обьект account (передаваемый аргумент)
                  // чтобы дальше в newsService не возникало сложности с повторным обновлением
                  if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token) && SocialNetworkData.GetPage.RefreshTokens(account))
                  {
                    response = await DeleteWallMessage(account, wallMessageId, pageId);
                  }

                  mre.Set();
                }, 
                wallMessageId, 
                pageId);
            });

          break;
        default:
          break;
      }

      mre.WaitOne(20000);
      return response;
    }

    /// <summary>Отправляет сообщение на стену во все переданные аккаунты: сначала в RALLENIX, затем во внешние сети</summary>
    /// <param name="accounts">exernal type is List{Account}</param>
    /// <param name="info">exernal type is NewWallMessageInfo</param>
    /// <param name="recipientId">exernal type is string</param>
    /// <param name="bytePhotosList">exernal type is List</param>
    /// <param name="fileNamesList">exernal type is List</param>
    /// <param name="mediaItems">exernal type is List</param>
    /// <param name="latitude">exernal type is double?</param>
    /// <param name="longitude">exernal type is double?</param>
    /// <param name="sendByGroup">exernal type is bool</param>
    /// <param name="link">exernal type is string</param>
    /// <returns>The <see cref="Task"/>.</returns>
    public static async Task<List<GeneralPost>> SendWallMessage(
      List<Account> accounts, 
      NewWallMessageInfo info, 
      string recipientId = null, 
      List<byte[]> bytePhotosList = null, 
      List<string> fileNamesList = null, 
      List<MediaItem> mediaItems = null, 
      double? latitude = null, 
      double? longitude = null, 
      bool sendByGroup = false, 
      string link = null)
    {
      var resultWallMessages = new List<GeneralPost>();
      bool hasMedia = (bytePhotosList != null && bytePhotosList.Count > 0) || (mediaItems != null && mediaItems.Count > 0);
      string text = info.RallenixText == null && hasMedia ? "" : info.RallenixText;
      Account rallenixAcc = accounts.FirstOrDefault(x => x.NetworkType == "RALLENIX");
      GeneralPost rallenixWallMessage = null;
      if (rallenixAcc != null)
      {
        GeneralPost rallenixPost =
          await
          SendWallMessageToRallenix(  // отправляем через rallenix наше сообщение
            text, 
            recipientId, 
            rallenixAcc, 
            bytePhotosList, 
            fileNamesList, 
            mediaItems, 
            null, 
            null, 
            latitude, 
            longitude, 
            info.MyPageInfo, 
            sendByGroup);
        rallenixWallMessage = rallenixPost;
        if (rallenixWallMessage != null)
        {
          resultWallMessages.Add(rallenixWallMessage); // добавляем в список отправленных сообщений
        }
      }

      var epiList = new List<ExternalPostInfo>();
      foreach (Account account in accounts.Where(x => x.NetworkType != "RALLENIX").ToList())
      {
        switch (account.NetworkType)
        {
          case "Facebook":

            // если текст фейсбука не нул, значит необходимо использовать отдельный текст
            if (info.FbText != null)
            {
              text = info.FbText;
            }
            else if (hasMedia)
            {
              text = ""; // при отправке в фейсбук картинок, текст должен быть пустой
            }

            GeneralPost fbPost =
              await
              SendWallMessageToFacebook(
                text, 
                recipientId, 
                account, 
                latitude, 
                longitude, 
                bytePhotosList, 
                fileNamesList, 
                mediaItems);
            if (fbPost != null && fbPost.PageInfo != null)
            {
              fbPost.PageInfo.AvatarUrl = await GetUserPictureUrlById(fbPost.PageInfo.PageId, account);

              // добавляем в список отправленных сообщений, для устранения повторного вывода превью на UI
              resultWallMessages.Add(fbPost);

              // собираем нформацию о внешних сообщениях
              epiList.Add(
                new ExternalPostInfo { AccountId = account._id, NetworkType = "Facebook", PostId = fbPost._id });
            }

            break;
          case "Twitter":

            // если текст twitter не нул, значит необходмо использовать отдельный текст
            if (info.TwText != null && info.TwText != "")
            {
              text = info.TwText;
            }
            else if (hasMedia)
            {
              // если нужно отправлять пост с media, тогда текст должен быть пустой
              text = "";
            }

            string shortenedTweetText = ShortenUrlsInTweet(text); // сокращаем длинные ссылки в тексте

            switch (info.TwRule)
            {
              case "Link" when rallenixWallMessage != null:

                // генерим ссылку + ID поста, которые будут вставлены в твит
                string linkToPostInRallenix = ShortenUrlsInTweet( // сокращаем длинные ссылки в тексте
                  "http://localhost:30073/Wall/ShowWallMessage?wallMsgId="
                  + rallenixWallMessage._id + "&"
                  + "pageId=" + rallenixAcc.SourceNetworkId);

                shortenedTweetText = linkToPostInRallenix; // генерим новый текст с ссылкой и в него же заносим shortenedTweetText
                break;
              case "Both" when rallenixWallMessage != null:
                linkToPostInRallenix = ShortenUrlsInTweet( // сокращаем длинные ссылки в тексте
                  "http://localhost:30073/Wall/ShowWallMessage?wallMsgId="
                  + rallenixWallMessage._id + "&"
                  + "pageId=" + rallenixAcc.SourceNetworkId);

                // добавляем к имеющемуся тексту ссылку + пробел + id поста (т.е. shortenedTweetText  будет хранить текст + пробел + ссылку)
                shortenedTweetText = shortenedTweetText + " " + linkToPostInRallenix;
                break;
              default: // Только текст

                // для любого другого варианта оставляем shortenedTweetText с текстом и картинками
                break;
            }

            GeneralPost twPost =
              await
              SendWallMessageToTwitter(
                shortenedTweetText, 
                recipientId, 
                account, 
                latitude, 
                longitude, 
                bytePhotosList, 
                fileNamesList, 
                mediaItems);
            if (twPost != null)
            {
              resultWallMessages.Add(twPost);

              // собираем нформацию о внешних сообщениях
              epiList.Add(
                new ExternalPostInfo { AccountId = account._id, NetworkType = "Twitter", PostId = twPost._id });
            }

            break;
          case "LinkedIn":

            // если текст линкедин не нул, значит необходмо использовать отдельный текст
            if (info.LiText != null)
            {
              text = info.LiText;
            }

            // если original page было только фото, тогда заполняем submittedImageUrl
            string submittedImageUrl = string.Empty;
            if (rallenixWallMessage?.Attachment?.FirstOrDefault(attach => attach.Type == "photo") != null)
            {
              submittedImageUrl =
                rallenixWallMessage.Attachment.FirstOrDefault(attach => attach.Type == "photo").Url;
            }

            GeneralPost liPost = await SendWallMessageToLinkedIn(text, account, account.Token, submittedImageUrl);
            if (liPost != null)
            {
              // добавляем в список отправленных сообщений, для устранения повторного вывода превью на UI
              resultWallMessages.Add(liPost);

              // собираем нформацию о внешних сообщениях
              epiList.Add(
                new ExternalPostInfo { AccountId = account._id, NetworkType = "LinkedIn", PostId = liPost._id });
            }

            break;
          case "VKontakte":

            if (info.VkText != null)
            {
              text = info.VkText;
            }
            else if (hasMedia)
            {
              text = ""; // при отправке в вк картинок, текст должен быть пустой
            }

            GeneralPost vkPost =
              await
              SendWallMessageToVKontakte(
                text, 
                recipientId, 
                account.SourceNetworkId, 
                account.Token, 
                bytePhotosList, 
                fileNamesList, 
                Convert.ToString(latitude, CultureInfo.InvariantCulture), 
                Convert.ToString(longitude, CultureInfo.InvariantCulture), 
                mediaItems, 
                sendByGroup ? "1" : "0",
                link);
            if (vkPost != null)
            {
              // добавляем в список отправленных сообщений, для устранения повторного вывода превью на UI
              resultWallMessages.Add(vkPost);

              // собираем нформацию о внешних сообщениях
              epiList.Add(
                new ExternalPostInfo { AccountId = account._id, NetworkType = "VKontakte", PostId = vkPost._id });
            }

            break;
        }
      }

      // отправляем в RALLENIX внешние сообщения для сохранения в одном wallmessage
      if (rallenixWallMessage != null && epiList != null && epiList.Count > 0) // защита от попадания в базу сообщения без rallenix ID
      {
        AddExternalPostInfoToWallMessage(
          accounts.First(x => x.NetworkType == "RALLENIX"), 
          rallenixWallMessage._id, 
          new ExternalPosts { ExternalPostInfo = epiList });
      }

      return resultWallMessages; // возвращаем список отправленных сообщений
    }

    /// <summary>Метод отправки сообщения в VK, возвращает отправленное сообщение, если внешняя сеть не доступна - возвращает null. Это необходимо, что бы избежать раздвоения кода</summary>
    /// <param name="text">Текст сообщения</param>
    /// <param name="recipientId">ID получателя сообщения, если id владельца сообщения - запись сделана на своей страничке или в группе</param>
    /// <param name="SourceNetworkId">ID страницы пользователя в VK</param>
    /// <param name="Token">Ключ авторизации в VK</param>
    /// <param name="bytePhotosList">Список изображений в виде массива байт</param>
    /// <param name="fileNamesList">Список имен файлов с изображениями</param>
    /// <param name="latitude">Широта</param>
    /// <param name="longitude">Долгота</param>
    /// <param name="mediaItems">Список видеофрагментов (без учета фоток)</param>
    /// <param name="byGroup">Параметр отвечающий за то, будет ли запись показана на стене группы, в общей ленте новостей группы</param>
    /// <param name="link">Ссылка</param>
    /// <returns>The <see cref="Task"/>.</returns>
    public static async Task<GeneralPost> SendWallMessageToVKontakte(
      string text, 
      string recipientId, 
      string SourceNetworkId, 
      string Token, 
      List<byte[]> bytePhotosList = null, 
      List<string> fileNamesList = null, 
      string latitude = "", 
      string longitude = "", 
      List<MediaItem> mediaItems = null, 
      string byGroup = null,
      string link = null)
    {
      var tFactory = new TaskFactory();
      var mre = new ManualResetEvent(false);
      GeneralPost sendMessageResult = null;
      var tempPhotoList = new List<byte[]>(); // получили временные листы ренее переданных параметров фоток, имен и видосиков.
      tempPhotoList.AddRange(bytePhotosList ?? new List<byte[]>());
      var tempNameList = new List<string>();
      tempNameList.AddRange(fileNamesList ?? new List<string>());
      if (mediaItems != null)
      {
        foreach (MediaItem mediaItem in mediaItems)
        {
          tempNameList.Add(mediaItem.fileName);
          tempPhotoList.Add(mediaItem.thumbnail);
        }
      }

      if (string.IsNullOrWhiteSpace(text))
      {
        if (!string.IsNullOrWhiteSpace(latitude) && !string.IsNullOrWhiteSpace(longitude))
        {
          text = string.Format("latitude:{0}, longitude:{1}", latitude, longitude);
        }
        else
        {
          text = fileNamesList?.FirstOrDefault();
        }
      }

      GeneralPost result = await tFactory.StartNew(
        () =>
        {
          if (text != null && text != "")
          {
            var vkRepository = new VKRepository(new VKontakteRequest(), SourceNetworkId, Token);
            vkRepository.PostOnWall(
              delegate(VKGenericRoot<VKWallPost> vkAnswer)
              {
                if (vkAnswer.response.post_id >= 0)
                {
                  sendMessageResult = null;
                  sendMessageResult = new GeneralPost();
                  sendMessageResult.NetworkType = "VKontakte";
                  sendMessageResult.AccountId = SourceNetworkId;
                  sendMessageResult._id = vkAnswer.response.post_id.ToString();
                }

                mre.Set();
              }, 
              delegate(Exception err)
              {
                sendMessageResult = null;
                mre.Set();
              }, 
              text, 
              recipientId, 
              tempPhotoList, 
              tempNameList, 
              latitude, 
              longitude, 
              byGroup,
              link);

            mre.WaitOne(20000);
            return sendMessageResult;
          }

          return sendMessageResult;
        });

      return result;
    }

    /// <summary>Метод отправки сообщения в Facebook, возвращает отправленное сообщение, если внешняя сеть не доступна - возвращает null. Это необходимо, что бы избежать раздвоения кода</summary>
    /// <param name="text">Текст сообщения</param>
    /// <param name="recipientId">ID получателя сообщения, если id владельца сообщения - запись сделана на своей страничке или в группе</param>
    /// <param name="fbAcc">Авторизационные данные аккаунта Fb</param>
    /// <param name="latitude">Широта</param>
    /// <param name="longitude">Долгота</param>
    /// <param name="bytePhotosList">Список изображений в виде массива байт</param>
    /// <param name="fileNamesList">Список имен файлов с изображениями</param>
    /// <param name="mediaItems">Список видеофрагментов (без учета фоток)</param>
    /// <returns>The <see cref="Task"/>.</returns>
    public static async Task<GeneralPost> SendWallMessageToFacebook(
      string text, 
      string recipientId, 
      Account fbAcc, 
      double? latitude = null, 
      double? longitude = null, 
      List<byte[]> bytePhotosList = null, 
      List<string> fileNamesList = null, 
      List<MediaItem> mediaItems = null)
    {
      try
      {
        var wm = new GeneralPost();
        var tFactory = new TaskFactory();
        var mre = new ManualResetEvent(false);
        string mediaIds = "";

        // Если в запросе была картинка, необходимо асинхроно отправить мета данные, для дальнейшей публикации
        if (bytePhotosList != null)
        {
          for (int i = 0; i < bytePhotosList.Count; i++)
          {
            if (string.IsNullOrEmpty(mediaIds))
            {
              mediaIds += await SendMediaToFacebook(bytePhotosList[i], fileNamesList[i], fbAcc.Token);
            }
            else
            {
              mediaIds += "," + await SendMediaToFacebook(bytePhotosList[i], fileNamesList[i], fbAcc.Token);
            }
          }
        }

        if (mediaItems != null)
        {
          for (int i = 0; i < mediaItems.Count; i++)
          {
            if (string.IsNullOrEmpty(mediaIds))
            {
              mediaIds += await SendMediaToFacebook(mediaItems[i].thumbnail, mediaItems[i].fileName, fbAcc.Token);
            }
            else
            {
              mediaIds += ","
                          + await SendMediaToFacebook(mediaItems[i].thumbnail, mediaItems[i].fileName, fbAcc.Token);
            }
          }
        }

        GeneralPost result = await tFactory.StartNew(
          () =>
          {
            if (!string.IsNullOrEmpty(text) || !string.IsNullOrEmpty(recipientId))
            {
              var fbRepository = new FacebookRepository(fbAcc.Token);

              if (string.IsNullOrEmpty(text))
              {
                text = " ";
              }

              if (!string.IsNullOrEmpty(recipientId))
              {
                string[] args = string.IsNullOrEmpty(mediaIds)
                                  ? new[] { text, Convert.ToString(DateTime.Now), recipientId }
                                  : new[] { text, Convert.ToString(DateTime.Now), mediaIds, recipientId };
                fbRepository.PostToFriendsWallInTime(
                  delegate(FbEvent response)
                  {
                    if (!string.IsNullOrEmpty(response.id))
                    {
                      wm = CreateFacebookWallMessage(fbAcc, response, text);
                    }

                    mre.Set();
                  }, 
                  delegate(Exception err)
                  {
                    mre.Set();
                  }, 
                  args);
              }
              else
              {
                string[] args = string.IsNullOrEmpty(mediaIds)
                                  ? new[] { text, Convert.ToString(DateTime.Now) }
                                  : new[] { text, Convert.ToString(DateTime.Now), mediaIds };
                fbRepository.PostWallInTime(
                  delegate(FbEvent response)
                  {
                    if (!string.IsNullOrEmpty(response.id))
                    {
                      wm = CreateFacebookWallMessage(fbAcc, response, text);
                    }

                    mre.Set();
                  }, 
                  delegate(Exception err)
                  {
                    mre.Set();
                  }, 
                  args);
              }

              mre.WaitOne(20000);
              return wm;
            }

            return wm;
          });

        return result;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>отправка media для последующей публикации</summary>
    /// <param name="data">exernal type is byte[]</param>
    /// <param name="fileName">exernal type is string</param>
    /// <param name="Token">exernal type is string</param>
    /// <returns>The <see cref="Task"/>.</returns>
    public static async Task<string> SendMediaToFacebook(byte[] data, string fileName, string Token)
    {
      var mre = new ManualResetEvent(false);
      string sendMediaId = "";
      var fbRepository = new FacebookRepository(Token);
      fbRepository.AddPhotoForMessage(
        delegate(FbPhotoResponse response)
        {
          if (response != null)
          {
            sendMediaId = response.id;
            mre.Set();
          }
        }, 
        delegate(Exception err)
        {
          mre.Set();
        }, 
        fileName, 
        data);

      mre.WaitOne();
      return sendMediaId;
    }

    /// <summary>Создание Дто для фейсбука, общий метод, сделал , что бы избежать раздвоение кода</summary>
    /// <param name="fbAcc">exernal type is Account</param>
    /// <param name="response">exernal type is FbEvent</param>
    /// <param name="text">exernal type is string</param>
    /// <returns>The <see cref="GeneralPost"/>.</returns>
    public static GeneralPost CreateFacebookWallMessage(Account fbAcc, FbEvent response, string text)
    {
      var wm = new GeneralPost { AccountId = fbAcc._id };
      wm.Attachment = new List<Attachment>();
      wm.CommentList = new List<GeneralComment>();
      wm.CreateDate = DateTime.Now;
      wm.IsCensored = false;
      wm.IsLiked = false;
      wm.Like = new List<Like>();
      wm.NetworkType = "Facebook";
      wm.Text = text;
      wm.CommentCount = 0;
      wm.Type = "status";
      wm._id = response.id;
      wm.PageInfo = new PageInfo { PageId = fbAcc.SourceNetworkId.ToString(), Name = fbAcc.Name };

      return wm;
    }

    public static async Task<string> GetUserPictureUrlById(string pageId, Account account)
    {
      var tFactory = new TaskFactory();
      ManualResetEvent mre = new ManualResetEvent(false);
      string pictureUrl = null;
      string result = await tFactory.StartNew(
        () =>
        {
          var fbRepository = new FacebookRepository(account.Token);
          fbRepository.GetUserPictureById(
            delegate(FbPicture response)
            {
              pictureUrl = response.data.url; 
              mre.Set();
            }, 
            delegate(Exception err)
            {
              mre.Set();
            }, 
            pageId);
          mre.WaitOne(20000);
          return pictureUrl;
        });

      return result;
    }

    /// <summary>Метод отправки сообщения в Twitter, возвращает отправленное сообщение, если внешняя сеть не доступна - возвращает null. Это необходимо, что бы избежать раздвоения кода</summary>
    /// <param name="text">Текст сообщения</param>
    /// <param name="recipientId">не используется</param>
    /// <param name="account">авторизационные данные акка Twitter</param>
    /// <param name="latitude">Широта</param>
    /// <param name="longitude">Долгота</param>
    /// <param name="bytePhotosList">Список изображений в виде массива байт</param>
    /// <param name="fileNamesList">Список имен файлов с изображениями</param>
    /// <param name="mediaItems">Список видеофрагментов (без учета фоток)</param>
    /// <returns>The <see cref="Task"/>.</returns>
    public static async Task<GeneralPost> SendWallMessageToTwitter(
      string text, 
      string recipientId,       // not used
      Account account, 
      double? latitude = null, 
      double? longitude = null, 
      List<byte[]> bytePhotosList = null, 
      List<string> fileNamesList = null, 
      List<MediaItem> mediaItems = null)
    {
      try
      {
        var wm = new GeneralPost();
        var tFactory = new TaskFactory();
        var mre = new ManualResetEvent(false);
        string mediaIds = string.Empty;

        // Если в запросе была картинка, необходимо асинхроно отправить мета данные, для дальнейшей публикации
        if (bytePhotosList != null && bytePhotosList.Count > 0)
        {
          for (int i = 0; i < bytePhotosList.Count; i++)
          {
            if (string.IsNullOrEmpty(mediaIds))
            {
              mediaIds += await SendMediaToTwitter(bytePhotosList[i], account.Token, account.TokenSecret);
            }
            else
            {
              mediaIds += "%2C" + await SendMediaToTwitter(bytePhotosList[i], account.Token, account.TokenSecret);
            }
          }
        }

        if (mediaItems != null && mediaItems.Count > 0)
        {
          for (int i = 0; i < mediaItems.Count; i++)
          {
            if (string.IsNullOrEmpty(mediaIds))
            {
              mediaIds += await SendMediaToTwitter(mediaItems[i].thumbnail, account.Token, account.TokenSecret);
            }
            else
            {
              mediaIds += "%2C" + await SendMediaToTwitter(mediaItems[i].thumbnail, account.Token, account.TokenSecret);
            }
          }
        }

        GeneralPost result = await tFactory.StartNew(
          () =>
          {
            if (!(string.IsNullOrEmpty(text) && string.IsNullOrEmpty(mediaIds)))
            {
              new TwitterRepository(account.Token, account.TokenSecret).PostToWallInTime(
                delegate(TwTweets response)
                {
                  if (response != null)
                  {
                    wm = CreateTwitterWallMessage(response, account);
                    mre.Set();
                  }
                }, 
                delegate(Exception err)
                {
                  mre.Set();
                }, 
                text, 
                latitude, 
                longitude, 
                mediaIds);
              mre.WaitOne(20000);
              return wm;
            }

            return wm;
          });

        return result;
      }
      catch
      {
        return null;
      }
    }

    public static GeneralPost CreateTwitterWallMessage(TwTweets response, Account twAcc)
    {
      GeneralPost wm = TwitterMapper.MapToGeneralPost(response, null);
      wm.AccountId = twAcc._id;
      wm.PageId = twAcc.SourceNetworkId;
      return wm;
    }

    /// <summary>Метод отправки сообщения в Za-za, возвращает отправленное сообщение. Если токен истек (401) - обновляет его и повторяет отправку</summary>
    /// <param name="text">Текст сообщения</param>
    /// <param name="recipientId">Id получателя, нужно для удобства</param>
    /// <param name="account">авторизационые данные, токены</param>
    /// <param name="bytePhotosList">Список изображений в виде массива байт</param>
    /// <param name="fileNamesList">Список имен файлов с изображениями</param>
    /// <param name="mediaItems">Список видеофрагментов (без учета фоток)</param>
    /// <param name="repost">Репост сообщений в ЗаЗа</param>
    /// <param name="date">Дата публикации</param>
    /// <param name="latitude">Широта</param>
    /// <param name="longitude">Долгота</param>
    /// <param name="myPageInfo">данные о странице отправляюшего</param>
    /// <param name="sendByGroup">отправка от имени группы</param>
    /// <returns>результирующее сообщение</returns>
    public static async Task<GeneralPost> SendWallMessageToRallenix(
      string text, 
      string recipientId, 
      Account account, 
      List<byte[]> bytePhotosList, 
      List<string> fileNamesList, 
      List<MediaItem> mediaItems = null, 
      string repost = null, 
      string date = null,
      double? latitude = null,
      double? longitude = null,
      PageInfo myPageInfo = null,
      bool sendByGroup = false)
    {
      try
      {
        GeneralPost wm;
        TaskFactory tFactory = new TaskFactory();
        ManualResetEvent mre = new ManualResetEvent(false);

        // если destination не передается, то шлем на страничку владельца
        recipientId = string.IsNullOrEmpty(recipientId) ? account.SourceNetworkId : recipientId;
        wm = new GeneralPost();
        GeneralPost result = await tFactory.StartNew(
          () =>
          {
            var rallenixRepository = new ClientApi(account.Token);
            rallenixRepository.SendRallenixMessageToWall(
              delegate(GeneralPost wallMessage)
              {
                if (wallMessage != null)
                {
                  wm = wallMessage;
                  wm.AccountId = account._id;
                }

                mre.Set();
              }, 
              async delegate(Exception err)
              {
                // если 401 - истек токен, обновляем его в базе, тут же ставим его в обьект account (передаваемый аргумент)
                // чтобы дальше в newsService не возникало сложности с повторным обновлением
                if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token) && SocialNetworkData.GetPage.RefreshTokens(account))
                {
                  wm = await
                       SendWallMessageToRallenix(
                         text, 
                         recipientId, 
                         account, 
                         bytePhotosList, 
                         fileNamesList, 
                         mediaItems, 
                         repost, 
                         date, 
                         latitude, 
                         longitude, 
                         myPageInfo,
                         sendByGroup);
                }
                else
                {
                  wm = null;
                }

                mre.Set();
              }, 
              text, 
              recipientId, 
              bytePhotosList, 
              fileNamesList, 
              mediaItems, 
              repost, 
              date,
              longitude,
              latitude,
              myPageInfo,
              sendByGroup);

            mre.WaitOne();

            return wm;
          });

        return result;
      }
      catch
      {
        return null;
      }
    }

    #endregion

    #region ##PRIVATE##

    /// <summary>псевдоним для линков</summary>
    /// <param name="text">оригинальный текст твита</param>
    /// <returns>измененный текст твита (но не обязательно)</returns>
    public static string ShortenUrlsInTweet(string text)
    {
      try
      {
        string resultText = string.Empty;
        var googleService = new GoogleRepository();
        var rx = new Regex(@"(http|ftp|https)://([\w+?\.\w+])+([a-zA-Z0-9\~\!\@\#\$\%\^\&\*\(\)_\-\=\+\\\/\?\.\:\;\'\,]*)?");
        List<string> textArray = text.Split(' ').ToList(); // в текст в массив по разделителю пробел
        foreach (string word in textArray) // пробегаем по массиву
        {
          string changedWord = word;
          if (rx.Match(word).Success == true) // в каждом слове ищем ссылки, и если ссылка - сокращаем ее
          {
            var mre = new ManualResetEvent(false);
            byte[] bytes = System.Text.Encoding.GetEncoding("ascii").GetBytes(string.Format("{{\"longUrl\" : \"{0}\"}}", word));

            googleService.ShortenUrl(
              delegate(GoogleShortenedURLResponse success)
              {
                changedWord = success.id;
                mre.Set();
              }, 
              delegate(Exception error)
              {
                changedWord = word; // в случае ажибки метода сокращения ссылок - вернет ссылку в исходном виде
                mre.Set();
              }, 
              bytes);
            mre.WaitOne(20000);

            resultText = resultText + changedWord + " "; // добавляем в результирующую строку измененное слово с сокращенной ссылкой
          }
          else
          {
            resultText = resultText + word + " "; // если в слове нет ссылки просто запихиваем это слово в результируещую строку
          }
        }

        return resultText;
      }
      catch
      {
        return text; // в случае возникновения проблем - возвращает оригинальный текст
      }
    }

    /// <summary>Загрузить media перед запиской в твиттер. Media загружается отдельным запросом</summary>
    /// <param name="data">exernal type is byte[]</param>
    /// <param name="Token">exernal type is string</param>
    /// <param name="TokenSecret">exernal type is string</param>
    /// <returns>The <see cref="Task"/>.</returns>
    public static async Task<string> SendMediaToTwitter(byte[] data, string Token, string TokenSecret)
    {
      TaskFactory tFactory = new TaskFactory();
      ManualResetEvent mre = new ManualResetEvent(false);
      string sendMediaId = "";

      string result = await tFactory.StartNew(
        () =>
        {
          var twRepository = new TwitterRepository(Token, TokenSecret);
          twRepository.UploadMedia(
            delegate(MediaUpload response)
            {
              if (response != null)
              {
                sendMediaId = response.media_id_string;
                mre.Set();
              }
            }, 
            delegate(Exception err)
            {
              mre.Set();
            }, 
            data);
          mre.WaitOne();
          return sendMediaId;
        });

      return result;
    }

    /// <summary>после запили сообщения во внешнюю сеть, передача сообщений в RALLENIX</summary>
    /// <param name="account">exernal type is Account</param>
    /// <param name="wallMessageId">exernal type is string</param>
    /// <param name="externalPosts">exernal type is ExternalPosts</param>
    /// <returns>Результат сохранения сообщения</returns>
    public static async Task<string> AddExternalPostInfoToWallMessage(
      Account account, 
      string wallMessageId, 
      ExternalPosts externalPosts)
    {
      TaskFactory tFactory = new TaskFactory();
      ManualResetEvent mre = new ManualResetEvent(false);
      string result = null;
      string str = await tFactory.StartNew(
        () =>
        {
          var rallenixRepository = new ClientApi(account.Token);
          rallenixRepository.AddExternalPostInfoToWallMessage(
            delegate(bool res)
            {
              result = result; 
              mre.Set();
            }, 
            async delegate(Exception err)
            {
              // если 401 - истек токен, обновляем его в базе, тут же ставим его в обьект account (передаваемый аргумент)
              // чтобы дальше в newsService не возникало сложности с повторным обновлением
              if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token) && SocialNetworkData.GetPage.RefreshTokens(account))
              {
                result = await AddExternalPostInfoToWallMessage(account, wallMessageId, externalPosts);
              }

              result = null; 
              mre.Set();
            }, 
            wallMessageId, 
            externalPosts);
          mre.WaitOne(20000);
          return result;
        });

      return str;
    }

    /// <summary>The publish delay post now.</summary>
    /// <param name="account">exernal type is Account</param>
    /// <param name="wallMessageId">exernal type is string</param>
    /// <param name="pageId">exernal type is string</param>
    /// <param name="message">exernal type is string</param>
    /// <returns>The <see cref="Task"/>.</returns>
    public static async Task<bool> PublishDelayPostNow(Account account, string wallMessageId, string pageId, string message)
    {
      bool result = false;
      switch (account.NetworkType)
      {
        case "RALLENIX":
          ManualResetEvent mre = new ManualResetEvent(false);
          var rallenixRepository = new ClientApi(account.Token);
          rallenixRepository.PublishDelayPost(
            delegate(bool success)
            {
              result = success;
              mre.Set();
            }, 
            async delegate(Exception err)
            {
              // если 401 - истек токен, обновляем его в базе, тут же ставим его в обьект account (передаваемый аргумент)
              // чтобы дальше в newsService не возникало сложности с повторным обновлением
              if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token) && SocialNetworkData.GetPage.RefreshTokens(account))
              {
                result = await PublishDelayPostNow(account, wallMessageId, pageId, message);
              }

              mre.Set();
            }, 
            wallMessageId);
          mre.WaitOne(20000);
          return result;
        case "VKontakte":

          // для публикации содержимого в вк используется метод EditWallMessageVKontakte параметры
          // text + pageId + wallMessageId + account.SourceNetworkId + account.Token => чтобы пренебречь раздвоением кода
          return await EditWallMessageVKontakte(message, pageId, wallMessageId, account.SourceNetworkId, account.Token);
        default:
          return result;
      }
    }

    /// <summary>метод редактирования сообщения и обработки ошибки авторизации</summary>
    /// <param name="account">exernal type is Account</param>
    /// <param name="message">exernal type is string</param>
    /// <param name="wallMessageId">exernal type is string</param>
    /// <param name="pageId">exernal type is string</param>
    /// <param name="bytePhotosList">exernal type is List</param>
    /// <param name="fileNamesList">exernal type is List</param>
    /// <param name="mediaItems">exernal type is List</param>
    /// <returns>ответ сервера приложения RALLENIX</returns>
    public static async Task<GeneralPost> EditWallMessage(Account account, string message, string wallMessageId, string pageId, List<byte[]> bytePhotosList = null, List<string> fileNamesList = null, List<MediaItem> mediaItems = null)
    {
      GeneralPost post = new GeneralPost();
      switch (account.NetworkType)
      {
          case "RALLENIX":
          ManualResetEvent mre = new ManualResetEvent(false);
          var rallenixRepository = new ClientApi(account.Token);
          rallenixRepository.EditWallMessage(
            delegate(GeneralPost success)
            {
              if (success != null)
              {
                post = success;
              }

              mre.Set();
            }, 
            async delegate(Exception err)
            {
              // если 401 - истек токен, обновляем его в базе, тут же ставим его в обьект account (передаваемый аргумент)
              // чтобы дальше в newsService не возникало сложности с повторным обновлением
              if (err.Message.Contains("401") && !string.IsNullOrEmpty(account.Token) && SocialNetworkData.GetPage.RefreshTokens(account))
              {
                post = await EditWallMessage(account, message, wallMessageId, pageId, bytePhotosList, fileNamesList, mediaItems);
              }

              mre.Set();
            }, 
            wallMessageId, 
            message,
            bytePhotosList,
            fileNamesList,
            mediaItems);
          mre.WaitOne();
          break;
        case "VKontakte":
          await
            EditWallMessageVKontakte(
              message, 
              pageId, 
              wallMessageId, 
              account.SourceNetworkId, 
              account.Token);
          break;
        case "Facebook":
          await EditWallMessageFacebook(message, wallMessageId, account.Token);
          break;

        default:
          break;
      }

      return post;
    }

    /// <summary>Метод редактирования для VK</summary>
    /// <param name="text">текстовая часть, которую нужно сохранить</param>
    /// <param name="ownerId">id владельца стены - кого будем редактировать</param>
    /// <param name="wallMessageId">id записи, которую будем редактировать</param>
    /// <param name="SourceNetworkId">id аккаунта из социалки</param>
    /// <param name="Token">авторизационный токен</param>
    /// <returns>The <see cref="Task"/>.</returns>
    public static async Task<bool> EditWallMessageVKontakte(string text, string ownerId, string wallMessageId, string SourceNetworkId, string Token)
    {
      var tFactory = new TaskFactory();
      ManualResetEvent mre = new ManualResetEvent(false);
      var sendMessageResult = false;
      bool result = await tFactory.StartNew(
        () =>
        {
          if (!string.IsNullOrEmpty(text))
          {
            new TaskFactory().StartNew(
              () =>
              {
                var vkRepository = new VKRepository(new VKontakteRequest(), SourceNetworkId, Token);
                vkRepository.EditPost(
                  delegate(VKGenericRoot<int> vkAnswer)
                  {
                    if (vkAnswer.response == 1)
                    {
                      sendMessageResult = true;
                    }

                    mre.Set();
                  }, 
                  delegate(Exception err)
                  {
                    mre.Set();
                  }, 
                  ownerId, 
                  wallMessageId, 
                  text);
              });

            mre.WaitOne(20000);
            return sendMessageResult;
          }

          return sendMessageResult;
        });

      return result;
    }

    /// <summary>Метод редактирования для facebook Рекомендуетсяиспользовать метод EditWallMessage</summary>
    /// <param name="text">текстовая часть, которую нужно сохранить</param>
    /// <param name="wallMessageId">id записи, которую будем редактировать</param>
    /// <param name="Token">авторизационный токен</param>
    /// <returns>ответ сервера фейсбука, так как отправка запросов очень долгий процесс, то этот метод обернут в таск</returns>
    public static async Task<bool> EditWallMessageFacebook(string text, string wallMessageId, string Token)
    {
      var tFactory = new TaskFactory();
      ManualResetEvent mre = new ManualResetEvent(false);
      var sendMessageResult = false;
      return await tFactory.StartNew(
        () =>
        {
          if (!string.IsNullOrEmpty(text))
          {
            new TaskFactory().StartNew(
              () =>
              {
                var fbRepository = new FacebookRepository(Token); 
                fbRepository.EditPost(
                  delegate(FbResponce response)
                  {
                    if (response.success)
                    {
                      sendMessageResult = true;
                    }

                    mre.Set();
                  }, 
                  delegate(Exception err)
                  {
                    mre.Set();
                  }, 
                  wallMessageId, 
                  text);
              });

            mre.WaitOne(20000);
            return sendMessageResult;
          }

          return sendMessageResult;
        });
    }

    /// <summary>отправка сообщения в LinkedIn</summary>
    /// <param name="text">сообщение</param>
    /// <param name="liAccount">аккаунт линкедин</param>
    /// <param name="token">токен авторизации</param>
    /// <param name="submittedImageUrl">урл картинки - если таковая была отправлена в сообщении -
    /// так как LinkedIn интегрирован в ZaZa - нет необходимости отправить его на сервер - он сможет получить ее сам, просто передав ссылку в сообщении</param>
    /// <returns>результат</returns>
    public async static Task<GeneralPost> SendWallMessageToLinkedIn(
      string text, 
      Account liAccount, 
      string token, 
      string submittedImageUrl)
    {
      try
      {
        var generalPost = new GeneralPost();
        TaskFactory tFactory = new TaskFactory();
        ManualResetEvent mre = new ManualResetEvent(false);

        GeneralPost result = await tFactory.StartNew(
          () =>
          {
            LiShare linkedInMessage = new LiShare();
            if (text == null)
            {
              text = string.Empty;
            }

            if (submittedImageUrl != null)
            {
              linkedInMessage.content = new LiShareContent();
              linkedInMessage.content.submittedImageUrl = submittedImageUrl;
            }

            linkedInMessage.comment = text;

            new TaskFactory().StartNew(
              () =>
              {
                var ln = new LinkedInRepository(token);
                ln.SharePost(
                  delegate(LiUpdate response)
                  {
                    if (!string.IsNullOrEmpty(response.updateKey))
                    {
                      generalPost = CreateLinkedInSharePost(liAccount, response, text);
                    }

                    mre.Set();
                  }, 
                  delegate(Exception error)
                  {
                    mre.Set();
                  }, 
                  linkedInMessage, 
                  "anyone");
              });

            mre.WaitOne(20000);
            return generalPost;
          });

        return result;
      }
      catch (Exception)
      {
        return null;
      }
    }

    public static GeneralPost CreateLinkedInSharePost(Account account, LiUpdate response, string text)
    {
      var wm = new GeneralPost { AccountId = account._id };
      wm.Attachment = new List<Attachment>();
      wm.CommentList = new List<GeneralComment>();
      wm.CreateDate = DateTime.Now;
      wm.IsCensored = false;
      wm.IsLiked = false;
      wm.Like = new List<Like>();
      wm.NetworkType = "LinkedIn";
      wm.Text = text;
      wm.CommentCount = 0;
      wm.Type = "status";
      wm._id = response.updateKey;
      wm.PageInfo = new PageInfo { PageId = account.SourceNetworkId.ToString(), Name = account.Name };

      return wm;
    }

    #endregion

    #endregion
  }
}
