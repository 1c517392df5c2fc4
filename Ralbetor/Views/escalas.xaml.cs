/*
 * Shows a bundled local HTML page in the page's browser control, loading it at construction and
 * reloading it on the home action. The back button steps through the browser's history first and
 * leaves the page only when no earlier entry remains.
 */
using System;
using Xamarin.Forms;

namespace Ralbetor.Views
{
    public partial class escalas : ContentPage
    {
        public escalas()
        {
            InitializeComponent();
            // Runs after InitializeComponent, because browser is only usable once the markup has
            // been built.
            LoadPage();
        }
        protected override bool OnBackButtonPressed()
        {
            if (browser.CanGoBack)
            {
                browser.GoBack();
                // Returning true consumes the press, so the page itself is not popped.
                return true;
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }

        private void LoadPage()
        {
            string link = "file:///android_asset/escalas.html";

            browser.Source = link;
        }

        void HandleHomeActivated(object sender, EventArgs e)
        {
            string Link = "file:///android_asset/escalas.html";
            browser.Eval("window.location.href = '" + Link + "'");
        }

        private void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            if (e.Result != WebNavigationResult.Success)
            {
                DateTime myDateTime = DateTime.Now;
                string errorMessage = "Servidor en mantenimiento, por favor intenta un poco más tarde\n";
                // Appends the current day/month/year and 24-hour time, so the alert shows when the
                // failure happened.
                errorMessage += myDateTime.ToString("dd/MM/yyyy") + " " + myDateTime.ToString("HH:mm");
                // The alert is posted to the main thread because UI work must run there.
                Device.BeginInvokeOnMainThread(() => DisplayAlert("Error", errorMessage, "OK"));
            }
        }
    }
}
