/*
 * Holds one volunteer entry as a profile field; the constructor tags it with the "LinkedIn"
 * network type, and each date is kept both as a nullable DateTime and as a raw string.
 */
using System;

namespace RALLENIX.DTO.NewMapedPageModelVM
{
    /// <summary>
    /// http://developer.linkedin.com/node/928
    /// </summary>
    public class VolunteerExpiriens : BaseFieldVM
    {
        public string Organization;
       
        public string Role;

        public string Interest;

        public DateTime? StartDate;

        public DateTime? EndDate;

        public string StartDateS;

        public string EndDateS;

        public string Description;

        public VolunteerExpiriens()
        {
            NetworkType = "LinkedIn";
        }
    }
}
