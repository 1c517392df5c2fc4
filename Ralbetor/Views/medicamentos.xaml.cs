/*
 * Shows a bundled local HTML page in a WebView and loads it again each time the page appears. The
 * back button walks the WebView history before leaving the page, and HandleHomeActivated returns
 * the browser to the same page by script. A failed navigation raises an alert stamped with the
 * current time.
 */
using System;
using Xamarin.Forms;

namespace Ralbetor.Views
{

    public partial class medicamentos : ContentPage
    {
        public medicamentos()
        {

            InitializeComponent();

            LoadPage();
        }
        
        
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reloading here discards any in-page navigation made before leaving.
            LoadPage();
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the press so the page stays open; with no history the base
            // handler decides.
            if (browser.CanGoBack)
            {
                browser.GoBack();
                return true;
            }
            return base.OnBackButtonPressed();
        }
        private void HandleHomeActivated(object sender, EventArgs e)
        {
            browser.Eval("window.location.href = 'file:///android_asset/ordme.html'");
        }

        private void LoadPage()
        {
            string url = "file:///android_asset/ordme.html";
            this.browser.Source = url;
        }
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
                // The alert's second line reads dd/MM/yyyy HH:mm, in 24-hour time.
                errorMessage += formattedDateTime;
                // Muestra la alerta
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The alert is not awaited, so OnNavigated returns before it is dismissed.
                    DisplayAlert("Error", (string)errorMessage, "OK");
                }
            );
            }
        }
    }
}
