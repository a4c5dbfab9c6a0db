/*
 * VKontakte private message (messages.getDialogs, messages.getHistory). out is 1 for a message
 * the user sent; chat_id is set in group chats; body holds the text;
 * action, action_mid and action_text describe a chat service message.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKMessage
    {
        public long id { get; set; }
        public long user_id { get; set; }
        public long from_id { get; set; }
        public long date { get; set; }
        public int read_state { get; set; }
        public int @out { get; set; }
        public string title { get; set; }
        public string body { get; set; }
        public long chat_id { get; set; }
        public List<long> chat_active { get; set; }
        public string action { get; set; }
        public long action_mid { get; set; }
        public string action_text { get; set; }
        public List<VKAttachment> attachments { get; set; }
        public VKGeo geo { get; set; }
    }
}
