/*
 * Where a share came from: the provider, the application and the provider's own share id.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiShareSource
	{
		public LiServiceProvider serviceProvider { get; set; }
		public LiApplication application { get; set; }
		public string serviceProviderShareId { get; set; }
	}
}
