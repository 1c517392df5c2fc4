using Microsoft.Maui.ApplicationModel;

namespace Ralbetor;

public partial class Celebridades : ContentPage
{
    /// <summary>
    /// OnAppearing also calls LoadPage, so on first display the source is set twice.
    /// </summary>
    public Celebridades()
    {
        InitializeComponent();
        LoadPage();
    }

    // Carga la página
    private void LoadPage()
    {
        // Vuelve a mostrar la WebView si un mensaje la había reemplazado
        Content = (View)webView.Parent;
        webView.Source = "https://portal.example/app/imagenes/fama/celebridades.php";
    }

    // Al activar la página
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Reloading on every appearance starts over from the gallery and drops earlier in-page
        // history.
        LoadPage();
    }

    // Manejo del botón "Back"
    protected override bool OnBackButtonPressed()
    {
        // Back steps through web history first, and leaves the page only when none is left.
        if (webView.CanGoBack)
        {
            webView.GoBack();
            return true;
        }

        return base.OnBackButtonPressed();
    }

    // Evento cuando la WebView finaliza la navegación
    private async void OnNavigated(object sender, WebNavigatedEventArgs e)
    {
        // Any failed navigation, not only a lost connection, swaps in the offline message, except
        // for a WhatsApp or Telegram link: the web view can't load those schemes, so they go on to
        // the external-link check.
        if (e.Result != WebNavigationResult.Success && !e.Url.StartsWith("whatsapp://") && !e.Url.StartsWith("tg:"))
        {
            ShowNoInternetMessage();
        }
        else
        {
            await HandleExternalLinks(e.Url);
        }
    }

    // Muestra un mensaje si no hay internet usando MainThread
    private void ShowNoInternetMessage()
    {
        var noInternetLabel = new Label
        {
            Text = "Estás sin internet\nLas secciones:\n✔️ Guías de práctica clínica\n✔️ Celebridades\n✔️ Contacto\n\nNo estarán disponibles ya que requieren conexión a internet.\n\nBonita guarda mi nurse del alma ❤️🥰",
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            HorizontalTextAlignment = TextAlignment.Center
        };

        // After this swap the web view is no longer shown until the page appears again.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            this.Content = noInternetLabel; // Reemplaza la vista para mostrar el mensaje
        });
    }

    // Manejar enlaces externos
    private async Task HandleExternalLinks(string url)
    {
        try
        {
            // Matching is by substring or prefix on the whole URL, so any address containing these
            // words is opened externally once the web view's navigation to it has ended.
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
