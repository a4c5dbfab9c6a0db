/*
 * Builds a user-type GeneralPage from a LinkedIn person, copying email and names, using the
 * formatted name as both profile username and display name, and tagging the page with the LinkedIn
 * network type.
 */
using RALLENIX.DTO.Model.LinkedIn;
using RALLENIX.DTO.Model.RALLENIX;

namespace RALLENIX.Core.Mappers
{
    public class LinkedInMapper
    {
        public static GeneralPage MapToGeneralPage(LiPerson s, bool IsMyPage = false)
        {
            var FB = new GeneralPage
            {
                Email = s.emailAddress,
                PageType = "User",
                FirstName = s.firstName,
                LastName = s.lastName,
                Profile = new GeneralProfile(),
            };
            FB.Profile.Username = s.formattedName;
            FB.Profile.Name = s.formattedName;
            FB.AvatarUrl = s.pictureUrl;
            // The page id is the LinkedIn person id, so the page is keyed by the network's own
            // identifier.
            FB._id = s.id;
            FB.NetworkType = "LinkedIn";

            
            return FB;
        }
    }
}
