/*
 * Loads vaccine records from a JSON file in app data storage, keeps one record per name, sorts
 * them by name and groups them by type for a grouped list. Typing in the search box filters the
 * full loaded list, duplicates included, by name or protected disease and groups the matches by
 * first letter. Clearing the search restores the type grouping. Picking an item opens its detail
 * page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using Ralbetor.Models;

namespace Ralbetor;

public partial class Vaccines : ContentPage
{
    /// <summary>
    /// Holds every record as deserialized, including repeated names, and search reads from it.
    /// </summary>
    private List<VaccineDetail> _vaccineDetails;
    /// <summary>
    /// Deferred query over the deduplicated list, run again each time the list enumerates it.
    /// </summary>
    private IEnumerable<GroupedVaccineDetail> _groupedItems;

    public Vaccines()
    {
        InitializeComponent();
        LoadData();
    }

    /// <summary>
    /// Called from the constructor without waiting, so the page can show before data arrive and
    /// search does nothing until then.
    /// </summary>
    private async void LoadData()
    {
        try
        {
            // Mostrar el indicador de carga
            loadingIndicator.IsVisible = true;
            loadingIndicator.IsRunning = true;

            // Obtener la ruta del archivo en el almacenamiento local
            var localFilePath = Path.Combine(FileSystem.AppDataDirectory, "Vaccines.json");

            // The early return still passes through finally, so the indicator is hidden.
            if (!System.IO.File.Exists(localFilePath))
            {
                await DisplayAlert("Error", "El archivo 'Vaccines.json' no se encontró en almacenamiento local.", "OK");
                return;
            }

            // Leer y deserializar el archivo JSON
            var jsonText = System.IO.File.ReadAllText(localFilePath);
            _vaccineDetails = JsonConvert.DeserializeObject<List<VaccineDetail>>(jsonText);

            // Eliminar duplicados por nombre
            var uniqueDetails = _vaccineDetails
                .GroupBy(v => v.Nombre)
                .Select(g => g.First())
                .ToList();

            // Sorting before grouping keeps names alphabetical within each type, and groups follow
            // the order their first names appear.
            _groupedItems = uniqueDetails
                .OrderBy(v => v.Nombre)
                .GroupBy(v => v.Tipo)
                .Select(g => new GroupedVaccineDetail(g.Key, g.ToList()));

            // Asignar los datos al ListView
            VaccinesListView.ItemsSource = _groupedItems;
        }
        catch (FileNotFoundException ex)
        {
            await DisplayAlert("Error", "El archivo JSON no se encontró.", "OK");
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
            // Ocultar el indicador de carga
            loadingIndicator.IsVisible = false;
            loadingIndicator.IsRunning = false;
        }
    }

    private void OnSearchTextChanged(object sender, TextChangedEventArgs e)
    {
        // Both sides are lowercased, so matching ignores case.
        var searchText = e.NewTextValue?.ToLower() ?? "";

        if (string.IsNullOrEmpty(searchText))
        {
            VaccinesListView.ItemsSource = _groupedItems;
            return;
        }

        if (_vaccineDetails == null)
        {
            return;
        }

        // Group keys here are uppercase first letters, so "hepatitis" lands under "H".
        var filteredItems = _vaccineDetails
            .Where(v => v.Nombre.ToLower().Contains(searchText) || v.EnfermedadProtegida.ToLower().Contains(searchText))
            .OrderBy(v => v.Nombre)
            .GroupBy(v => v.Nombre.Substring(0, 1).ToUpper())
            .Select(g => new GroupedVaccineDetail(g.Key, g.ToList()));

        VaccinesListView.ItemsSource = filteredItems;
    }

    private async void OnListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        if (e.SelectedItem is VaccineDetail selectedItem)
        {
            await Navigation.PushAsync(new VaccinesDetail(selectedItem));
            // Clearing fires this handler again with null, which the type check ignores, and lets
            // the same row be picked again.
            VaccinesListView.SelectedItem = null; // Deseleccionar el elemento
        }
    }
}

/// <summary>
/// A list of vaccines with a Title, used as one header section of the grouped list.
/// </summary>
public class GroupedVaccineDetail : List<VaccineDetail>
{
    public string Title { get; set; }

    public GroupedVaccineDetail(string title, List<VaccineDetail> items) : base(items)
    {
        Title = title;
    }
}
