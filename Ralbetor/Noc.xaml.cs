/*
 * Lists NOC results read from an encrypted local file. LoadData decrypts the Base64 AES content,
 * deserializes it with Newtonsoft and drops blank results. It keeps one record per code and groups
 * rows by the first letter of the result. The radio buttons switch between a text search and two
 * pickers, and each rebuilds grouped lists from the deduplicated list. Selecting a row opens its
 * detail page by code.
 */
using Ralbetor.Helpers;
using Ralbetor.Models;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ralbetor;

public partial class Noc : ContentPage
{
    // Clave AES idéntica a la que usas para cifrar el archivo
    private const string AesKey = "REPLACE_WITH_32_CHAR_AES_KEY_000";

    /// <summary>
    /// The decrypted list without blank results and with one record per code, as the unfiltered
    /// view shows it; the search and picker filters read from it.
    /// </summary>
    private List<NocDetail> _nocDetails;
    /// <summary>
    /// Full unfiltered grouping, reassigned whenever the search is cleared or 'All' is chosen. It
    /// is a deferred query that runs again each time the list enumerates it.
    /// </summary>
    private IEnumerable<GroupedNocDetail> _groupedItems;

    public Noc()
    {
        InitializeComponent();
        NavigationPage.SetHasNavigationBar(this, false);
        // LoadData reaches no await on its success path, so the file is read, decrypted and bound
        // before the constructor continues; only an error alert completes later.
        LoadData();
        // Initialize RadioButton states
        radioTodos.IsChecked = true;
    }

    private async void LoadData()
    {
        try
        {
            loadingIndicator.IsVisible = true;
            loadingIndicator.IsRunning = true;

            // Ruta del archivo cifrado en la carpeta AppDataDirectory
            string filePath = Path.Combine(FileSystem.AppDataDirectory, "nsistemoc.json.enc");

            // Verificar si el archivo existe
            if (!File.Exists(filePath))
            {
                await DisplayAlert("Error", "El archivo cifrado 'nsistemoc.json.enc' no se encontró en almacenamiento local.", "OK");
                return;
            }

            // Leer el contenido del archivo cifrado y descifrarlo
            string encryptedContent = File.ReadAllText(filePath);
            // Malformed JSON raises Newtonsoft's JsonException, which its own catch reports. A
            // JSON literal null leaves _nocDetails null, so the query that follows throws and the
            // general catch reports it.
            string decryptedContent = CryptoHelper.DecryptAesFromBase64(encryptedContent, AesKey);

            // Deserializar el contenido descifrado a la lista de NocDetail
            _nocDetails = JsonConvert.DeserializeObject<List<NocDetail>>(decryptedContent);

            // Descartar resultados vacíos y quedarse con el primero de cada código
            var uniqueNocDetails = _nocDetails
                .Where(n => !string.IsNullOrWhiteSpace(n.resultado))
                .GroupBy(n => n.code)
                .Select(g => g.First())
                .ToList();
            // With codes 1, 1 and 2 in the file, the query above keeps the first 1 and the 2. A
            // blank resultado is dropped before grouping, so it never becomes the kept record for
            // its code.
            _nocDetails = uniqueNocDetails;

            // Agrupar por la inicial del resultado para el ListView
            _groupedItems = uniqueNocDetails
                .OrderBy(n => n.resultado)
                .GroupBy(n => n.resultado.Substring(0, 1).ToUpper())
                .Select(g => new GroupedNocDetail(g.Key, g.ToList()));

            // GroupBy keeps groups in the order their keys first appear, so sorting before
            // grouping gives alphabetical headers, and 'avena' and 'Agua' share the header 'A'.
            NocListView.ItemsSource = _groupedItems;
        }
        catch (FileNotFoundException ex)
        {
            await DisplayAlert("Error", "El archivo cifrado no se encontró.", "OK");
        }
        catch (JsonException ex)
        {
            await DisplayAlert("Error", $"Error al deserializar los datos: {ex.Message}", "OK");
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", $"Ocurrió un error: {ex.Message}", "OK");
        }
        finally
        {
            // Also runs after the early return for a missing file, so the indicator is hidden on
            // that path too.
            loadingIndicator.IsVisible = false;
            loadingIndicator.IsRunning = false;
        }
    }

