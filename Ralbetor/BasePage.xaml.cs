using Ralbetor.Helpers;
using Application = Microsoft.Maui.Controls.Application;

namespace Ralbetor
{
    /// <summary>
    /// Página Principal
    /// </summary>
    public partial class BasePage : ContentPage
    {
        // Bandera para saber si hay una solicitud pendiente hacia la API (por falta de conexión)
        private bool pendingApiRequest = false;

        // URL del único sistema al que la app se conectará
        private readonly string apiUrl = (Environment.GetEnvironmentVariable("RALBETOR_PORTAL_URL")
            ?? "https://portal.example/") + "log/pruebas/comprobarcambio.php";

        // Claves privadas para guardar en SecureStorage
        private const string KeyIndex = "RALBETOR_Index";
        private const string KeyTiempo = "RALBETOR_Tiempo";
        private const string KeyVigencia = "RALBETOR_Vigencia";
        private const string KeyUnico = "RALBETOR_Unico";

        // Constructor de la página base
        public BasePage()
        {
            // InitializeComponent must run first because the monitoring, key check and database
            // check below touch webView and updateIndicator. The two async calls are not awaited,
            // so the key check and the file check run at the same time.
            InitializeComponent();

            // Verificación periódica en Segundo Plano satelital
            StartInternetMonitoring();

            // Verificar claves guardadas y comparar con la API
            VerifyKeysAndCheckApi();

            // Inicializar la base de datos
            InitializeDatabaseAndUpdateAsync();
        }

        /// <summary>
        /// Inicializa la base de datos y programa la actualización semanal.
        /// </summary>
        private async Task InitializeDatabaseAndUpdateAsync()
        {
            // Inicializar o descargar DB
            bool databaseAlreadyDownloaded = await CheckInitialDatabaseAsync();

            // Programar solo si ya estaba descargando la BD
            if (databaseAlreadyDownloaded)
            {
                // The weekly update is scheduled only when every file already existed at startup.
                await UpdateScheduler.ScheduleWeeklyUpdateAsync();
            }
        }

        /// <summary>
        /// Verifica si hay claves guardadas y comprueba si necesitan actualización llamando a la API.
        /// </summary>
        private async void VerifyKeysAndCheckApi()
        {
            // Revisar el estado de conexión (si no hay internet, se detiene y queda en espera)
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                Console.WriteLine("Sin internet. La solicitud a la API quedará pendiente.");
                // This flag is read only by the ConnectivityChanged handler, so the check reruns
                // on the next change to Internet access.
                pendingApiRequest = true;
                return;
            }

            // Obtener los valores de index y tiempo del SecureStorage
            string indexValue = await SecureStorage.GetAsync(KeyIndex);
            string storedTime = await SecureStorage.GetAsync(KeyTiempo);

            // Si no existen los valores, no hacemos nada
            if (string.IsNullOrEmpty(indexValue) || string.IsNullOrEmpty(storedTime))
            {
                Console.WriteLine("No hay datos guardados en SecureStorage para index/tiempo.");
                return;
            }
            Console.WriteLine("indexValue (SecureStorage): [oculto]");
            Console.WriteLine("storedTime (SecureStorage): " + storedTime);

            try
            {
                
                // Any network, status or JSON failure comes back as an empty string. TryParse then
                // fails, so the stored keys are kept instead of deleted.
                string responseTime = await CallApiAndGetTime(indexValue);
                Console.WriteLine("responseTime (API): " + responseTime);
               

                // Se comparan las fechas obtenidas para determinar si deben realizarse cambios
                if (DateTime.TryParse(responseTime, out DateTime apiDate) &&
                    DateTime.TryParse(storedTime, out var localDate))
                {
                    // Only a strictly newer server time clears the keys. For example, a server
                    // time of 2025-03-02 against a stored 2025-03-01 clears them, while equal
                    // times keep them.
                    if (apiDate > localDate)
                    {
                        // All four keys are removed, not only index and tiempo. Afterwards the
                        // check at the top finds nothing stored and returns early on later runs.
                        await DeleteSecureKeysAsync();
                    }
                    else
                    {
                        Console.WriteLine($"No se realizó el cambio. API: {apiDate}, Local: {localDate}");
                    }
                }
                else
                {
                    Console.WriteLine("Fechas no válidas recibidas o almacenadas.");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error al verificar la API: " + ex.Message);
            }
        }

