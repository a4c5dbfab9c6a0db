/*
 * Declares two unrelated classes with the same two string members, Permission and PermissionRead;
 * neither derives from nor references the other.
 */
using RALLENIX.DTO;

namespace RALLENIX.DTO.Mongo
{
    public class ApplicationPermission
    {
        public string Permission { get; set; }

        public string PermissionRead { get; set; }
    }

    public class RootObject
    {
        public string Permission { get; set; }

        public string PermissionRead { get; set; }
    }
}
