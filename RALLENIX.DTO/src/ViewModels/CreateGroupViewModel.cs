/*
 * Carries a group form: the group's own fields plus the choice lists shown with it, typed loosely
 * as object or as a string-to-string map.
 */
using System.Collections.Generic;
using RALLENIX.DTO.ViewModels;

namespace RALLENIX.DTO.ViewModels
{
    public class CreateGroupViewModel
    {
       
        public GroupViewModel Group { get; set; }

        public object listPrivacy { get; set; }

        public object listAdministrator { get; set; }

        public bool isGroupRallenix { get; set; }

        public Dictionary<string, string> listType { get; set; }
    }
}
