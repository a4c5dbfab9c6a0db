/*
 * Holds a contact's phone numbers and email addresses as two string lists.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Mongo
{
    public class ContactListInfo
    {
        public List<string> PhoneList { get; set; }

        public List<string> EmailList { get; set; }
    }
}
