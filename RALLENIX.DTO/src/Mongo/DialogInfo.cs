/*
 * Summarises a dialog by name and id, virtual update time, participant pages, a multi-dialog flag
 * and its last Message.
 */
using System;
using System.Collections.Generic;

namespace RALLENIX.DTO.Mongo
{
    public class DialogInfo
    {
        public string DialogName { get; set; }

        public string DialogId { get; set; }

        public virtual DateTime UpdateTime { get; set; }

        public List<PageInfo> Participants { get; set; }

        public bool IsMultiDialog { get; set; }

        public Message LastMessage { get; set; }
    }
}
