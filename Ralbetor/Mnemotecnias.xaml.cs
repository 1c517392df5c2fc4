/*
 * Shows a remote page in a web view and intercepts links using a custom scheme, opening the named
 * file from the same remote folder through the system launcher.
 */
namespace Ralbetor
{
    public partial class Mnemotecnias : ContentPage
    {
        const string BaseUrl = "https://portal.example/app2/mnemotecnias/";

        public Mnemotecnias()
        {
            InitializeComponent();
            webView.Navigating += OnWebViewNavigating;
            LoadPage();
        }

        void LoadPage()
        {
            webView.Source = $"{BaseUrl}mnemotecnias.php";
        }

        async void OnWebViewNavigating(object sender, WebNavigatingEventArgs e)
        {
            if (e.Url.StartsWith("saiiapp://open/"))
            {
                // Cancelling keeps the web view from trying to load the custom scheme itself.
                e.Cancel = true;
                var filename = Uri.UnescapeDataString(e.Url.Split('/').Last());
                await OpenFileDirectly(filename);
            }
        }

        async Task OpenFileDirectly(string filename)
        {
            try
            {
                await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(new Uri(BaseUrl + filename));
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", $"No se pudo abrir el archivo: {ex.Message}", "OK");
            }
        }
    }
}
