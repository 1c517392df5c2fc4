using Ralbetor.Views;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Ralbetor.Views
{
    public partial class inicio : ContentPage
    {
        /// <summary>
        /// Builds the portal page and starts loading it at once, so the first load is not held
        /// until the page appears.
        /// </summary>
        public inicio()
        {
            InitializeComponent();
            LoadPage();
        }
        private void LoadPage()
        {
            string url = "https://portal.example/app/index.php";
            // Show the WebView again where the notice had replaced it.
            Content = (View)this.webView.Parent;
            this.webView.Source = url;
        }

        /// <summary>
        /// Reloads every time the tab is shown. The portal restarts at its index and drops whatever
        /// page the user had reached. Together with the constructor, the first display loads it
        /// twice.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadPage();
        }

        
            /// <summary>
            /// Back steps through the WebView history first. Only when there is none does the
            /// default handling run.
            /// </summary>
            protected override bool OnBackButtonPressed()
            {
                if (webView.CanGoBack)
                {
                    webView.GoBack();
                    return true;
                }
                return base.OnBackButtonPressed();
            }


        /// <summary>
        /// Runs after every navigation, failed or not. The first matching link branch below wins.
        /// Contains matches the word anywhere in the address, query string included. Because this
        /// handler is async void, each launch is wrapped in its own catch so an exception cannot
        /// escape.
        /// </summary>
        private async void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            // Verificar si la navegación falló (un enlace de WhatsApp o Telegram no carga en el
            // WebView: se abre en su app, abajo, sin aviso)
            if (e.Result != WebNavigationResult.Success && !e.Url.StartsWith("whatsapp://") && !e.Url.StartsWith("tg:"))
            {
                // Mostrar mensaje en pantalla
                Label noInternetLabel = new Label
                {
                    Text = "Estás sin internet\nLas secciones:\n✔️ Guías de práctica clínica\n✔️ Places\n✔️ Cursos/Diplomados\n✔️ Celebridades\n✔️ Contacto\n\nNo estarán disponibles ya que requieren conexion a internet.\n\nBonita guarda mi nurse del alma ❤️🥰",
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };

                // Swapping Content takes the WebView off screen until LoadPage shows it again.
                Device.BeginInvokeOnMainThread(() =>
                {
                    Content = noInternetLabel; // Mostrar el label con el mensaje
                });

                
            }
            // The link checks still run after a failed load, so a failed social link can show the
            // notice and also try the external app; a WhatsApp or Telegram link shows no notice.
            if (e.Url.Contains("facebook"))
            {
                try
                {
                    // Usar Xamarin.Essentials para abrir la URL de Facebook o la aplicación de Facebook
                    await Launcher.OpenAsync(new Uri(e.Url));
                }
                catch (Exception ex)
                {
                    // Manejar cualquier error relacionado con abrir la aplicación de Facebook
                    Console.WriteLine("Error al abrir la aplicación de Facebook: " + ex.Message);
                }

            }
            else if (e.Url.StartsWith("whatsapp://"))
            {
                try
                {
                    // Usar Xamarin.Essentials para abrir la URL de WhatsApp
                    await Launcher.OpenAsync(new Uri(e.Url));
                }
                catch (Exception ex)
                {
                    // Manejar cualquier error relacionado con abrir la aplicación de WhatsApp
                    Console.WriteLine("Error al abrir la aplicación de WhatsApp: " + ex.Message);
                }

                

            }
            else if (e.Url.Contains("tiktok"))
            {

                try
                {
                    // Usar Xamarin.Essentials para abrir la URL de TikTok
                    await Launcher.OpenAsync(new Uri(e.Url));
                }
                catch (Exception ex)
                {
                    // Manejar cualquier error relacionado con abrir la aplicación de TikTok
                    Console.WriteLine("Error al abrir la aplicación de TikTok: " + ex.Message);
                }
            }
            else if (e.Url.StartsWith("tg:"))
            {

                try
                {
                    // Usar Xamarin.Essentials para abrir la URL de Telegram
                    await Launcher.OpenAsync(new Uri(e.Url));
                }
                catch (Exception ex)
                {
                    // Manejar cualquier error relacionado con abrir la aplicación de Telegram
                    Console.WriteLine("Error al abrir la aplicación de Telegram: " + ex.Message);
                }
            }
            else if (e.Url.Contains("mercadolibre"))
            {
                try
                {
                    // Usar Xamarin.Essentials para abrir la URL de MercadoLibre
                    await Launcher.OpenAsync(new Uri(e.Url));
                }
                catch (Exception ex)
                {
                    // Manejar cualquier error relacionado con abrir la aplicación de MercadoLibre
                    Console.WriteLine("Error al abrir la aplicación de MercadoLibre: " + ex.Message);
                }
            }

        }
    }
}
