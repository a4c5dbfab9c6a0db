/*
 * Content holder with one member for each kind of update. Through updateAction it can nest another
 * LiUpdate, so these types form a cycle, and any code that walks them must stop at null.
 */
namespace RALLENIX.DTO.Model.LinkedIn
{
	public class LiUpdateContent
	{
		public LiPerson person { get; set; }
		public LiUpdateAction updateAction { get; set; }
		public LiCompany company { get; set; }
		public LiCompanyStatusUpdate companyStatusUpdate { get; set; }
		public LiCompanyProfileUpdate companyProfileUpdate { get; set; }
		public LiCompanyJobUpdate companyJobUpdate { get; set; }
		public LiCompanyPersonUpdate companyPersonUpdate { get; set; }
	}
}
