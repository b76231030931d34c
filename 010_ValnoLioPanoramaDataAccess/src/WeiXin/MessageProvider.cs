/*
 * Saves and lists chat messages through sessions from the default NHibernate session factory.
 * SaveOrUpdateMessage writes one message in its own transaction and closes its session in a
 * finally block. GetAllMessage loads every message row with no filter, order or paging.
 */
using ValnoLio.Frameworks.Data;
using ValnoLio.Frameworks.Data.NHibernateOrm;
using ValnoLio.Panorama.DataEntity.WeiXin;
using NHibernate;
using System;
using ValnoLio.Panorama.Business.Base.Log;
using System.Collections.Generic;

namespace ValnoLio.Panorama.DataAccess.WeiXin
{
    public class MessageProvider
    {
        #region   保存或者修改消息
        /// <summary>
        /// 保存或者修改消息
        /// </summary>
        /// <param name="ms"></param>
        public static void SaveOrUpdateMessage(Message ms)
        {
            ISession session = NHSessionFactory.OpenSession();
            ITransaction tx = session.BeginTransaction();
            try
            {
                // SaveOrUpdate lets NHibernate pick insert or update from the message's
                // identifier, so both new and existing messages go through here.
                session.SaveOrUpdate(ms);
                tx.Commit();
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("保存{0}方法中 SaveMessage()", typeof(MessageProvider).Name), ex);
            }
            finally
            {
                session.Close();
            }
        }
        #endregion

        #region   获取得到所有的微信回话
        /// <summary>
        /// 获取得到所有的微信回话
        /// </summary>
        /// <returns></returns>
        public static IList<Message> GetAllMessage()
        {
            ISession session = NHSessionFactory.OpenSession();
            IList<Message> list = new List<Message>();
            try
            {
                ICriteria cri = session.CreateCriteria<Message>();
                // The whole table is read in one call, so the list grows with every saved message.
                list = cri.List<Message>();
                return list;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("保存{0} SaveMessage()", typeof(SysManager).Name), ex);
            }
            finally
            {
                session.Close();
            }
        }
        #endregion
    }
}