    private void OnSearchTextChanged(object sender, TextChangedEventArgs e)
    {
        var searchText = e.NewTextValue?.ToLower() ?? "";

        // An empty box, or data that failed to load, restores the full grouping.
        if (string.IsNullOrEmpty(searchText) || _nocDetails == null)
        {
            NocListView.ItemsSource = _groupedItems;
            return;
        }

        // Lowercases both sides, so the match is a case-insensitive substring of resultado or
        // code: the query 'ab' matches 'Tabla' as well as a code containing 'AB'.
        var filteredGroupedItems = _nocDetails
            .Where(n => !string.IsNullOrWhiteSpace(n.resultado) && (n.resultado.ToLower().Contains(searchText) || n.code.ToLower().Contains(searchText)))
            .OrderBy(n => n.resultado)
            .GroupBy(n => n.resultado.Substring(0, 1).ToUpper())
            .Select(g => new GroupedNocDetail(g.Key, g.ToList()));

        NocListView.ItemsSource = filteredGroupedItems;
    }

    private async void OnListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        if (e.SelectedItem is NocDetail selectedNoc)
        {
            // Clearing the selection lets the same row be tapped again; the null selection event
            // this raises fails the type test and does nothing.
            await Navigation.PushAsync(new NocDetailPag(selectedNoc.code));
            ((ListView)sender).SelectedItem = null;  // Clear selection
        }
    }

    private void OnRadioButtonCheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        // e.Value is true only for the button that became checked, so the uncheck event of the
        // previous button is ignored.
        if (sender is RadioButton radioButton && e.Value)
        {
            switch (radioButton.Value as string)
            {
                case "All":
                    // Show all data
                    searchBar.IsVisible = true;
                    pickerOption1.IsVisible = false;
                    pickerOption2.IsVisible = false;
                    NocListView.ItemsSource = _groupedItems;
                    break;
                // Picker modes empty the list, and it is refilled only when
                // OnPickerSelectedIndexChanged fires. A picker that still holds its earlier choice
                // shows nothing until a different entry is picked.
                case "Option1":
                    searchBar.IsVisible = false;
                    pickerOption1.IsVisible = true;
                    pickerOption2.IsVisible = false;
                    NocListView.ItemsSource = null;
                    break;
                case "Option2":
                    searchBar.IsVisible = false;
                    pickerOption1.IsVisible = false;
                    pickerOption2.IsVisible = true;
                    NocListView.ItemsSource = null;
                    break;
            }
        }
    }

    private void OnPickerSelectedIndexChanged(object sender, EventArgs e)
    {
        // SelectedIndex is -1 when nothing is chosen, and the data may have failed to load.
        if (sender is Picker picker && picker.SelectedIndex >= 0 && _nocDetails != null)
        {
            string selectedItem = picker.Items[picker.SelectedIndex];
            List<GroupedNocDetail> filteredData;

            // pickerOption1 needs an exact, case-sensitive dominio match. Any other picker matches
            // when one comma-separated especialidad, trimmed, equals the entry ignoring case, so
            // 'A, b' matches 'B'. A null especialidad becomes an empty string and matches no
            // non-empty entry.
            if (picker == pickerOption1)
            {
                // Filter by Dominio
                filteredData = _nocDetails
                    .Where(n => !string.IsNullOrWhiteSpace(n.resultado) && n.dominio == selectedItem)
                    .OrderBy(n => n.resultado)
                    .GroupBy(n => n.resultado.Substring(0, 1).ToUpper())
                    .Select(g => new GroupedNocDetail(g.Key, g.ToList()))
                    .ToList();
            }
            else
            {
                // Filter by Especialidad within the comma-separated values
                filteredData = _nocDetails
                    .Where(n => !string.IsNullOrWhiteSpace(n.resultado) && (n.especialidad ?? string.Empty).Split(',').Any(especialidad => especialidad.Trim().Equals(selectedItem, StringComparison.OrdinalIgnoreCase)))
                    .OrderBy(n => n.resultado)
                    .GroupBy(n => n.resultado.Substring(0, 1).ToUpper())
                    .Select(g => new GroupedNocDetail(g.Key, g.ToList()))
                    .ToList();
            }

            // Each picker change replaces the list with a freshly built, materialized grouping.
            NocListView.ItemsSource = filteredData;
        }
    }
}
