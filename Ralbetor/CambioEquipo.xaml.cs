/*
 * Moves a subscription from one device identifier to another through a portal request. On
 * construction the page fills the current identifier from dimagio.ocx and the unic label from
 * unic.OS. The change handler checks the input, asks for confirmation and sends a GET with the
 * three values as escaped query parameters. If the reply contains "éxito", it overwrites
 * dominios.obs. Tapping the label copies its value unless it shows the fallback text.
 */
using System;
using System.IO;
using System.Net.Http;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using Microsoft.Maui.ApplicationModel.DataTransfer;

namespace Ralbetor
{
    public partial class CambioEquipo : ContentPage
    {
        private readonly string DimagioPath = Path.Combine(FileSystem.AppDataDirectory, "dimagio.ocx");
        private readonly string DominiosPath = Path.Combine(FileSystem.AppDataDirectory, "dominios.obs");
        private readonly string UnicPath = Path.Combine(FileSystem.AppDataDirectory, "unic.OS");
        /// <summary>
        /// The endpoint path is appended directly to this value, so the base must end with a slash.
        /// </summary>
        private readonly string PortalUrl = Environment.GetEnvironmentVariable("RALBETOR_PORTAL_URL")
            ?? "https://portal.example/";
        public CambioEquipo()
        {
            InitializeComponent();
            // These run after InitializeComponent because they write into controls that the XAML
            // creates.
            LoadCurrentIndex();
            LoadUnicValue();
        }

        private void LoadCurrentIndex()
        {
            if (File.Exists(DimagioPath))
            {
                CurrentIndexEntry.Text = File.ReadAllText(DimagioPath);
            }
        }

        private void LoadUnicValue()
        {
            if (File.Exists(UnicPath))
            {
                UnicLabel.Text = File.ReadAllText(UnicPath);
            }
            else
            {
                // OnUnicTapped compares against this exact text to skip copying, so both must
                // change together.
                UnicLabel.Text = "No disponible";
            }
        }

        private async void OnExecuteChangeClicked(object sender, EventArgs e)
        {
            var currentIndex = CurrentIndexEntry.Text;
            var newIndex = NewIndexEntry.Text;
            var newDeviceSecurityCode = NewDeviceSecurityCodeEntry.Text;

            // The current identifier is not required here; if it is null, it is sent as an empty
            // string in the query.
            if (string.IsNullOrWhiteSpace(newIndex) || string.IsNullOrWhiteSpace(newDeviceSecurityCode))
            {
                await DisplayAlert("Error", "Debe ingresar el nuevo identificador y el código de seguridad del nuevo dispositivo.", "Aceptar");
                return;
            }

            bool confirm = await DisplayAlert("⚠️ Confirmar acción ⚠️", $"¿Está seguro de realizar este cambio? Esta acción NO puede deshacerse. \n\nEl identificador que recibirá la suscripción es: {newIndex}\nCódigo de seguridad: {newDeviceSecurityCode}", "Sí", "No");
            if (!confirm)
            {
                return;
            }

            try
            {
                using (var client = new HttpClient())
                {
                    // Each value is escaped on its own, so for example a new identifier "a b" is
                    // sent as "a%20b".
                    string url = $"{PortalUrl}1/cambiodedispositivo.php?index_origen={Uri.EscapeDataString(currentIndex ?? string.Empty)}&index_destino={Uri.EscapeDataString(newIndex)}&unico={Uri.EscapeDataString(newDeviceSecurityCode)}";
                    var response = await client.GetAsync(url);

                    if (response.IsSuccessStatusCode)
                    {
                        var result = await response.Content.ReadAsStringAsync();

                        // Any 2xx body containing the word in any letter case counts as success.
                        // Any other body is shown to the user verbatim.
                        if (result.Contains("éxito", StringComparison.OrdinalIgnoreCase))
                        {
                            // Replaces the whole file with this fixed text rather than appending
                            // to it.
                            File.WriteAllText(DominiosPath, "0000/00/00");
                            await DisplayAlert("Éxito", "El cambio se realizó correctamente.\nEn el nuevo dispositivo presiona el botón azul 'Actualizar'", "Aceptar");
                        }
                        else
                        {
                            await DisplayAlert("Error", result, "Aceptar");
                        }
                    }
                    else
                    {
                        await DisplayAlert("Error", "No se pudo realizar el cambio. Intente nuevamente.", "Aceptar");
                    }
                }
            }
            catch (Exception ex)
            {
                // Network failures and a failure writing dominios.obs both land here. A write
                // error therefore reports an error even though the server already accepted the
                // change.
                await DisplayAlert("Error", $"Ocurrió un error: {ex.Message}", "Aceptar");
            }
        }

        private async void OnUnicTapped(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(UnicLabel.Text) && UnicLabel.Text != "No disponible")
            {
                await Clipboard.Default.SetTextAsync(UnicLabel.Text);
                await DisplayAlert("Copiado", "El valor único se ha copiado al portapapeles.", "Aceptar");
            }
        }
    }
}
