/*
 * Lists PLACE records from a plain JSON file in app data, grouped by their NANDA domain. Loading
 * keeps the first record per Enfermedad for the grouped view, while the search reads the full list
 * and regroups matches by first letter. Selecting a row pushes a detail page that receives the
 * whole record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using Microsoft.Maui.Storage;
using Ralbetor.Models;


namespace Ralbetor;

public partial class Place : ContentPage
{
    /// <summary>
    /// Full deserialized list, duplicates included; only the search reads it.
    /// </summary>
    private List<PlaceDetail> _placeDetails;
    private IEnumerable<GroupedPlaceDetail> _groupedItems;

    public Place()
    {
        InitializeComponent();
        NavigationPage.SetHasNavigationBar(this, false);
        // LoadData reaches no await on its success path, so the data is bound before the
        // constructor returns.
        LoadData();
    }

    private async void LoadData()
    {
        try
        {
            // Muestra el indicador de carga
            loadingIndicator.IsVisible = true;
            loadingIndicator.IsRunning = true;

            var jsonFilePath = Path.Combine(FileSystem.AppDataDirectory, "PlacesDb.json");

            if (!File.Exists(jsonFilePath))
            {
                await DisplayAlert("Error", "El archivo 'PlacesDb.json' no se encontró en almacenamiento local.", "OK");
                return;
            }

            // Leer el JSON desde la ruta local
            var jsonString = File.ReadAllText(jsonFilePath);
            _placeDetails = JsonConvert.DeserializeObject<List<PlaceDetail>>(jsonString);
           




            // Duplicates are removed only for display. _placeDetails keeps them, so a search can
            // show two rows with the same Enfermedad.
            var uniquePlaces = _placeDetails
            .GroupBy(p => p.Enfermedad)
            .Select(g => g.First())
            .ToList();

            // Headers are Nanda.Dominio values in the order they first appear after sorting by
            // Enfermedad. A record whose Nanda is null throws here, and the general catch reports
            // it.
            _groupedItems = uniquePlaces
            .OrderBy(p => p.Enfermedad)
            .GroupBy(p => p.Nanda.Dominio) // Agrupación por Dominio
            .Select(g => new GroupedPlaceDetail(g.Key, g.ToList()))
            .ToList();

            PlaceListView.ItemsSource = _groupedItems;
        }
        catch (FileNotFoundException)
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
            loadingIndicator.IsVisible = false;
            loadingIndicator.IsRunning = false;
        }

    }

    private void OnSearchTextChanged(object sender, TextChangedEventArgs e)
    {
        string searchText = e.NewTextValue?.ToLower() ?? "";

        // Si no hay texto en el buscador, restaurar los datos originales
        if (string.IsNullOrEmpty(searchText) || _placeDetails == null)
        {
            PlaceListView.ItemsSource = _groupedItems;
            return;
        }

        // Searching switches the headers from domains to the first letters of Enfermedad. The
        // query 'dia' matches 'Diabetes' or any record whose Diagnostico contains it.
        var filteredItems = _placeDetails
            .Where(p => p.Enfermedad.ToLower().Contains(searchText) || p.Nanda.Diagnostico.ToLower().Contains(searchText))
            .OrderBy(p => p.Enfermedad)
            .GroupBy(p => p.Enfermedad.Substring(0, 1).ToUpper())
            .Select(g => new GroupedPlaceDetail(g.Key, g.ToList()))
            .ToList();

        PlaceListView.ItemsSource = filteredItems;
    }



    private async void OnListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        if (e.SelectedItem is PlaceDetail selectedPlace)
        {
            await Navigation.PushAsync(new PlaceDetailPage(selectedPlace));
            // Clearing the selection lets the same row be opened again.
            PlaceListView.SelectedItem = null; // Deselect the item after navigation
        }
    }


}

/// <summary>
/// A group is itself the list of its rows, with Title holding the key it was grouped by: a domain
/// or a letter.
/// </summary>
public class GroupedPlaceDetail : List<PlaceDetail>
{
    public string Title { get; set; }

    public GroupedPlaceDetail(string title, List<PlaceDetail> items) : base(items)
    {
        Title = title;
    }
}
