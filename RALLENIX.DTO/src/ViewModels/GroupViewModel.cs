/*
 * Fields of a group being created or edited; Start_Time and End_Time are non-nullable, so a group
 * given no event times holds DateTime.MinValue in both.
 */
using System;
using RALLENIX.DTO.Mongo;

namespace RALLENIX.DTO.ViewModels
{
    public sealed class GroupViewModel
    {
        public string Name { get; set; }
      
        public string Privacy { get; set; }

        public string AboutMyself { get; set; }

        public string TokenAdministrator { get; set; }

        public string AdministratorId { get; set; }

        public DateTime Start_Time { get; set; }

        public DateTime End_Time { get; set; }

        public string Type { get; set; }

        public string UrlPhotoGroup { get; set; }
        public string SubType { get; set; }
    }
}
