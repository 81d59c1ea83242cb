/*
 * Lists the saved orders newest first by FechaPedido, deletes one after the user confirms, or
 * opens PedidoPage with the order's IdPedido as a query parameter. Orders load only when
 * LoadItemsCommand runs or after a deletion. Each load replaces the whole collection, which raises
 * PropertyChanged for Pedidos.
 */
using BraneVel.Interfases;
using GaldaLio.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Acr.UserDialogs;
using System.Windows.Input;

namespace RalriTix.ViewModels
{
    /// <summary>
    /// The saved orders: list them, delete one, or open one in PedidoPage.
    /// </summary>
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class PedidosListadoViewModel : BaseViewModel
    {
        IPedidosRepositories _pedidosRepositories;
        public PedidosListadoViewModel(IPedidosRepositories pedidosRepositories)
        {
            Title = "Listado de Pedidos";
            _pedidosRepositories = pedidosRepositories;
        }

        /// <summary>
        /// Created on first access and reused; the remove and download commands are new objects on
        /// every get.
        /// </summary>
        public ICommand LoadItemsCommand => loadItemsCommand ?? (loadItemsCommand = new Command(async () => await LoadItems()));

        public ICommand RemoveItemCommand => new Command(async e => await ExecuteRemoveItemCommand(e as Pedido));

        public ICommand DownloadItemCommand => new Command(async e => await ExecuteDownloadItemCommand(e as Pedido));

        async Task ExecuteDownloadItemCommand(Pedido item)
        {
            try
            {
                // The relative route pushes PedidoPage onto the current navigation stack; a
                // navigation error is shown in an alert.
                await Shell.Current.GoToAsync($"PedidoPage?idpedido={item.IdPedido}");
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.Alert(ex.Message);
            }
        }

        async Task ExecuteRemoveItemCommand(Pedido item)
        {
            bool input = await UserDialogs.Instance.ConfirmAsync($"Se eliminara el pedido {item.CodigoPedido}", "Eliminar pedido", "Confirmar", "Regresar");
            if (input)
            {
                // Deletes by IdPedido and then reloads, so the list no longer shows the removed
                // order.
                await _pedidosRepositories.Delete(item.IdPedido);
                await LoadItems();
            }
        }

        ObservableCollection<Pedido> pedidos;
        public ObservableCollection<Pedido> Pedidos
        {
            get { return pedidos; }
            set
            {
                pedidos = value;
                OnPropertyChanged(nameof(Pedidos));
            }
        }

        async Task LoadItems()
        {
            var datos = await _pedidosRepositories.Gets();
            Pedidos = new ObservableCollection<Pedido>(datos.OrderByDescending(x => x.FechaPedido));
        }

        Command loadItemsCommand;
    }
}
