/*
 * Pairs a GCM registration id string with a device id string.
 */
namespace RALLENIX.DTO.Mongo
{
    public class GcmRegistration
    {
        public string GcmRegistrationId { get; set; }
        public string DeviceId { get; set; }
    }
}
