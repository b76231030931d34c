/*
 * Starts one WCF ServiceHost for every service listed in the entry program's system.serviceModel
 * configuration, and closes them on request. A single shared instance is reached through
 * GetInstance; OpenService opens the hosts and remembers those that started, and StopService
 * closes them. Failures are logged and returned as text, not thrown, so start-up continues past a
 * service that cannot be hosted.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.Configuration;

using ValnoLio.Frameworks.Logger;

namespace ValnoLio.Model.Business.Panorama.Wcf.ServiceHosts
{
	/// <summary>
	/// 按配置启动和关闭Wcf服务
	/// </summary>
	public class PanoramaServiceHost
	{
		#region 日志文件
		private ILogger logger = LoggerFileFactory.Create("ApplicationLog");
		#endregion

		#region 成员变量
		private static PanoramaServiceHost Instance = null;
		private static readonly object objectLock = new object();
		private List<ServiceHost> hostList = new List<ServiceHost>();
		#endregion

		#region 获取自身对象
		public static PanoramaServiceHost GetInstance
		{
			get
			{
				lock (objectLock)
				{
					// The lock is taken on every access, not only at first creation, so concurrent
					// callers always get the same instance.
					if (Instance == null)
					{
						Instance = new PanoramaServiceHost();
					}
					return Instance;
				}
			}
		}
		#endregion

		#region 启动wcf服务
		/// <summary>
		/// 启动wcf服务
		/// </summary>
		public string OpenService()
		{
			string errorMessage = string.Empty;

			try
			{
				Configuration config = ConfigurationManager.OpenExeConfiguration(Assembly.GetEntryAssembly().Location);
                ServiceModelSectionGroup serviceModelSectionGroup = ((ServiceModelSectionGroup)(config.GetSectionGroup("system.serviceModel")));

				if (serviceModelSectionGroup != null &&
					serviceModelSectionGroup.Services.Services != null &&
					serviceModelSectionGroup.Services.Services.Count > 0)
				{
					foreach (ServiceElement item in serviceModelSectionGroup.Services.Services)
					{
						try
						{
							// The configured name is trimmed and qualified with this assembly's
							// name, so "  Ns.PanoramaService " becomes
							// "Ns.PanoramaService,ValnoLio.Model.Business.Panorama"; a null result
							// means no such type in that assembly.
							Type contract = Type.GetType(item.Name.Trim() + ",ValnoLio.Model.Business.Panorama");//修改服务参数时需同时修改这里的程序集名
							if (contract == null)
							{
								throw new Exception(string.Format("Wcf服务[{0}]在程序集[ValnoLio.Model.Business.Panorama]未找到", item.Name.Trim()));
							}

							ServiceHost host = new ServiceHost(contract);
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

							// Added only after Open succeeds, so StopService closes only hosts
							// that actually started.
							hostList.Add(host);
						}
						catch (Exception e)
						{
							// Each failure overwrites errorMessage, so the returned text names
							// only the last service that failed; the log holds all of them.
							errorMessage = string.Format("启动[{0}]Wcf服务时出现异常信息", item.Name);
							logger.Error(errorMessage, e);
						}
					}
				}
			}
			catch (Exception e)
			{
				errorMessage = "打开Wcf时出现异常信息";
				logger.Error(errorMessage, e);
			}

			// An empty string means every configured service started, or none was configured.
			return errorMessage;
		}
		#endregion

		#region 关闭wcf服务
		/// <summary>
		/// 关闭wcf服务
		/// </summary>
		public void StopService()
		{
			if (hostList != null)
			{
				foreach (ServiceHost host in hostList)
				{
					try
					{
						host.Close();
					}
					catch (Exception e)
					{
						host.Abort();
						logger.Error("关闭Wcf服务时出现异常信息", e);
					}
				}
			}
		}
		#endregion

	}
}
