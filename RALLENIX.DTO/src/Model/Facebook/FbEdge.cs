/*
 * Generic list wrapper that pairs data items of type T with paging and summary objects; it carries
 * no attributes.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.Facebook
{
	public class FbEdge<T>
	{
		public List<T> data { get; set; }
		public FbPaging paging { get; set; }
		public FbSummary summary { get; set; }
	}
}
