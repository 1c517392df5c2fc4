/*
 * Shows a list of NOC items read from an encrypted file in app data, optionally filtered to those
 * whose nanda matches the diagnostic code given to the constructor, and opens a detail page when
 * an item is tapped. The list and the detail lookup follow the same steps: read Base64 text,
 * decrypt it through CryptoHelper with one shared key, then deserialize JSON. IsBusy is raised
 * while the list loads so bindings can reflect it. Each tap reads the second file again and
 * navigates only when a detail with the tapped code exists.
 */
using Ralbetor.Models;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace Ralbetor
{
    public partial class NocEnlacePag : ContentPage, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The same key decrypts both files this page reads.
        /// </summary>
        private const string AesKey = "REPLACE_WITH_32_CHAR_AES_KEY_000";
        private bool isBusy;

        /// <summary>
        /// Every set raises PropertyChanged, which reaches bindings because the page is its own
        /// BindingContext.
        /// </summary>
        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        public string DiagnosticCode { get; set; }
        public List<NocItem> NocEnlaceItems { get; set; }

        /// <summary>
        /// The empty code makes LoadNocEnlaceItems keep every item without filtering.
        /// </summary>
        public NocEnlacePag() : this(string.Empty) { }

        public NocEnlacePag(string diagnosticCode)
        {
            InitializeComponent();
            DiagnosticCode = diagnosticCode;
            // Set before loading starts, so the first IsBusy change already reaches the bindings.
            BindingContext = this;
            // This async void call is not awaited; its errors are caught and shown inside the
            // method.
            LoadNocEnlaceItems();
            NocEnlaceListView.ItemTapped += NocEnlaceListView_ItemTapped;
            NavigationPage.SetHasNavigationBar(this, false);
        }

        private async void LoadNocEnlaceItems()
        {
            try
            {
                IsBusy = true;
                string encryptedPath = Path.Combine(FileSystem.AppDataDirectory, "noChOs.json.enc");
                if (File.Exists(encryptedPath))
                {
                    string encryptedContent = File.ReadAllText(encryptedPath);
                    string decryptedJson = Helpers.CryptoHelper.DecryptAesFromBase64(encryptedContent, AesKey);
                    var items = JsonSerializer.Deserialize<List<NocItem>>(decryptedJson);
                    // With DiagnosticCode "A", only items whose nanda equals "A" exactly are kept;
                    // a null or empty code keeps the whole list.
                    NocEnlaceItems = !string.IsNullOrEmpty(DiagnosticCode) ? items.Where(item => item.nanda == DiagnosticCode).ToList() : items;
                    NocEnlaceListView.ItemsSource = NocEnlaceItems;
                }
                else
                {
                    await DisplayAlert("Error", "No se encontró el archivo 'noChOs.json.enc' en almacenamiento local.", "OK");
                }
            }
            catch (Exception ex)
            {
                // Decryption or JSON failures leave the list empty and are told to the user.
                Console.WriteLine("Error al cargar NOC: " + ex.Message);
                await DisplayAlert("Error", $"Ocurrió un error: {ex.Message}", "OK");
            }
            finally
            {
                // Runs whether the file was shown, missing or failed to load.
                IsBusy = false;
            }
        }

        private async void NocEnlaceListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item is NocItem noc)
            {
                // Reads and decrypts the detail file again on every tap.
                var detail = await LoadNocDetail(noc.code);
                if (detail != null)
                {
                    await Navigation.PushAsync(new NocDetailPag(detail.code));
                }
                else
                {
                    await DisplayAlert("Error", "No se encontró detalle del NOC.", "OK");
                }
            }
        }

        /// <summary>
        /// Returns null when the file is missing (after its own alert), when no code matches, or
        /// when any step throws, so the caller then shows its not-found alert.
        /// </summary>
        private async Task<NocDetail> LoadNocDetail(string noccode)
        {
            try
            {
                string encryptedPath = Path.Combine(FileSystem.AppDataDirectory, "nsistemoc.json.enc");
                if (!File.Exists(encryptedPath))
                {
                    await DisplayAlert("Error", "No se encontró el archivo 'nsistemoc.json.enc' en almacenamiento local.", "OK");
                    return null;
                }
                string encryptedContent = File.ReadAllText(encryptedPath);
                string decryptedJson = Helpers.CryptoHelper.DecryptAesFromBase64(encryptedContent, AesKey);
                var list = JsonSerializer.Deserialize<List<NocDetail>>(decryptedJson);
                // With duplicate codes the first match wins.
                return list?.FirstOrDefault(d => d.code == noccode);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error inesperado al cargar detalle NOC: " + ex.Message);
                return null;
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // With no subscribers, nothing is raised.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }

}
