/*
 * Shows a courses page from a remote server inside a web view, loaded at construction time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralbetor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cursos : ContentPage
    {
        public cursos()
        {
            InitializeComponent();
            LoadPage();
        }

        private void LoadPage()
        {
            webView.Source = "https://enfermeria-portal.example/app/cursos.php";
        }

        private void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            // On any unsuccessful navigation, including a cancellation or timeout, the page drops
            // the web view and shows a centered label listing the sections that need internet.
            // Nothing here restores the web view afterwards.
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
                    // The swap is queued on the main thread because it changes the visible UI.
                    Content = noInternetLabel;
                });
            }
        }
    }
}
