/*
 * Loads a remote donations page into a web view at construction and shows an error alert whenever
 * a navigation does not end in Success.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralbetor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class donaciones : ContentPage
    {
        public donaciones()
        {
            InitializeComponent();
            LoadPage();
        }

        private void LoadPage()
        {
            var url = "https://enfermeria-portal.example/app/donaciones.php";
            browser.Source = url;
        }

        private void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            string errorMessage;

            if (e.Result != WebNavigationResult.Success)
            {
                // DateTime.Now reads the device's local clock. The message appends it as
                // day/month/year followed by a 24-hour hour:minute time.
                var mexicoCityTime = DateTime.Now;
                errorMessage = "Servidor en mantenimiento, por favor intenta un poco más tarde\n";
                errorMessage += mexicoCityTime.ToString("dd/MM/yyyy") + " " + mexicoCityTime.ToString("HH:mm");

                // Unlike the offline pages, this page keeps the web view in place behind the
                // alert, and the user only dismisses the alert with OK.
                Device.BeginInvokeOnMainThread(() =>
                {
                    DisplayAlert("Error", errorMessage, "OK");
                });
            }
        }
    }

}
