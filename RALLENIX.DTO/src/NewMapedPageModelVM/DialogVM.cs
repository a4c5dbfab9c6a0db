using System;
using System.Collections.Generic;
namespace RALLENIX.DTO.NewMapedPageModelVM
{
    public class BaseDialogVM
    {
        public string NetworkType;
        public string DialogOwnerId;
        public List<UserInfoVM> UsersInDialog;
        public List<DialogMessageVM> Messages;
    }

    public class DialogVM : BaseDialogVM
    {
        //последнее сообщение
        public string LastMessageText;
        //Идентификатор беседы (если 0 - переписка с 1 юзером)
        public string ConversationId;
        //Наличие новых сообщений
        public bool HasNewMessages;
        //Количество новых сообщений
        public int? NewMessagesCount;

        /// <summary>
        /// Дата последнего сообщения
        /// </summary>
        public DateTime? LastMessageDate;
        /// <summary>
        /// Последний юзер, который общался в диалоге
        /// </summary>
        public UserInfoVM LastMessageUserInfo;

        public DialogVM()
        {
            Messages = new List<DialogMessageVM>();
            UsersInDialog = new List<UserInfoVM>();
        }

        public DialogVM(string networkType, bool hasNewMessages, int? newMessageCount = null, UserInfoVM lastMessageUserInfo = null)
            : this()
        {
            NetworkType = networkType;
            HasNewMessages = hasNewMessages;
            NewMessagesCount = newMessageCount;
            LastMessageUserInfo = lastMessageUserInfo;
        }
    }
}