        /// <summary>
        /// Realiza un POST a la API enviando el index como model binding y obtiene el "tiempo".
        /// </summary>
        /// <param name="indexValue">Valor del index guardado en SecureStorage</param>
        /// <returns>La propiedad "tiempo" devuelta por la API (p. ej. fecha en formato CSharp DateTime)</returns>
        private async Task<string> CallApiAndGetTime(string indexValue)
        {
            try
            {
                // A new HttpClient is created and disposed for each call.
                using (var client = new HttpClient())
                {
                    var formData = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        { "index", indexValue }
                    });

                    // Haciendo solicitud
                    var response = await client.PostAsync(apiUrl, formData);
                    // A non-success status throws here, so error bodies are never parsed as a
                    // time.
                    response.EnsureSuccessStatusCode();

                    string json = await response.Content.ReadAsStringAsync();
                    Console.WriteLine("Respuesta API: " + json);


                    // Parsear el JSON y retornar el string "tiempo" tal cual
                    string tiempoString = System.Text.Json.JsonDocument.Parse(json)
                                                 .RootElement
                                                 .TryGetProperty("tiempo", out var tiempoElement)
                                                 ? tiempoElement.GetString()?.Trim() ?? string.Empty
                                                 : string.Empty;

                    return tiempoString;

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error API: " + ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Borra las claves index y tiempo de SecureStorage.
        /// </summary>
        private async Task DeleteSecureKeysAsync()
        {
            try
            {
                SecureStorage.Remove(KeyIndex);
                SecureStorage.Remove(KeyVigencia);
                SecureStorage.Remove(KeyUnico);
                SecureStorage.Remove(KeyTiempo);
                Console.WriteLine("Datos de SecureStorage eliminados correctamente.");

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error al eliminar claves: " + ex.Message);
            }
        }

        /// <summary>
        /// Inicia la detección de cambios de red (ConnectivityChanged).
        /// </summary>
        private void StartInternetMonitoring()
        {
            // The handler is attached once per BasePage instance and ignores every change except
            // one that reaches full Internet access.
            Connectivity.ConnectivityChanged += (s, e) =>
            {
                // Si se recupera la red y había algo pendiente, hacemos la verificación ahora
                if (e.NetworkAccess == NetworkAccess.Internet)
                {
                    if (pendingApiRequest)
                    {
                        Console.WriteLine("Conexión restaurada. Ejecutando solicitud pendiente...");
                        // The flag is cleared before the retry so further connectivity events do
                        // not start a second check. If the retry finds no Internet again, it sets
                        // the flag once more.
                        pendingApiRequest = false;
                        VerifyKeysAndCheckApi();
                    }
                }
            };
        }

        /// <summary>
        /// Método que carga la vista principal de la aplicación.
        /// </summary>
        private void LoadPage()
        {
            // Vuelve a mostrar el WebView si el mensaje de error lo había reemplazado
            Content = (View)webView.Parent;

            // Establece la URL del RALBETOR en el WebView
            webView.Source = "https://portal.example/app/app2025.php";
        }

        /// <summary>
        /// Se ejecuta cuando la página aparece en pantalla.
        /// Carga la página principal.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The portal URL is set every time the page appears, so returning to this page reloads
            // the start page and resets its history.
            LoadPage();
        }

        /// <summary>
        /// Sobrescribe el doble movimiento de la flecha inferior "Back" para que el WebView retroceda
        /// en lugar de salir de la app.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (webView.CanGoBack)
            {
                webView.GoBack(); // Retrocede en el WebView

                // Returning true consumes the Back press so the page is not popped.
                return true; // Evita que la app se cierre
            }
            return base.OnBackButtonPressed(); // Comportamiento normal de "Back"
        }

