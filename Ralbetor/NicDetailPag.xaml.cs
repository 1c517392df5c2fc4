/*
 * Shows the detail of one NIC code: the page reads an encrypted file from app data, decrypts it
 * with a fixed key, deserializes a list of NicDetail and binds the first entry whose code matches.
 * GroupedNicDetail pairs a title with a list of details.
 */
using Microsoft.Maui.Storage;
using Ralbetor.Helpers;
using Ralbetor.Models;
using System.Text.Json;

namespace Ralbetor
{
    /// <summary>
    /// A list of NicDetail that carries a Title, so a group header travels with its items.
    /// </summary>
    public class GroupedNicDetail : List<NicDetail>
    {
        public string Title { get; set; }

        public GroupedNicDetail(string title, List<NicDetail> items) : base(items)
        {
            Title = title;
        }
    }

    public partial class NicDetailPag : ContentPage
    {
        private const string AesKey = "AES_KEY_PLACEHOLDER_32_BYTES_XXX"; // Clave fija de 32 bytes

        public NicDetailPag(string nicCode)
        {
            InitializeComponent();
            // Not awaited, so the page is built first and its BindingContext is filled once
            // loading finishes; failures are reported inside the method.
            LoadNicDetail(nicCode);
        }

        private async void LoadNicDetail(string nicCode)
        {
            try
            {
                // Ruta del archivo local
                string path = Path.Combine(FileSystem.AppDataDirectory, "nsistemic.json.enc");
                if (!File.Exists(path))
                {
                    await DisplayAlert("Error", "No se encontró el archivo 'nsistemic.json.enc' en almacenamiento local.", "OK");
                    return;
                }

                // Leer y desencriptar
                string encryptedBase64 = File.ReadAllText(path);
                // The whole file text is treated as one Base64 string and decrypted with AesKey.
                string jsonContent = CryptoHelper.DecryptAesFromBase64(encryptedBase64, AesKey);

            // Deserializar lista de NicDetail
               var nicList = JsonSerializer.Deserialize<List<NicDetail>>(jsonContent);

                // Filtrar solo el código que corresponde
                NicDetail detail = nicList.FirstOrDefault(d => d.code == nicCode);

                // When no entry matches, BindingContext is left unchanged and no message is shown.
                if (detail != null)
                {
                    // Asignar a BindingContext
                    BindingContext = detail;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error al cargar detalle NIC: " + ex.Message);
                await DisplayAlert("Error", "No se pudo cargar el detalle de la intervención.", "OK");
            }
        }
    }
}
