/*
 * Stand-in for Castle.Facilities.NHibernateIntegration (not served by any registry): only what the
 * project calls. The facility reads its <factory id=".." alias=".."> children from the <castle>
 * configuration (<settings><item key="..">value</item></settings> and
 * <assemblies><assembly>name</assembly></assemblies> holding the embedded *.hbm.xml mappings),
 * builds one NHibernate session factory per factory, and registers the NHibernate Configuration as
 * "{id}.cfg", an ISessionFactoryResolver that finds a factory by alias, and an ISessionManager.
 */
using System.Collections.Generic;
using Castle.Core.Configuration;
using Castle.MicroKernel.Facilities;
using Castle.MicroKernel.Registration;
using Castle.Facilities.NHibernateIntegration.Internal;
using NHibernate;

namespace Castle.Facilities.NHibernateIntegration
{
    /// <summary>The session manager of the container (the project resolves it, calls none of its members).</summary>
    public interface ISessionManager
    {
    }

    public class DefaultSessionManager : ISessionManager
    {
    }

    public class NHibernateFacility : AbstractFacility
    {
        protected override void Init()
        {
            var resolver = new SessionFactoryResolver();
            foreach (IConfiguration factory in FacilityConfig.Children)
            {
                if (factory.Name != "factory")
                {
                    continue;
                }
                var cfg = new NHibernate.Cfg.Configuration();
                IConfiguration settings = factory.Children["settings"];
                if (settings != null)
                {
                    var properties = new Dictionary<string, string>();
                    foreach (IConfiguration item in settings.Children)
                    {
                        properties[item.Attributes["key"]] = item.Value;
                    }
                    cfg.AddProperties(properties);
                }
                IConfiguration assemblies = factory.Children["assemblies"];
                if (assemblies != null)
                {
                    foreach (IConfiguration assembly in assemblies.Children)
                    {
                        cfg.AddAssembly(assembly.Value);
                    }
                }
                string id = factory.Attributes["id"];
                string alias = factory.Attributes["alias"] ?? "nh.facility.default";
                Kernel.Register(Component.For<NHibernate.Cfg.Configuration>().Instance(cfg).Named(id + ".cfg"));
                resolver.Add(alias, cfg.BuildSessionFactory());
            }
            Kernel.Register(Component.For<ISessionFactoryResolver>().Instance(resolver),
                Component.For<ISessionManager>().ImplementedBy<DefaultSessionManager>());
        }
    }
}

namespace Castle.Facilities.NHibernateIntegration.Internal
{
    public interface ISessionFactoryResolver
    {
        ISessionFactory GetSessionFactory(string alias);
    }

    public class SessionFactoryResolver : ISessionFactoryResolver
    {
        private readonly Dictionary<string, ISessionFactory> factories = new Dictionary<string, ISessionFactory>();

        public void Add(string alias, ISessionFactory factory)
        {
            factories[alias] = factory;
        }

        public ISessionFactory GetSessionFactory(string alias)
        {
            ISessionFactory factory;
            if (!factories.TryGetValue(alias, out factory))
            {
                throw new HibernateException("No session factory has the alias " + alias);
            }
            return factory;
        }
    }
}
