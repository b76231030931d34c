/*
 * Reads and writes administrator records, and each call opens its own short-lived session, so no
 * session state is shared between calls. Each lookup matches one mapped property and returns the
 * first matching row, or null when none matches. A save runs inside a transaction that is rolled
 * back on failure before the error is rethrown.
 */
using ValnoLio.Frameworks.Data.NHibernateOrm;
using ValnoLio.Panorama.DataEntity.WeiXin;
using NHibernate;
using NHibernate.Criterion;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValnoLio.Panorama.DataAccess.WeiXin
{
	public class SysManagerProvider
	{
		/// <summary>
		/// 根据Id获取SysManager
		/// </summary>
		public static SysManager FindSysManagerById(long id,bool IsSessionClose=false)
		{
			SysManager sysManager = null;
			try
			{
				using (ISession session = NHSessionFactory.OpenSession())
				{
					ICriteria sysManagerCriteria = session.CreateCriteria<SysManager>();
					// The criterion names the mapped property ManagerId, so the id argument is
					// compared against that property.
					sysManagerCriteria.Add(Restrictions.Eq("ManagerId", id));
					// FirstOrDefault gives null when no row matches; if several match, only the
					// first in the list is returned.
					sysManager = sysManagerCriteria.List<SysManager>().FirstOrDefault();
				}
			}
			catch (Exception e)
			{
				throw new Exception(e.Message);
			}
			return sysManager;
		}
		public static SysManager FindSysManagerByOpenId(string openId, bool IsSessionClose = false)
		{
			SysManager sysManager = null;
			try
			{
				using (ISession session = NHSessionFactory.OpenSession())
				{
					ICriteria sysManagerCriteria = session.CreateCriteria<SysManager>();
					sysManagerCriteria.Add(Restrictions.Eq("OpenId", openId));
					// The same first-or-null rule applies as in the id lookup.
					sysManager = sysManagerCriteria.List<SysManager>().FirstOrDefault();
				}
			}
			catch (Exception e)
			{
				throw new Exception(e.Message);
			}
			return sysManager;
		}

		/// <summary>
		/// 新增或更改Sysmanager
		/// </summary>
		public static void SaveOrUpdateSysManager(SysManager sysManager)
		{
			ISession session = NHSessionFactory.OpenSession();
			ITransaction tran = session.BeginTransaction();
			try
			{
				try
				{
					// SaveOrUpdate either inserts or updates, depending on whether NHibernate
					// treats the entity as new.
					session.SaveOrUpdate(sysManager);
					tran.Commit();
				}
				catch (Exception e)
				{
					tran.Rollback();
					throw new Exception(e.Message);
				}
			}
			finally
			{
				// Closes the session whether the commit succeeded or the exception was rethrown.
				session.Close();
			}
		}
	}
}
