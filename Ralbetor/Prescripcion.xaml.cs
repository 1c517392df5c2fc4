/*
 * Loads prescription entries from a JSON file in the app data directory, shows them in a list view
 * grouped by their Group value, filters them from a search box and opens a detail page for a
 * tapped entry. The constructor starts LoadData, which fills the shared full list, and every
 * display update goes through GroupPrescriptionsByGroup, which replaces the list view's
 * ItemsSource.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using Ralbetor.Models;

namespace Ralbetor
{
    public partial class Prescripcion : ContentPage
    {
        /// <summary>
        /// Full, unfiltered list that every search filters from; it stays null if loading fails or
        /// the file is missing.
        /// </summary>
        private List<PrescripcionDetailles> _prescripcionDetails;

        public Prescripcion()
        {
            InitializeComponent();
            // LoadData is async void and not awaited, so the constructor returns before the data
            // arrives.
            LoadData();
        }

        private async void LoadData()
        {
            try
            {
                // Mostrar indicador de carga
                loadingIndicator.IsVisible = true;
                loadingIndicator.IsRunning = true;

                // Leer el archivo JSON desde almacenamiento local
                string filePath = Path.Combine(FileSystem.AppDataDirectory, "prescripcionenfermera.json");

                if (!File.Exists(filePath))
                {
                    await DisplayAlert("Error", "El archivo 'prescripcionenfermera.json' no se encontró en almacenamiento local.", "OK");
                    // Returning here still runs the finally block, so the loading indicator is
                    // hidden.
                    return;
                }

                // Leer el contenido del archivo JSON
                string jsonContent = File.ReadAllText(filePath);

                // Deserializar el JSON en una lista de objetos
                _prescripcionDetails = JsonConvert.DeserializeObject<List<PrescripcionDetailles>>(jsonContent);

                // Actualizar la ListView con los datos
                GroupPrescriptionsByGroup(_prescripcionDetails);
            }
            catch (Exception ex)
            {
                // File read errors and JSON parse errors are shown as an alert instead of escaping
                // the page.
                await DisplayAlert("Error", $"Error al cargar los datos: {ex.Message}", "OK");
            }
            finally
            {
                // Ocultar el indicador de carga
                loadingIndicator.IsVisible = false;
                loadingIndicator.IsRunning = false;
            }
        }

        private void GroupPrescriptionsByGroup(List<PrescripcionDetailles> prescriptions)
        {
            // Groups are sorted by key, and items keep file order inside each group; for example,
            // keys "B" and "A" display as A, then B.
            var groupedData = prescriptions
                .GroupBy(p => p.Group)
                .OrderBy(g => g.Key)
                .Select(g => new Grouping<string, PrescripcionDetailles>(g.Key, g))
                .ToList();

            termsListView.ItemsSource = groupedData;
        }

        private void OnSearchTextChanged(object sender, TextChangedEventArgs e)
        {
            if (_prescripcionDetails == null)
            {
                return;
            }

            // A null query becomes empty and restores the full list; otherwise "amo" matches a
            // Name or Clave containing "Amo" in any case.
            var searchText = e.NewTextValue?.ToLower() ?? "";

            if (string.IsNullOrEmpty(searchText))
            {
                GroupPrescriptionsByGroup(_prescripcionDetails);
            }
            else
            {
                var filteredPrescriptions = _prescripcionDetails
                    .Where(p => p.Name.ToLower().Contains(searchText) || p.Clave.ToLower().Contains(searchText))
                    .ToList();

                GroupPrescriptionsByGroup(filteredPrescriptions);
            }
        }

        private async void OnListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem is PrescripcionDetailles selectedItem)
            {
                await Navigation.PushAsync(new PrescripcionDetail(selectedItem));
                // Clearing the selection lets the same item be tapped again; the resulting null
                // selection fails the type check and is ignored.
                termsListView.SelectedItem = null;
            }
        }
    }
}
