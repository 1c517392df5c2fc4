/*
 * Shows a remote web page in a WebView while the device has internet, and otherwise swaps the page
 * content for a centered text notice. The connectivity check and load run from the constructor and
 * again each time the page appears, so coming back to the page retries after an outage. Each
 * navigation result is sorted: failures become an offline or missing-file notice, while successes
 * and WhatsApp or Telegram links go to a check that hands certain URLs to the system launcher. The
 * back button steps through WebView history before leaving the page.
 */
using Microsoft.Maui.Controls;
using System;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;
using System.Net;
using Microsoft.Maui.Networking;
using System.Net.NetworkInformation;

namespace Ralbetor;

public partial class Escalas : ContentPage
    {
        public Escalas()
        {
            InitializeComponent();
            LoadPage();
        }

        private void LoadPage()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // Shows the WebView again where a notice had replaced it.
                Content = (View)webView.Parent;
                webView.Source = "https://app.example/app2/escalas/Escalas1.php";
            }
            else
            {
                ShowNoInternetMessage();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Repeating the check here lets a notice left from an earlier offline load give way to
            // the WebView once internet is back.
            LoadPage();
        }

        protected override bool OnBackButtonPressed()
        {
            if (webView.CanGoBack)
            {
                webView.GoBack();
                // Returning true consumes the press, so the page stays open; with no history the
                // base handling applies.
                return true;
            }
            return base.OnBackButtonPressed();
        }

        private async void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            // A failed load is reported as offline or as a missing file, depending on connectivity
            // at the moment it fails; a WhatsApp or Telegram link, which the WebView can't load,
            // goes on to the external-link check.
            if (e.Result != WebNavigationResult.Success && !e.Url.StartsWith("whatsapp://") && !e.Url.StartsWith("tg:"))
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // Any non-success result while online, including a timeout or cancel, shows
                    // the missing-file notice.
                    ShowFileNotFoundMessage();
                }
                else
                {
                    ShowNoInternetMessage();
                }
                return;
            }

            // Only successful navigations and app links reach the external-link check.
            await HandleExternalLinks(e.Url);
        }

        private void ShowNoInternetMessage()
        {
            var noInternetLabel = new Label
            {
                Text = "Estás sin internet. Algunas secciones no estarán disponibles.",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 16
            };

            // The content swap is queued to the main thread, so it takes effect after this method
            // returns.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                Content = noInternetLabel;
            });
        }

        private void ShowFileNotFoundMessage()
        {
            var errorLabel = new Label
            {
                Text = "No se encontró el archivo solicitado. Por favor, informa al administrador para que pueda resolverlo.",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 16,
                TextColor = Colors.Red
            };

            MainThread.BeginInvokeOnMainThread(() =>
            {
                Content = errorLabel;
            });
        }

        private async Task HandleExternalLinks(string url)
        {
            // A malformed URL or a launcher failure is swallowed, leaving the current content in
            // place.
            try
            {
                if (url.Contains("facebook") || url.StartsWith("whatsapp://") || url.Contains("tiktok") || url.StartsWith("tg:") || url.Contains("mercadolibre"))
                {
                    await Launcher.OpenAsync(new Uri(url));
                }
            }
            catch (Exception)
            {
            }
        }
    }
