/*
 * Looks up, lists, saves and updates visitor registration rows in the database behind the
 * "sqliteFactory" session factory, all through static methods. Each call opens its own session and
 * closes it in a finally block, so returned entities are detached from the session that loaded
 * them. Lookups return the first match or null. Writes run inside a single transaction that is
 * rolled back on failure. Every failure is rethrown wrapped with a fixed message.
 */
using NHibernate;
using NHibernate.Criterion;
using ValnoLio.Frameworks.Data;
using ValnoLio.Frameworks.Data.NHibernateOrm;
using System;
using System.Collections.Generic;
using ValnoLio.Panorama.DataEntity.Sqlite.Panorama;
using System.Linq;

namespace ValnoLio.Panorama.DataAccess.TEDataAccess
{
    public class RegistInfoProvider
    {
        #region 根据Id查询实体
        public static RegistInfo GetRegistInfoById(long id)
        {
            ISession session = NHSessionFactory.OpenSession("sqliteFactory");
            try
            {
                ICriteria critera = session.CreateCriteria<RegistInfo>();
                critera.Add(Restrictions.Eq("Id", id));
                // FirstOrDefault yields null when no row has this Id. The finally block closes the
                // session only after this value has been computed.
                return critera.List<RegistInfo>().FirstOrDefault();
            }
            catch (Exception ex)
            {
                throw new Exception("根据id查询注册信息时出现异常信息", ex);
            }
            finally
            {
                session.Close();
            }
        }

        #endregion

        #region  根据名称查询实体
        public static RegistInfo GetRegistInfoByName(string name)
        {
            ISession session = NHSessionFactory.OpenSession("sqliteFactory");
            try
            {
                ICriteria critera = session.CreateCriteria<RegistInfo>();
                critera.Add(Restrictions.Eq("Name", name));
                // Name is matched exactly, so two visitors with the same name give whichever row
                // the database returns first, with no ordering.
                return critera.List<RegistInfo>().FirstOrDefault();
            }
            catch (Exception ex)
            {
                throw new Exception("根据名称查询注册信息时出现异常信息", ex);
            }
            finally
            {
                session.Close();
            }
        }
        #endregion

        #region  根据邮箱查询实体
        public static RegistInfo GetRegistInfoByEmail(string email)
        {
            ISession session = NHSessionFactory.OpenSession("sqliteFactory");
            try
            {
                ICriteria critera = session.CreateCriteria<RegistInfo>();
                critera.Add(Restrictions.Eq("Email", email));
                // Email is also the key UpdateRegistInfo uses to pick rows, so this lookup returns
                // the row, or the first of several, that such an update would change.
                return critera.List<RegistInfo>().FirstOrDefault();
            }
            catch (Exception ex)
            {
                throw new Exception("根据邮箱查询注册信息时出现异常信息", ex);
            }
            finally
            {
                session.Close();
            }
        }
        #endregion

        #region  查询所有注册信息

        public static IList<RegistInfo> GetAllRegistInfos()
        {
            ISession session = NHSessionFactory.OpenSession("sqliteFactory");
            try
            {
                ICriteria critera = session.CreateCriteria<RegistInfo>();
                // No filter or paging is applied, so every registration row is loaded.
                return critera.List<RegistInfo>();
            }
            catch (Exception ex)
            {
                throw new Exception("查询所有注册信息时出现异常信息", ex);
            }
            finally
            {
                session.Close();
            }
        }


        #endregion

        #region 保存注册信息
        public static void SaveRegistInfo(RegistInfo registInfo)
        {
            ISession session = NHSessionFactory.OpenSession("sqliteFactory");
            ITransaction tx = session.BeginTransaction();
            try
            {
                // SaveOrUpdate lets NHibernate choose insert or update from the entity's
                // identifier, so the same method serves new and existing registrations.
                session.SaveOrUpdate(registInfo);
                tx.Commit();
            }
            catch (Exception ex)
            {
                tx.Rollback();
                throw new Exception("保存登记信息时出现异常信息", ex);
            }
            finally
            {
                session.Close();
            }
        }
               #endregion

        #region 更新注册信息
        public static void UpdateRegistInfo(RegistInfo registInfo)
        {
            ISession session = NHSessionFactory.OpenSession("sqliteFactory");
            ITransaction tx = session.BeginTransaction();
            try
            {
                // The row is found by EMAIL, not by Id, and EMAIL itself is never changed. Every
                // row sharing that email gets the six new values. An email with no row updates
                // nothing and the transaction still commits.
                string sql = "UPDATE REGISTINFO SET NAME=:name,MOBILE=:mobile,FAVORITE=:favorite,Message=:message,OtherFav=:otherFav,AUTHCODE=:authCode WHERE EMAIL=:email";
                ISQLQuery sqlQuery = session.CreateSQLQuery(sql);
                sqlQuery.SetParameter("name", registInfo.Name);
                sqlQuery.SetParameter("mobile", registInfo.Mobile);
                sqlQuery.SetParameter("favorite", registInfo.Favorite);
                sqlQuery.SetParameter("message", registInfo.Message);
                sqlQuery.SetParameter("otherFav", registInfo.OtherFav);
                sqlQuery.SetParameter("authCode", registInfo.AuthCode);
                sqlQuery.SetParameter("email", registInfo.Email);
                int update_result = sqlQuery.ExecuteUpdate();
                tx.Commit();
            }
            catch (Exception ex)
            {
                tx.Rollback();
                throw new Exception("更新注册信息时出现异常信息", ex);
            }
            finally
            {
                session.Close();
            }
        }

        #endregion
    }
}
