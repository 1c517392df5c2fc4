/*
 * Shows a remote page in a web view when the device is online, and swaps the page content for a
 * message label when it is offline or a navigation fails. Loading runs at construction and again
 * each time the page appears, which is what brings the web view back after a message. Links to
 * TikTok profiles or videos are cancelled in the web view and handed to the system launcher. The
 * back button walks the web history before leaving the page.
 */
namespace Ralbetor;

public partial class Tiktok : ContentPage
{
    public Tiktok()
    {
        InitializeComponent();

        LoadPage();

        webView.Navigating += WebView_Navigating;
    }

    private void LoadPage()
    {
        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
        {
            // Shows the WebView again where a message had replaced it.
            Content = (View)webView.Parent;
            webView.Source = "https://portal.example/tiktoks/tiktoks.php"; 
        }
        else
        {
            ShowNoInternetMessage();
        }
    }

    private void OnNavigated(object sender, WebNavigatedEventArgs e)
    {
        // Any failed navigation replaces the whole page with a label until the page appears again;
        // the current connectivity decides which message is shown.
        if (e.Result != WebNavigationResult.Success)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                ShowFileNotFoundMessage();
            }
            else
            {
                ShowNoInternetMessage();
            }
        }
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        LoadPage();
    }

    protected override bool OnBackButtonPressed()
    {
        if (webView.CanGoBack)
        {
            webView.GoBack();
            // Returning true consumes the back press, so the page stays open.
            return true;
        }

        return base.OnBackButtonPressed();
    }

    private async void WebView_Navigating(object sender, WebNavigatingEventArgs e)
    {
        string url = e.Url;

        // A link containing tiktok.com/@name or tiktok.com/video is sent out; any other link loads
        // normally in the web view.
        if (url.Contains("tiktok.com/@") || url.Contains("tiktok.com/video"))
        {
            // Cancel is set before the await because the handler returns to its caller at the
            // first await, and a later Cancel would come too late.
            e.Cancel = true;
            await OpenLinkInApp(url);
        }
    }

    private async Task OpenLinkInApp(string url)
    {
        try
        {
            // When no handler accepts the URL, nothing opens and the navigation stays cancelled.
            if (await Microsoft.Maui.ApplicationModel.Launcher.CanOpenAsync(url))
            {
                await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(new Uri(url));
            }
        }
        catch (Exception)
        {
        }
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

        // The swap is queued on the UI thread, whichever thread calls this.
        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(() =>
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

        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(() =>
        {
            Content = errorLabel;
        });
    }
}
