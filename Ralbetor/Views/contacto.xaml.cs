/*
 * Opens a contact page from a remote server in a web view when the page is constructed. A
 * navigation that ends in anything but Success swaps the entire page content for a centered label
 * saying the online sections need a connection.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralbetor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class contacto : ContentPage
    {
        public contacto()
        {
            InitializeComponent();
            LoadPage();
        }

        private void LoadPage()
        {
            webView.Source = "https://enfermeria-portal.example/app/contacto.php";
        }

        private void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            // The check covers every failure kind, such as a timeout or cancellation. Nothing in
            // this page puts the web view back once the label replaces it.
            if (e.Result != WebNavigationResult.Success)
            {
                // No hay internet, muestra un mensaje personalizado
                var noInternetLabel = new Label
                {
                    Text = "Estás sin internet\nLas secciones:\n✔️ Guías de práctica clínica\n✔️ Places\n✔️ Cursos/Diplomados\n✔️ Celebridades\n✔️ Contacto\n\nNo estarán disponibles ya que requieren conexion a internet.\n\nBonita guarda mi nurse del alma ❤️🥰",
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };

                Device.BeginInvokeOnMainThread(() =>
                {
                    Content = noInternetLabel;
                });
            }
        }
    }
}
