using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralbetor.Helpers;
using Ralbetor.Models;

namespace Ralbetor
{
    public partial class Nic : ContentPage
    {
        private const string AesKey = "AES_KEY_PLACEHOLDER_32_BYTES_XXX";
        private List<NicDetail> _nicDetails;
        private IEnumerable<GroupedNicDetail> _groupedItems; // Variable para mantener los elementos agrupados

        public Nic()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            LoadData();
            // Checking the radio button raises CheckedChanged, which shows the search bar;
            // LoadData has not finished by then, so the ItemsSource it sets is still null and the
            // list fills only when loading completes.
            radioTodos.IsChecked = true; // Marcar por defecto "Cód/etiqueta"
        }

        private async void LoadData()
        {
            try
            {
                // Mostrar carga
                loadingIndicator.IsVisible = true;
                loadingIndicator.IsRunning = true;

                // Ruta del archivo cifrado
                string filePath = Path.Combine(FileSystem.AppDataDirectory, "nsistemic.json.enc");

                // Verificar existencia del archivo
                if (!File.Exists(filePath))
                {
                    await DisplayAlert("Error", "El archivo cifrado 'nsistemic.json.enc' no se encontró en almacenamiento local.", "OK");
                    return;
                }

                // Leer y descifrar
                string encryptedContent = File.ReadAllText(filePath);
                // The whole file is read and decrypted in one step on the UI thread, so a large
                // catalogue delays the first render; any decryption or format failure ends in the
                // generic catch below.
                string decryptedJson = CryptoHelper.DecryptAesFromBase64(encryptedContent, AesKey);

                // Deserializar contenido
                _nicDetails = JsonConvert.DeserializeObject<List<NicDetail>>(decryptedJson) ?? new();

                // Eliminar duplicados basados en 'code'
                var uniqueNicDetails = _nicDetails
                    .Where(n => !string.IsNullOrWhiteSpace(n.intervention)) // Filtrar entradas inválidas
                    .GroupBy(n => n.code)
                    .Select(g => g.First()) // Tomar solo la primera entrada de cada grupo
                    .ToList();
                _nicDetails = uniqueNicDetails; // La búsqueda y los filtros también sin duplicados

                // The query is not materialised here, so it is re-run each time the list binds
                // this value again, for example when the search text is cleared or "All" is
                // checked again.
                _groupedItems = uniqueNicDetails
                    .OrderBy(n => n.intervention) // Ordenar por intervención
                    .GroupBy(n => n.intervention.Substring(0, 1).ToUpper()) // Agrupar por la primera letra de la intervención
                    .Select(g => new GroupedNicDetail(g.Key, g.ToList())); // Crear objetos GroupedNicDetail manualmente

                // Asignar elementos agrupados al ListView
                NicListView.ItemsSource = _groupedItems; // Mostrar todos los elementos al iniciar
            }
            catch (FileNotFoundException)
            {
                await DisplayAlert("Error", "El archivo cifrado no se encontró.", "OK");
            }
            catch (JsonException ex)
            {
                await DisplayAlert("Error", $"Error al deserializar el JSON: {ex.Message}", "OK");
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", $"Ocurrió un error: {ex.Message}", "OK");
            }
            finally
            {
                loadingIndicator.IsVisible = false;
                loadingIndicator.IsRunning = false;
            }
        }

        private void OnSearchTextChanged(object sender, TextChangedEventArgs e)
        {
            // Both sides are lower-cased with the current culture, so the match ignores case but
            // not accents: "cardiaco" does not find "Cardíaco".
            string searchText = e.NewTextValue?.ToLower() ?? "";

            // Si el texto de búsqueda está vacío, mostrar todos los grupos originales
            if (string.IsNullOrEmpty(searchText))
            {
                NicListView.ItemsSource = _groupedItems; // Mostrar todos los grupos originales
                return;
            }

            // The search bar can fire before loading finishes or after loading failed; without
            // this check the query below would throw on a null list.
            if (_nicDetails == null)
            {
                return;
            }

            // Filtrar basado en el nombre de la intervención o el código
            var filteredItems = _nicDetails
                .Where(n => !string.IsNullOrWhiteSpace(n.intervention) &&
                            (n.intervention.ToLower().Contains(searchText) ||
                             n.code.ToLower().Contains(searchText)))
                .OrderBy(n => n.intervention) // Ordenar por intervención
                .GroupBy(n => n.intervention.Substring(0, 1).ToUpper()) // Agrupar por la primera letra
                .Select(g => new GroupedNicDetail(g.Key, g.ToList())); // Crear objetos GroupedNicDetail manualmente

            // Asignar elementos filtrados al ListView
            NicListView.ItemsSource = filteredItems;
        }

