/*
 * Starts and stops the WCF services listed in the running program's configuration. A single shared
 * instance holds one ServiceHost per service that started. OpenService reads the services section
 * and resolves each service type from the ValnoLio.Panorama.Business.PanoSync assembly. It opens a
 * host for each type and collects the hosts for StopService to close later. A failure in one
 * service is logged and reported through the returned string, and the loop goes on with the
 * remaining services.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Configuration;
using System.Reflection;
using System.ServiceModel.Configuration;

using ValnoLio.Frameworks.Logger;
using ValnoLio.Panorama.Business.Base.Log;

namespace ValnoLio.Panorama.Business.PanoSync.WCF.ServiceHosts
{
    /// <summary>
    /// 启动全景同步服务
    /// </summary>
    public class PanoSyncServiceHost
    {
        private ILogger logger = PanoSyncLog.Logger;

        /// <summary>
        /// Created lazily by GetInstance under objectLock.
        /// </summary>
        private static PanoSyncServiceHost Instance = null;
        private static object objectLock = new object();
        private List<ServiceHost> hostList = new List<ServiceHost>();

        /// <summary>
        /// 实例
        /// </summary>
        public static PanoSyncServiceHost GetInstance
        {
            get
            {
                // Every read takes the lock, so two threads asking at once still get the same
                // instance.
                lock (objectLock)
                {
                    if (Instance == null)
                    {
                        Instance = new PanoSyncServiceHost();
                    }
                    return Instance;
                }
            }
        }

        /// <summary>
        /// 打开Wcf服务消息
        /// </summary>
        public string OpenService()
        {
            string Result = string.Empty;
            try
            {
                // Opens the configuration of the entry program by its assembly path, so the
                // services must be declared in that program's config file.
                Configuration config = ConfigurationManager.OpenExeConfiguration(System.Reflection.Assembly.GetEntryAssembly().Location);
                ServiceModelSectionGroup model = (ServiceModelSectionGroup)config.GetSectionGroup("system.serviceModel");
                if (model != null && model.Services.Services != null && model.Services.Services.Count > 0)
                {
                    foreach (ServiceElement item in model.Services.Services)
                    {
                        try
                        {
                            // Appending the assembly name forms an assembly-qualified name. This
                            // overload returns null instead of throwing when the type is missing.
                            Type service = Type.GetType(item.Name.Trim() + ",ValnoLio.Panorama.Business.PanoSync");
                            if (service == null)
                            {
                                throw new Exception(string.Format("Wcf服务[{0}]在程序集[ValnoLio.Panorama.Business.PanoSync]未找到", item.Name.Trim()));
                            }
                            else
                            {
                                // ServiceHost(Type) takes its endpoints from the config service
                                // element whose name matches the type's full name.
                                ServiceHost host = new ServiceHost(service);
                                try
                                {
                                    host.Open();
                                }
                                catch
                                {
                                    host.Abort();
                                    throw;
                                }
                                logger.Info(string.Format("Wcf服务【{0}】启动成功", item.Name.Trim()));
                                hostList.Add(host);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Overwritten on each failure, so only the last failing service is
                            // named. An empty return means nothing failed.
                            Result = string.Format("启动[{0}]Wcf服务时出现异常信息", item.Name);
                            logger.Error(Result, ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Result = "打开Wcf时出现异常信息";
                logger.Error(Result, ex);
            }
            return Result;
        }

        /// <summary>
        /// 关闭所有Wcf服务
        /// </summary>
        public void StopService()
        {
            if (hostList != null)
            {
                foreach (ServiceHost item in hostList)
                {
                    // Closes hosts in start order. The list keeps its entries afterwards.
                    try
                    {
                        item.Close();
                    }
                    catch (Exception ex)
                    {
                        logger.Error("关闭Wcf服务时出现异常信息", ex);
                        item.Abort();
                    }
                }
            }
        }


    }
}