        /// <summary>
        /// Muestra un mensaje de "Sin Internet" cuando no se puede cargar la página.
        /// </summary>
        private void ShowNoInternetMessage()
        {
            // Label que se mostrará en pantalla
            var noInternetLabel = new Label
            {
                Text = "Estás sin internet\nLas secciones requieren conexión a internet.",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };

            // Reemplazar el WebView con el Label
            this.Content = noInternetLabel;
        }
        /// <summary>
        /// Se ejecuta cuando el WebView termina de cargar una página.
        /// Verifica si la carga fue exitosa o si se mostró el mensaje de error.
        /// </summary>
        private async void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            // Si el resultado no es exitoso, significa que no hay internet, salvo en un enlace de
            // WhatsApp o Telegram: el WebView no carga esos esquemas y se abren en su app.
            if (e.Result != WebNavigationResult.Success && !e.Url.StartsWith("whatsapp://") && !e.Url.StartsWith("tg:"))
            {
                // This replaces the whole page content, which removes the WebView and the
                // indicator from the layout until LoadPage brings them back on appearing.
                ShowNoInternetMessage(); // Llama al método que muestra el mensaje de error
                return;
            }

            // Evita que los enlaces del RALBETOR se abran fuera de la app.
            await HandleExternalLinks(e.Url);
        }

        /// <summary>
        /// Evita que los enlaces externos se abran y cierren la app, redireccionándolos al navegador o app externa.
        /// </summary>
        private async Task HandleExternalLinks(string url)
        {
            try
            {
                // Si es un link de redes sociales, abrir en navegador
                if (url.Contains("facebook") || url.Contains("tiktok") || url.Contains("mercadolibre"))
                {
                    // The WebView has already navigated to this page when Navigated fires, so the
                    // link opens externally in addition to loading inside the app.
                    await Launcher.OpenAsync(new Uri(url));
                }
                // Si es un link de WhatsApp o Telegram, abrir en su app
                else if (url.StartsWith("whatsapp://") || url.StartsWith("tg:"))
                {
                    await Launcher.OpenAsync(new Uri(url));
                }
            }
            catch
            {
                Console.WriteLine("Error al abrir enlace externo.");
            }
        }

        /// <summary>
        /// Maneja el evento cuando el usuario hace clic en "Verificar Actualizaciones".
        /// </summary>
        private async void OnCheckUpdatesClicked(object sender, EventArgs e)
        {
            // This passes false, while the first-time download below passes true.
            await UpdateScheduler.ManualCheckAsync(false);
        }

        /// <summary>
        /// Verifica si todos los archivos necesarios existen; si falta alguno, solicita descargar la BD.
        /// </summary>
        private async Task<bool> CheckInitialDatabaseAsync()
        {
            var dbFiles = new List<string>
            {
                "nanda.json.enc",
                "niChOs.json.enc",
                "nsistemic.json.enc",
                "nsistemoc.json.enc",
                "noChOs.json.enc",
                "NomDb.json",
                "PlacesDb.json",
                "prescripcionenfermera.json",
                "Terminos.json",
                "Vaccines.json",
                "Drugs.json",
                "GpcDb.json",
                "algoritmosnnn.pdf",
                "farmacos.json"
            };

            // One missing file is enough to ask for the whole download. Files are looked up by
            // exact name in AppDataDirectory, so renaming an entry here triggers a download on
            // every device.
            bool missingFiles = dbFiles.Any(file =>
            {
                string filePath = Path.Combine(FileSystem.AppDataDirectory, file);
                return !File.Exists(filePath);
            });

            if (missingFiles)
            {
                // The alert is awaited, so the download starts only after the user taps OK.
                await Application.Current.MainPage.DisplayAlert(
                    "Bases de datos necesarias",
                    "Para utilizar la app por primera vez, es necesario descargar las bases de datos iniciales.",
                    "OK"
                );

                updateIndicator.IsVisible = true;
                updateIndicator.IsRunning = true;

                // The indicator is hidden in finally so a failed download does not leave it
                // spinning.
                try
                {
                    await UpdateScheduler.ManualCheckAsync(true);
                }
                finally
                {
                    updateIndicator.IsVisible = false;
                    updateIndicator.IsRunning = false;
                }

                // Returning false means the weekly update is not scheduled during this launch,
                // even if the download succeeds.
                return false; // indica que no continúes hasta que el usuario descargue la BD
            }

            return true;
        }
    }
}
