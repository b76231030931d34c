/*
 * Checks logins and maintains UsersInfo rows through instance methods. LoginVerification and
 * FindByUserId read through NHibernate, and SaveOrUpdate goes through GenericProvider. The
 * password change, soft delete and hard delete run parameterized ADO.NET commands on the
 * connection of a newly opened NHibernate session. Every method wraps a failure in a new Exception
 * that carries the cause as InnerException, and nothing is logged here. Soft-deleted users keep
 * their row but no longer pass LoginVerification, while TrucateByUserId removes the row outright.
 */
using System;
using System.Collections.Generic;
using ValnoLio.Panorama.DataEntity.Role;
using ValnoLio.Frameworks.Data;
using NHibernate.Criterion;
using System.Linq;
using ValnoLio.Frameworks.Data.NHibernateOrm;
using System.Data;

namespace ValnoLio.Panorama.DataAccess.Role
{
    public class UsersInfoProvider : GenericProvider<UsersInfo>
    {

        /// <summary>
        /// 登录验证
        /// </summary>
        /// <param name="loginName">登录帐号</param>
        /// <param name="passWord">登录密码</param>
        /// <returns>登录的用户</returns>
        public UsersInfo LoginVerification(string loginName, string passWord)
        {
            try
            {


                // The using block disposes the session on every path, including the return inside
                // it.
                using (var session = ValnoLio.Frameworks.Data.DaoFactory.NHibernateDaoCreate<UsersInfo>().SessionFactory.OpenSession())
                {
                    var crite = session.CreateCriteria<UsersInfo>();

                    // All three restrictions must hold: the exact login name, the exact stored
                    // password value and IsDelete false, so a soft-deleted account cannot log in.
                    crite.Add(Restrictions.Eq("LoginName", loginName));
                    crite.Add(Restrictions.Eq("PassWord", passWord));
                    crite.Add(Restrictions.Eq("IsDelete", false));
                    // FirstOrDefault returns null when nothing matches, and takes the first row
                    // when more than one does.
                    var user = crite.List<UsersInfo>().FirstOrDefault();
                    return user;
                }
            }

            catch (Exception ex)
            {
                throw new Exception(string.Format("登录验证{0} LoginVerification()", typeof(UsersInfo).Name), ex);
            }
        }

        /// <summary>
        /// 根据用户ID查询用户信息
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns>用户信息</returns>
        public UsersInfo FindByUserId(long userId)
        {
            try
            {
                return GenericProvider<UsersInfo>.FindById(userId, true);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(@"根据用户ID查询用户信息时出现异常信息,用户Id:{0}", userId), ex);
            }
        }

        /// <summary>
        /// 保存或更新用户信息
        /// </summary>
        public void SaveOrUpdate(UsersInfo userInfo)
        {
            try
            {
                GenericProvider<UsersInfo>.Save(userInfo);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(@"保存用户信息时出现异常信息,用户Id：{0},用户名称:{1}", userInfo.UserId, userInfo.UserName), ex);
            }
        }

        /// <summary>
        /// 修改登录密码
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="passWord">新密码</param>
        ///  <returns>是否成功</returns>
        public bool LoginModifiPassWord(long userId, string passWord)
        {
            try
            {
                using (NHibernate.ISession session = ValnoLio.Frameworks.Data.NHibernateOrm.NHSessionFactory.OpenSession())
                using (IDbConnection conn = session.Connection)
                {
                    // Opens the connection only if the session has not already done so.
                    if (conn.State != ConnectionState.Open)
                        conn.Open();
                    IDbCommand cmd = conn.CreateCommand();
                    // Named parameters carry the values, so the password text is never spliced
                    // into the SQL string.
                    cmd.CommandText = @"UPDATE USERSINFO SET PASSWORD=@PASSWORD WHERE USERID=@USERID";
                    cmd.CommandType = CommandType.Text;
                    IDbDataParameter passParam = cmd.CreateParameter();
                    passParam.Direction = ParameterDirection.Input;
                    passParam.ParameterName = "@PASSWORD";
                    passParam.Value = passWord;
                    passParam.DbType = DbType.String;
                    IDbDataParameter userIdParm = cmd.CreateParameter();
                    userIdParm.Direction = ParameterDirection.Input;
                    userIdParm.ParameterName = "@USERID";
                    userIdParm.Value = userId;
                    userIdParm.DbType = DbType.Int64;
                    cmd.Parameters.Add(passParam);
                    cmd.Parameters.Add(userIdParm);
                    // Returns true when at least one row changed; false means no user has that id.
                    return cmd.ExecuteNonQuery() == 0 ? false : true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("修改登录密码{0}LoginModifiPassWord()方法时出现异常信息", typeof(UsersInfo).Name), ex);
            }
        }


        /// <summary>
        /// 根据用户ID删除用户
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns>是否成功</returns>
        public bool DeleteByUserId(long userId)
        {
            try
            {
                using (NHibernate.ISession session = ValnoLio.Frameworks.Data.NHibernateOrm.NHSessionFactory.OpenSession())
                using (IDbConnection conn = session.Connection)
                {
                    if (conn.State != ConnectionState.Open)
                        conn.Open();
                    IDbCommand cmd = conn.CreateCommand();
                    // Soft delete that only sets ISDELETE to 1. The row stays, and
                    // LoginVerification then rejects the user. A repeated call still returns true,
                    // because the row matches again.
                    cmd.CommandText = @"UPDATE USERSINFO SET ISDELETE=1 WHERE USERID=@USERID";
                    cmd.CommandType = CommandType.Text;
                    IDbDataParameter param = cmd.CreateParameter();
                    param.ParameterName = "@USERID";
                    param.Direction = ParameterDirection.Input;
                    param.Value = userId;
                    param.DbType = DbType.Int64;
                    cmd.Parameters.Add(param);
                    return cmd.ExecuteNonQuery() == 0 ? false : true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(@"根据用户Id删除用户信息时出现异常信息,{0}DeleteByUserId()方法", typeof(UsersInfo).Name), ex);
            }
        }


        /// <summary>
        /// 根据用户ID彻底删除用户
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns>是否成功</returns>
        public bool TrucateByUserId(long userId)
        {
            try
            {
                using (NHibernate.ISession session = ValnoLio.Frameworks.Data.NHibernateOrm.NHSessionFactory.OpenSession())
                using (IDbConnection conn = session.Connection)
                {
                    if (conn.State != ConnectionState.Open)
                        conn.Open();
                    IDbCommand cmd = conn.CreateCommand();
                    // Removes the row permanently; a second call for the same id returns false,
                    // because no row matches any more.
                    cmd.CommandText = @"DELETE  FROM USERSINFO WHERE USERID=@USERID";
                    cmd.CommandType = CommandType.Text;
                    IDbDataParameter param = cmd.CreateParameter();
                    param.ParameterName = "@USERID";
                    param.Direction = ParameterDirection.Input;
                    param.Value = userId;
                    param.DbType = DbType.Int64;
                    cmd.Parameters.Add(param);
                    return cmd.ExecuteNonQuery() == 0 ? false : true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(@"根据用户Id彻底删除用户信息时出现异常信息,{0}TrucateByUserId()方法", typeof(UsersInfo).Name), ex);
            }
        }
    }
}
