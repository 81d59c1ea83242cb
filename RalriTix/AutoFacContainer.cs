/*
 * Builds the app's Autofac container and publishes it through CommonServiceLocator, so lookups via
 * ServiceLocator.Current get these registrations. The SQLite connection and DatabaseContext are
 * singletons, while view models and repositories get a new instance on each resolve. Initialize
 * must run before the first lookup; a second call builds a separate container with its own
 * connection and replaces the provider.
 */
using Autofac;
using Autofac.Extras.CommonServiceLocator;
using RalriTix.ViewModels;
using RalriTix.Views;
using BraneVel.Interfases;
using BraneVel.Repositories;
using GaldaLio;
using SQLite;
using CommonServiceLocator;
using System;
using System.IO;

namespace RalriTix
{
    public sealed class AutoFacContainer
    {
        public static void Initialize()
        {
            var builder = new ContainerBuilder();

            // One async connection to MitarixFVDB.db3 in local app data is shared by everything; true
            // stores DateTime values as ticks.
            builder
                .Register(c => new SQLiteAsyncConnection(Path.Combine(Environment
                    .GetFolderPath(Environment.SpecialFolder.LocalApplicationData), $"MitarixFVDB.db3"), true))
                .SingleInstance();

            // A single DatabaseContext lives as long as the container, alongside the shared
            // connection above.
            builder.RegisterType<DatabaseContext>()
                .SingleInstance();

            // AsSelf with no lifetime uses Autofac's default of a fresh instance per resolve, so
            // pages share no view model state through the container.
            builder.RegisterType<LoginViewModel>().AsSelf();

            builder.RegisterType<AppShellViewModel>().AsSelf();

            builder.RegisterType<ProductsViewModel>().AsSelf();

            builder.RegisterType<PedidoViewModel>().AsSelf();

            builder.RegisterType<ClienteViewModel>().AsSelf();

            builder.RegisterType<PedidosListadoViewModel>().AsSelf();

            builder.RegisterType<CobroViewModel>().AsSelf();

            builder.RegisterType<CobrosListadoViewModel>().AsSelf();

            builder.RegisterType<PrincipalViewModel>().AsSelf();

            // Repositories resolve only through their interfaces, not by concrete type, and are
            // created fresh on each resolve.
            builder.RegisterType<ConfigurationRepositories>().As<IConfigurationRepositories>();

            builder.RegisterType<LoginRepositories>().As<ILoginRepositories>();

            builder.RegisterType<SyncRepositories>().As<ISyncRepositories>();

            builder.RegisterType<ProductoRepositories>().As<IProductoRepositories>();

            builder.RegisterType<TempPedidosRepositories>().As<ITempPedidosRepositories>();

            builder.RegisterType<TempPedidosDetalleRepositories>().As<ITempPedidosDetalleRepositories>();

            builder.RegisterType<PedidosRepositories>().As<IPedidosRepositories>();

            builder.RegisterType<PedidosDetalleRepositories>().As<IPedidosDetalleRepositories>();

            builder.RegisterType<ClienteRepositories>().As<IClienteRepositories>();

            builder.RegisterType<CobroRepositories>().As<ICobroRepositories>();

            builder.RegisterType<CobroDetalleRepositories>().As<ICobroDetalleRepositories>();

            builder.RegisterType<TempCobroRepositories>().As<ITempCobroRepositories>();

            builder.RegisterType<TempCobroDetalleRepositories>().As<ITempCobroDetalleRepositories>();

            builder.RegisterType<FormaCobroRepositories>().As<IFormaCobroRepositories>();

            builder.RegisterType<MonedaRepositories>().As<IMonedaRepositories>();

            // Adds the AutoMapper configuration and IMapper registrations.
            builder.RegisterModule<AutoFacModule>();

            var container = builder.Build();
            var csl = new AutofacServiceLocator(container);
            // The lambda returns the same locator object on every call, so all lookups use this
            // one container.
            ServiceLocator.SetLocatorProvider(() => csl);
        }
    }
}
