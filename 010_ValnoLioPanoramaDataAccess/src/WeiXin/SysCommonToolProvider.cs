/*
 * Inserts one tool record in its own session and transaction. A failure is logged and rolled back,
 * then rethrown wrapped with the original exception as its inner exception. The session is closed
 * on every path.
 */
using ValnoLio.Panorama.Business.Base.Log;
using ValnoLio.Panorama.DataEntity.WeiXin;
using NHibernate.Criterion;
using NHibernate;
using System;
using NHibernate.Linq;
using ValnoLio.Frameworks.Data.NHibernateOrm;

namespace ValnoLio.Panorama.DataAccess.WeiXin
{
	public class SysCommonToolProvider
	{
		public static void SaveSysCommonTool(SysCommonTool tool)
		{
			ISession session = NHSessionFactory.OpenSession();
			ITransaction tran = session.BeginTransaction();
			try
			{
				try
				{
					session.Save(tool);
					tran.Commit();
				}
				catch (Exception e)
				{
					WeiXinLog.Logger.Error(String.Format("保存{0} SaveSysCommonTool()",typeof(SysCommonTool).Name), e);
					// Rolls back before rethrowing so a failed insert leaves nothing pending in
					// the transaction.
					tran.Rollback();
					throw new Exception(string.Format("保存{0} SaveSysCommonTool()", typeof(SysCommonTool).Name), e);
				}
			}
			finally
			{
				// Runs in finally, so the session closes after a commit and also after the
				// rethrow.
				session.Close();
			}
		}
	}
}
