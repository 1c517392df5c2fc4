/*
 * Shows a calculator page bundled as a local Android asset in a web view, which is loaded once at
 * construction. Back presses step through the web view's own history before leaving the page. A
 * home action reloads the same asset through script, and any failed navigation raises an alert.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralbetor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Calculadoras : ContentPage
    {
        public Calculadoras()
        {
            InitializeComponent();
            LoadPage();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the press, so the page stays open while the web view steps
            // back. The default back handling runs only when the web view has no history.
            if (browser.CanGoBack)
            {
                browser.GoBack();
                return true;
            }
            return base.OnBackButtonPressed();
        }

        private void HandleHomeActivated(object sender, EventArgs e)
        {
            browser.Eval("window.location.href = 'file:///android_asset/calculadoras.html'");
        }

        private void LoadPage()
        {
            var url = "file:///android_asset/calculadoras.html";
            browser.Source = url;
        }

        private void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            string errorMessage;

            if (e.Result != WebNavigationResult.Success)
            {
                var mexicoCityTime = DateTime.Now;
                errorMessage = "Servidor en mantenimiento, por favor intenta un poco más tarde\n";
                errorMessage += mexicoCityTime.ToString("dd/MM/yyyy") + " " + mexicoCityTime.ToString("HH:mm");

                Device.BeginInvokeOnMainThread(() =>
                {
                    DisplayAlert("Error", errorMessage, "OK");
                });
            }
        }
    }
}
