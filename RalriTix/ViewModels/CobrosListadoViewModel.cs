/*
 * Lists stored collections (Cobro records), newest closing date first, and per row lets the user
 * open one or delete it after confirming. LoadItemsCommand fills Cobros, and deleting reloads it
 * so the list matches the store.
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
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class CobrosListadoViewModel : BaseViewModel
    {
        ICobroRepositories _cobrosRepositories;
        public CobrosListadoViewModel(ICobroRepositories cobrosRepositories)
        {
            Title = "Listado de Cobros";
            _cobrosRepositories = cobrosRepositories;
        }

        public ICommand LoadItemsCommand
        {
            get
            {
                if(loadItemsCommand==null)
                {
                    loadItemsCommand = new Command(async () => await LoadItems());
                }
                return loadItemsCommand;
            }
        }

        public ICommand RemoveItemCommand
        {
            get
            {
                // A new Command is built on every read; `as` gives null when the parameter is not
                // a Cobro.
                return new Command(async e =>
                {
                    Cobro item = e as Cobro;
                    await ExecuteRemoveItemCommand(item);
                });
            }
        }

        public ICommand DownloadItemCommand
        {
            get
            {
                return new Command(async (e) =>
                {
                    Cobro item = e as Cobro;
                    await ExecuteDownloadItemCommand(item);
                });
            }
        }

        async Task ExecuteDownloadItemCommand(Cobro item)
        {
            try
            {
                // Relative route: CobroPage is pushed onto the current stack with the collection's
                // id.
                await Shell.Current.GoToAsync($"CobroPage?idcobro={item.Id}");
            }
            catch (Exception ex)
            {
                // Any navigation error is shown to the user.
                UserDialogs.Instance.Alert(ex.Message);
            }
        }


        async Task ExecuteRemoveItemCommand(Cobro item)
        {
            // The dialog shows the collection's Id; deleting happens only on Confirmar.
            bool input = await UserDialogs.Instance.ConfirmAsync($"Se eliminara el cobro {item.Id.ToString()}", "Eliminar cobro", "Confirmar", "Regresar");
            if(input)
            {
                await _cobrosRepositories.Delete(item.Id);
                await LoadItems();
            }
        }

        ObservableCollection<Cobro> cobros;
        public ObservableCollection<Cobro> Cobros
        {
            get { return cobros; }
            set
            {
                cobros = value;
                OnPropertyChanged(nameof(Cobros));
            }
        }

        async Task LoadItems()
        {
            var datos = await _cobrosRepositories.Gets();
            
                // Sorts by FechaCierre so the latest closed collection comes first; a new
                // collection replaces the bound list and raises Cobros.
                Cobros = new ObservableCollection<Cobro>(datos.OrderByDescending(x => x.FechaCierre));
            
            
        }

        Command loadItemsCommand;
    }
}
