/*
 * Carries the campus, a recipient-name filter and paging settings for confession-wall queries, as
 * plain auto-properties with no checks.
 */
namespace ValnoLio.Panorama.DataEntity.WeiXin
{
    /// <summary>
    /// With nothing set, ToManagerName is null and the numbers are 0; the class does no length or
    /// format checks.
    /// </summary>
    public class ExpressingQuery
	{
		/// <summary>
		/// 校园ID
		/// </summary>
		public long CampusId { get; set; } 

		/// <summary>
		/// 接受表白人姓名
		/// </summary>
		public string ToManagerName { get; set; } 

		/// <summary>
		/// 查询开始页数，0表示不设置
		/// </summary>
		public int CurrentIndex { get; set; } 

		/// <summary>
		/// 查询时是否分页，0表示不设置
		/// </summary>
		public bool isPage { get; set; }

		/// <summary>
		/// 查询时每页的记录数，0表示不设置
		/// </summary>
		public int PageSize { get; set; } 

		#region ======= Constructors =======

		/// <summary>
		/// Create a new instance of YKT_ExpressingQuery.cs QueryObject Entity
		/// </summary>
		public ExpressingQuery()
		{
		}

		#endregion
	}
}
