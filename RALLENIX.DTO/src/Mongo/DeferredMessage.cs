/*
 * Carries a message text with a date, user and account ids, an SnType string, a friend id, string
 * tags and one Attachment.
 */
using System;
using System.Collections.Generic;

namespace RALLENIX.DTO.Mongo
{
    public class DeferredMessage
    {
        public string Message { get; set; }

        public DateTime Date { get; set; }

        public string UserId { get; set; }

        public string AccountId { get; set; }

        public string SnType { get; set; }

        public string FriendRallenixId { get; set; }

        public List<string> Tag { get; set; }

        public Attachment Attachment { get; set; }
    }
}
