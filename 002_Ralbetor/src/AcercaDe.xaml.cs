using System;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace Ralbetor
{
    public partial class AcercaDe : ContentPage
    {
        /// <summary>
        /// Page that shows the contact web page in a WebView; the back button walks that page's
        /// history before leaving the page.
        /// </summary>
        public AcercaDe()
        {
            this.InitializeComponent();
            LoadPage();
        }

        private void LoadPage()
        {
            webView.Source = $"https://ralbetor.example/app/contacto.php";
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The source is set again every time the page appears, so returning to it reloads the
            // contact page.
            LoadPage();
        }

        protected override bool OnBackButtonPressed()
        {
            // Consuming the back press here keeps the user on this page while the WebView still
            // has history; only an empty history falls through to normal back navigation.
            if (webView.CanGoBack)
            {
                webView.GoBack();
                return true;
            }

            return base.OnBackButtonPressed();
        }

        private async void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            // Any failed navigation is treated as having no connection and replaces the whole page
            // with a message.
            if (e.Result != WebNavigationResult.Success)
            {
                ShowNoInternetMessage();
                return;
            }

            await HandleExternalLinks(e.Url);
        }

        private void ShowNoInternetMessage()
        {
            var noInternetLabel = new Label
            {
                Text = "Estás sin internet\nLas secciones:\n✔️ Guías de práctica clínica\n✔️ Places\n✔️ Cursos/Diplomados\n✔️ Celebridades\n✔️ Contacto\n\nNo estarán disponibles ya que requieren conexión a internet.\n\nBonita guarda mi nurse del alma ❤️🥰",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // Content is swapped on the main thread because it changes the UI.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // The WebView is gone after this, so later appearances set the source on a WebView
                // that is no longer shown.
                this.Content = noInternetLabel;
            });
        }

        private async Task HandleExternalLinks(string url)
        {
            try
            {
                // Matching is checked after navigation has succeeded, so a matching page has
                // already loaded in the WebView by the time it is also opened outside the app.
                if (url.Contains("facebook"))
                {
                    await Launcher.OpenAsync(new Uri(url));
                }
                else if (url.StartsWith("whatsapp://"))
                {
                    await Launcher.OpenAsync(new Uri(url));
                }
                else if (url.Contains("tiktok"))
                {
                    await Launcher.OpenAsync(new Uri(url));
                }
                else if (url.StartsWith("tg:"))
                {
                    await Launcher.OpenAsync(new Uri(url));
                }
                else if (url.Contains("mercadolibre"))
                {
                    await Launcher.OpenAsync(new Uri(url));
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
