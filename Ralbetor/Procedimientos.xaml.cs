using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.ApplicationModel;
using System;
using System.Threading.Tasks;

namespace Ralbetor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Procedimientos : ContentPage
    {
        /// <summary>
        /// Builds the page and starts the first load at once, so the browser already has a source
        /// before the page is shown.
        /// </summary>
        public Procedimientos()
        {
            InitializeComponent();
            LoadPage();
        }

        // Load the website
        private void LoadPage()
        {
            // Show the browser again where a message had replaced it
            Content = (View)webView.Parent;
            webView.Source = "https://ralbetor.example/app/procedimientos.php";
        }

        // Reload the page when this tab is selected
        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadPage();
        }

        // Handle back navigation in WebView
        protected override bool OnBackButtonPressed()
        {
            // Back first walks the browser's own history and only leaves the page when there is
            // nothing to go back to.
            if (webView.CanGoBack)
            {
                webView.GoBack();
                return true;
            }
            return base.OnBackButtonPressed();
        }

        // Handle navigation events
        private async void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            // The browser can't load a WhatsApp or Telegram link, so its failure goes on to the
            // link check.
            if (e.Result != WebNavigationResult.Success && !e.Url.StartsWith("whatsapp://") && !e.Url.StartsWith("tg:"))
            {
                ShowNoInternetMessage();
                return;
            }

            // Links are checked only after the browser has finished navigating, so a matching page
            // that loaded is already inside the app when it is also opened outside.
            await HandleExternalLinks(e.Url);
        }

        // Show message when there is no internet
        private void ShowNoInternetMessage()
        {
            // Replaces the whole page content, including the browser, until LoadPage brings the
            // browser back when the page appears again.
            var noInternetLabel = new Label
            {
                Text = "Estás sin internet\nLas secciones:\n✔️ Guías de práctica clínica\n✔️ Celebridades\n✔️ Contacto\n\nNo estarán disponibles ya que requieren conexión a internet.\n\nBonita guarda mi nurse del alma ❤️🥰",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };

            // Setting Content must happen on the main thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                Content = noInternetLabel;
            });
        }

        // Handle external links (Telegram, WhatsApp, etc.)
        private async Task HandleExternalLinks(string url)
        {
            // Any failure, such as an address that Uri cannot parse or no app to open it, is
            // swallowed and the page stays as it is.
            try
            {
                // Contains matches the text anywhere in the address, including paths and query
                // strings, while StartsWith matches only the scheme at the front.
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
