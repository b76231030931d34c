/*
 * Carries a campus filter and paging settings to a query builder as plain auto-properties with no
 * logic or checks.
 */
namespace ValnoLio.Panorama.DataEntity.WeiXin
{
    /// <summary>
    /// The empty constructor leaves every member at its type default: 0, false.
    /// </summary>
    public class CampusQuery
	{
		/// <summary>
		/// 校园ID
		/// </summary>
		public long CampusId { get; set; } 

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
		/// Create a new instance of YKT_CampusQuery.cs QueryObject Entity
		/// </summary>
		public CampusQuery()
		{
		}

		#endregion



	}
}
