/*
 * Holds one account row for display: an id, a name, a network name, a phone and an activity flag.
 */
using ProtoBuf;


namespace RALLENIX.DTO.Model
{
    public class AccountsRecordViewModel
    {
        public int AccountId { get; set; }
        protected string _name;
        public string Name
        {
            get { return _name; }
            // Only an exact empty string becomes the placeholder; null and whitespace are stored
            // as given.
            set { _name = value == string.Empty ? "sn without email" : value; }
        }     
        public string SocialNetworkName { get; set; }
        public string Phone { get; set; }
        public bool Activity { get; set; }
    }
}
