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
            // Shows the WebView again where a message had replaced it.
            Content = (View)webView.Parent;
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
            // A failed navigation is treated as having no connection and replaces the whole page
            // with a message, except for a WhatsApp or Telegram link: the WebView can't load those
            // schemes, so they go on to the external-link check.
            if (e.Result != WebNavigationResult.Success && !e.Url.StartsWith("whatsapp://") && !e.Url.StartsWith("tg:"))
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
                // LoadPage brings the WebView back the next time the page appears.
                this.Content = noInternetLabel;
            });
        }

        private async Task HandleExternalLinks(string url)
        {
            try
            {
                // Matching is checked once navigation has ended, so a matching page that loaded has
                // already been shown in the WebView by the time it is also opened outside the app.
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
