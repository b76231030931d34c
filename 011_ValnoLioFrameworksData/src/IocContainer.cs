using Castle.Windsor;
using Castle.Windsor.Configuration.Interpreters;

namespace ValnoLio.Frameworks.Data
{
    /// <summary>
    /// 默认的IoC容器
    /// </summary>
	public class IocContainer : WindsorContainer
	{
        /// <summary>
        /// 构造函数
        /// </summary>
		public IocContainer() : base(new XmlInterpreter())
		{
		}
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="xmlFile">Xml文件名称</param>
		public IocContainer(string xmlFile) : base(new XmlInterpreter(xmlFile))
		{
		}
	}
}
