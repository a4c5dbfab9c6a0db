using System;
namespace RALLENIX.DTO.NewMapedPageModelVM
{
    public class BaseDialogMessageVM
    {
        /// <summary>
        /// Новое ли сообщение
        /// </summary>
        public bool IsNew;

        /// <summary>
        /// Дата отправки
        /// </summary>
        public DateTime SendDate;
        public string MessageId;
    }

    public class DialogMessageVM : BaseDialogMessageVM
    {
        /// <summary>
        /// Отправитель
        /// </summary>
        public UserInfoVM Sender;

        /// <summary>
        /// Сообщение
        /// </summary>
        public string Text;

        /// <summary>
        /// Любые вложения
        /// </summary>
        public Attachment Attachments;
    }
}
