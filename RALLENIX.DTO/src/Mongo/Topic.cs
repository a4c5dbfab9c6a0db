/*
 * Topic describes a discussion: its starter page, title, a header Comment, the discussion
 * Comments, a VisibleFor id list, and creation and last-message times. SubCommunity names a group
 * whose participant pages sit in a public field.
 */
using System;
using System.Collections.Generic;

namespace RALLENIX.DTO.Mongo
{
    public class Topic : Collection
    {
        public PageInfo TopicStarter { get; set; }

        public string Title { get; set; }

        public Comment Header { get; set; }

        public List<Comment> Discussion { get; set; }

        public List<string> VisibleFor { get; set; }

        public DateTime CreatedAt { get; set; }

        public DateTime LastMessageTime { get; set; }
    }

    public class SubCommunity : Collection
    {
        public string Name { get; set; }

        public List<PageInfo> Participants;
    }
}