        private async void OnListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem is NicDetail selectedNicDetail)
            {
                // The detail page receives only the code, not the selected object, so it must be
                // able to look the intervention up again by code.
                await Navigation.PushAsync(new NicDetailPag(selectedNicDetail.code));

                // Deseleccionar el elemento del ListView
                NicListView.SelectedItem = null;
            }
        }

        private void OnRadioButtonCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (sender is RadioButton radioButton && e.Value)
            {
                // Only "All" is declared in the page, so the "Option1" and "Option2" branches run
                // only if radio buttons with those values are added.
                switch (radioButton.Value as string)
                {
                    case "All":
                        searchBar.IsVisible = true;
                        pickerOption1.IsVisible = false;
                        pickerOption2.IsVisible = false;
                        NicListView.ItemsSource = _groupedItems; // Mostrar todos los elementos
                        break;
                    case "Option1": // Dominio
                        searchBar.IsVisible = false;
                        pickerOption1.IsVisible = true;
                        pickerOption2.IsVisible = false;
                        NicListView.ItemsSource = null; // Vaciar la lista hasta que se seleccione un dominio del Picker
                        break;
                    case "Option2": // Especialidad
                        searchBar.IsVisible = false;
                        pickerOption1.IsVisible = false;
                        pickerOption2.IsVisible = true;
                        NicListView.ItemsSource = null; // Vaciar la lista hasta que se seleccione una especialidad del Picker
                        break;
                }
            }
        }

        private void OnPickerSelectedIndexChanged(object sender, EventArgs e)
        {
            // A SelectedIndex of -1 means nothing is chosen, which happens when the picker is
            // cleared, so the list is left unchanged.
            if (sender is Picker picker && picker.SelectedIndex >= 0)
            {
                string selectedItem = picker.Items[picker.SelectedIndex];

                // Filtrar basado en la definición si el picker seleccionado es pickerOption1
                if (picker == pickerOption1)
                {
                    // The domain picker text, such as "1 Fisiológico Básico", must equal the
                    // definicion field exactly, including case and spacing.
                    var filteredItems = _nicDetails
                        .Where(n => !string.IsNullOrWhiteSpace(n.intervention) && n.definicion == selectedItem)
                        .OrderBy(n => n.intervention) // Ordenar por intervención
                        .GroupBy(n => n.intervention.Substring(0, 1).ToUpper()) // Agrupar por la primera letra
                        .Select(g => new GroupedNicDetail(g.Key, g.ToList())) // Crear objetos GroupedNicDetail manualmente
                        .ToList();

                    NicListView.ItemsSource = filteredItems; // Asignar elementos filtrados al ListView
                }
                // Filtrar basado en la especialidad si el picker seleccionado es pickerOption2
                else if (picker == pickerOption2)
                {
                    var filteredItems = _nicDetails
                        .Where(n => !string.IsNullOrWhiteSpace(n.intervention) &&
                                    n.especialidad.Split(',').Any(especialidad => especialidad.Trim().Equals(selectedItem, StringComparison.OrdinalIgnoreCase)))
                        .OrderBy(n => n.intervention) // Ordenar por intervención
                        .GroupBy(n => n.intervention.Substring(0, 1).ToUpper()) // Agrupar por la primera letra
                        .Select(g => new GroupedNicDetail(g.Key, g.ToList())) // Crear objetos GroupedNicDetail manualmente
                        .ToList();

                    NicListView.ItemsSource = filteredItems; // Asignar elementos filtrados al ListView
                }
            }
        }
    }
}
