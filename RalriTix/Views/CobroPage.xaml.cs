/*
 * Code-behind for a page whose collection view cv allows several ICobroDetalle items to be
 * selected. Each selection change copies the whole current selection into the view model's
 * ItemsCobroSelected list, and the two PDF buttons are shown only while something is selected. The
 * clear button and each reappearance of the page reset the selection.
 */
using RalriTix.ViewModels;
using GaldaLio.Interfaces;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace RalriTix.Views
{
    [Preserve(AllMembers = true)]
    public partial class CobroPage : ContentPage
    {
        public CobroPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            cv.SelectedItems = null;
        }
        private void cv_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An existing list is cleared and reused, so references to it stay current; a new list
            // is created only when it is null.
            if (((CobroViewModel)BindingContext).ItemsCobroSelected != null)
                ((CobroViewModel)BindingContext).ItemsCobroSelected.Clear();
            else
                ((CobroViewModel)BindingContext).ItemsCobroSelected = new List<ICobroDetalle>();

            // Each selected item is cast to ICobroDetalle, so any other item type throws here.
            foreach (ICobroDetalle i in e.CurrentSelection)
            {
                ((CobroViewModel)BindingContext).ItemsCobroSelected.Add(i);
            }
            ValidarBotones(e);
        }

        private void ValidarBotones(SelectionChangedEventArgs e)
        {
            if (e.CurrentSelection.Count > 0)
            {
                btnGenerarPdfSeleccionado.IsVisible = true;
                btnClearPdfSeleccionado.IsVisible = true;
            }
            else
            {
                btnGenerarPdfSeleccionado.IsVisible = false;
                btnClearPdfSeleccionado.IsVisible = false;
            }
        }

        private void btnClearPdfSeleccionado_Clicked(object sender, EventArgs e)
        {
            cv.SelectedItems = null;
            btnGenerarPdfSeleccionado.IsVisible = false;
            btnClearPdfSeleccionado.IsVisible = false;
        }
    }
}
