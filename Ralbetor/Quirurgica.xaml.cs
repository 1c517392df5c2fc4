using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.ApplicationModel;
using System;
using System.Threading.Tasks;

namespace Ralbetor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Quirurgica : ContentPage
    {
        /// <summary>
        /// Loads the game page as soon as the page is built, before it is first shown.
        /// </summary>
        public Quirurgica()
        {
            InitializeComponent();
            LoadPage();
        }

        // Load the website
        private void LoadPage()
        {
            // Show the browser again where a message had replaced it
            Content = (View)webView.Parent;
            webView.Source = "https://ralbetor.example/app/juegoquirurgica.php";
        }

        // Reload the page when this tab is selected
        protected override void OnAppearing()
        {
            // Setting the source again each time the page appears restarts the game and drops the
            // browser's back history.
            base.OnAppearing();
            LoadPage();
        }

        // Handle back navigation in WebView
        protected override bool OnBackButtonPressed()
        {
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
            // Any result other than Success, including a cancelled navigation, swaps the browser
            // out for the offline notice, except for a WhatsApp or Telegram link: the browser can't
            // load those schemes, so they go on to the link check.
            if (e.Result != WebNavigationResult.Success && !e.Url.StartsWith("whatsapp://") && !e.Url.StartsWith("tg:"))
            {
                ShowNoInternetMessage();
                return;
            }

            // Only successful navigations and app links reach the link check, so any other address
            // that failed to load is never opened outside.
            await HandleExternalLinks(e.Url);
        }

        // Show message when there is no internet
        private void ShowNoInternetMessage()
        {
            var noInternetLabel = new Label
            {
                Text = "Estás sin internet\nLas secciones:\n✔️ Guías de práctica clínica\n✔️ Places\n✔️ Cursos/Diplomados\n✔️ Celebridades\n✔️ Contacto\n\nNo estarán disponibles ya que requieren conexión a internet.\n\nBonita guarda mi nurse del alma ❤️🥰",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };

            // The label is built here but attached on the main thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                Content = noInternetLabel;
            });
        }

        // Handle external links (Telegram, WhatsApp, etc.)
        private async Task HandleExternalLinks(string url)
        {
            // Errors from parsing or launching are ignored so that a bad link never stops the
            // page.
            try
            {
                // The order decides which branch runs, but every branch does the same thing, so
                // any one match opens the address in an outside app.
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
