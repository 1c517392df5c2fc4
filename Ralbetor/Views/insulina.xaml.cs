using System;
using Xamarin.Forms;

namespace Ralbetor.Views
{

    public partial class insulina : ContentPage
    {
        /// <summary>
        /// Loads the bundled insulin guide from the Android asset folder as soon as the page is
        /// built.
        /// </summary>
        public insulina()
        {
            
            InitializeComponent();
            
        LoadPage();
        }
        /// <summary>
        /// Reopening the tab always returns the guide to its first page and loses the user's place.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadPage();
        }
        /// <summary>
        /// Returns true only when the WebView consumed the press by going back.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (browser.CanGoBack)
            {
                browser.GoBack();
                return true;
            }
            return base.OnBackButtonPressed();
        }
        private void LoadPage()
        {
            string url = "file:///android_asset/insulinas.html";
            this.browser.Source = url;
        }
        /// <summary>
        /// Failures show an alert, not a replacement view, so the WebView stays in place for the
        /// next reload.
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
                // Local time is shown as dd/MM/yyyy HH:mm, day first and on a 24-hour clock. Each
                // failure shows its own moment.
                errorMessage += formattedDateTime;
                // Muestra la alerta
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The alert's Task is not awaited. Repeated failures can queue several alerts.
                    DisplayAlert("Error", (string)errorMessage, "OK");
                }
            );
            }
        }
    }
}
