using System;
using Xamarin.Forms;

namespace Ralbetor.Views
{

    public partial class nanda : ContentPage
    {
        /// <summary>
        /// The guide loads once, at construction. This page does not reload on appearing, so the
        /// user's place is kept between tab switches.
        /// </summary>
        public nanda()
        {
            InitializeComponent();
            LoadPage();
        }
        private void LoadPage()
        {
            string url = "file:///android_asset/x.html";
            this.browser.Source = url;
        }
        /// <summary>
        /// On failure, the alert carries the local time formatted dd/MM/yyyy HH:mm.
        /// </summary>
        private void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            // Verificar si la navegación falló
            if (e.Result != WebNavigationResult.Success)
            {
                // Obtén la fecha y hora del sistema
                DateTime currentDateTime = DateTime.Now;

                // Formatea la fecha y hora según tus necesidades
                string formattedDateTime = currentDateTime.ToString("dd/MM/yyyy") + " " + currentDateTime.ToString("HH:mm");

                // Crea el mensaje de error con la fecha y hora
                string errorMessage = "Servidor en mantenimiento, por favor intenta un poco más tarde\n";
                errorMessage += formattedDateTime;
                // Muestra la alerta
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Posted to the main thread and not awaited, so each failure raises its own
                    // alert.
                    DisplayAlert("Error", (string)errorMessage, "OK");
                }
            );
            }
        }
    }
}
