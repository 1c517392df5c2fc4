/*
 * Loads a remote page into a web view at construction. If a navigation does not succeed, the whole
 * page content is replaced with a centered offline notice.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralbetor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class celebridades : ContentPage
    {
        public celebridades()
        {
            InitializeComponent();
            LoadPage();
        }

        private void LoadPage()
        {
            webView.Source = "https://enfermeria-portal.example/app/celebridades.php";
        }

        private void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            // Any result other than Success triggers the notice, not only a lost connection. Once
            // the label replaces the content, nothing in this page restores the web view.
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
