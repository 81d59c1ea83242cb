/*
 * Registers AutoMapper: one MapperConfiguration built from AutoMapperProfile, kept for the
 * container's life, and an IMapper created from it once per lifetime scope.
 */
using Autofac;
using AutoMapper;
using RalriTix.Infrastructure;

namespace RalriTix
{
    public class AutoFacModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.Register(context => new MapperConfiguration(cfg =>
            {
                cfg.AddProfile<AutoMapperProfile>();
            })).AsSelf().SingleInstance();

            builder.Register(c => c.Resolve<MapperConfiguration>().CreateMapper()).As<IMapper>().InstancePerLifetimeScope();
        }
    }
}
