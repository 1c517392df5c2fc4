using Newtonsoft.Json;
using Ralbetor.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ralbetor;

public partial class Medicamentos : ContentPage
{
    private List<MedicamentoDetail> _medicamentosDetails;
    /// <summary>
    /// This is a deferred query, so the grouping runs again each time the ListView enumerates it.
    /// </summary>
    private IEnumerable<GroupedMedicamentoDetail> _groupedItems;

    public Medicamentos()
    {
        InitializeComponent();
        // This is not awaited, so the page shows before the data arrives and load errors surface
        // only as alerts.
        LoadData();
    }

    private async void LoadData()
    {
        try
        {
            loadingIndicator.IsVisible = true;
            loadingIndicator.IsRunning = true;

            // Ruta completa al archivo JSON
            string filePath = Path.Combine(Microsoft.Maui.Storage.FileSystem.AppDataDirectory, "Drugs.json");

            // Verificar si el archivo existe
            if (!File.Exists(filePath))
            {
                // Returning here still runs the finally block, which hides the indicator.
                await DisplayAlert("Error", "El archivo 'Drugs.json' no se encontró en almacenamiento local.", "OK");
                return;
            }

            // Leer el contenido del archivo JSON
            string jsonContent = File.ReadAllText(filePath);

            // Deserializar el contenido del JSON
            _medicamentosDetails = JsonConvert.DeserializeObject<List<MedicamentoDetail>>(jsonContent);

            // Filtrar duplicados comparando el nombre del medicamento
            var distinctMedicamentos = _medicamentosDetails
                .GroupBy(m => m.Name) // Agrupar por nombre
                .Select(g => g.First()) // Seleccionar el primer elemento de cada grupo
                .ToList();

            // Agrupar medicamentos por letra inicial
            _groupedItems = distinctMedicamentos
                .OrderBy(m => m.Name) // Ordenar alfabéticamente por nombre
                .GroupBy(m => m.Name.Substring(0, 1).ToUpper()) // Agrupar por la primera letra del nombre
                .Select(g => new GroupedMedicamentoDetail(g.Key, g.ToList()));

            // Asignar los datos a la ListView
            MedicamentosListView.ItemsSource = _groupedItems;
        }
        catch (FileNotFoundException ex)
        {
            // Reached if the file disappears between the existence check and the read.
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

    /// <summary>
    /// Matches by name only, lowercasing both sides, and rebuilds the letter groups from the
    /// results.
    /// </summary>
    private void OnSearchTextChanged(object sender, TextChangedEventArgs e)
    {
        // A null text counts as empty and restores the full grouped list.
        var searchText = e.NewTextValue?.ToLower() ?? "";
        if (string.IsNullOrEmpty(searchText))
        {
            MedicamentosListView.ItemsSource = _groupedItems;
        }
        else
        {
            // This is null until loading succeeds, so searching earlier yields no groups.
            var filteredGroups = (_medicamentosDetails ?? new List<MedicamentoDetail>())
                .Where(m => m.Name.ToLower().Contains(searchText)) // Búsqueda por nombre
                .OrderBy(m => m.Name)
                .GroupBy(m => m.Name.Substring(0, 1).ToUpper())
                .Select(g => new GroupedMedicamentoDetail(g.Key, g.ToList()));

            MedicamentosListView.ItemsSource = filteredGroups;
        }
    }

    async void OnListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        // Clearing the selection below raises this event again with null, which this check
        // ignores.
        if (e.SelectedItem is MedicamentoDetail selectedItem)
        {
            // Navegar a los detalles del medicamento
            await Navigation.PushAsync(new MedicamentosDetail(selectedItem));
            // Deseleccionar el ítem
            MedicamentosListView.SelectedItem = null;
        }
    }
}

/// <summary>
/// One ListView group: its items plus the Title shown in the group header.
/// </summary>
public class GroupedMedicamentoDetail : List<MedicamentoDetail>
{
    public string Title { get; set; }

    public GroupedMedicamentoDetail(string title, List<MedicamentoDetail> items) : base(items)
    {
        Title = title;
    }
}
