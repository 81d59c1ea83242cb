/*
 * Exposes each view model as a read-only property that resolves it through the common service
 * locator. That lookup works only after the Autofac container has been set up, which the static
 * constructor does once.
 */
using Xamarin.Forms.Internals;

namespace RalriTix.ViewModels
{
    /// <summary>
    /// Marks every member to be kept when the linker trims unused code.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class ViewModelLocator
    {
        /// <summary>
        /// The runtime runs this once, before the type is first used, so the container exists
        /// before any getter below resolves.
        /// </summary>
        static ViewModelLocator()
        {
            AutoFacContainer.Initialize();
        }

        /// <summary>
        /// Each getter queries the locator again on every read, and whether callers share one
        /// instance depends on how the container registered the type.
        /// </summary>
        public LoginViewModel LoginViewModel => CommonServiceLocator.ServiceLocator.Current.GetInstance<LoginViewModel>();
        public CobroViewModel CobroViewModel => CommonServiceLocator.ServiceLocator.Current.GetInstance<CobroViewModel>();
        public CobrosListadoViewModel CobrosListadoViewModel => CommonServiceLocator.ServiceLocator.Current.GetInstance<CobrosListadoViewModel>();
        public PedidosListadoViewModel PedidosListadoViewModel => CommonServiceLocator.ServiceLocator.Current.GetInstance<PedidosListadoViewModel>();
        public ClienteViewModel ClienteViewModel => CommonServiceLocator.ServiceLocator.Current.GetInstance<ClienteViewModel>();
        public AppShellViewModel AppShellViewModel => CommonServiceLocator.ServiceLocator.Current.GetInstance<AppShellViewModel>();
        public ProductsViewModel ProductsViewModel => CommonServiceLocator.ServiceLocator.Current.GetInstance<ProductsViewModel>();
        public PrincipalViewModel PrincipalViewModel => CommonServiceLocator.ServiceLocator.Current.GetInstance<PrincipalViewModel>();
        public PedidoViewModel PedidoViewModel => CommonServiceLocator.ServiceLocator.Current.GetInstance<PedidoViewModel>();
    }
}
