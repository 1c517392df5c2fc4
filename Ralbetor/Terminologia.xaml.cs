using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using System.IO;

namespace Ralbetor
{
    public partial class Terminologia : ContentPage
    {
        private List<TermDetail> _termDetails = new List<TermDetail>();

        public Terminologia()
        {
            InitializeComponent();
            LoadData();
        }

        /// <summary>
        /// The constructor does not await this, so the page shows empty until loading ends; every
        /// failure is caught here.
        /// </summary>
        private async void LoadData()
        {
            try
            {
                // Muestra el indicador de carga, una vez que se han cargado los datos o en caso de error se ocultará
                loadingIndicator.IsVisible = true;
                loadingIndicator.IsRunning = true;

                // Construir la ruta absoluta del archivo JSON en `AppDataDirectory`
                string localPath = Path.Combine(FileSystem.AppDataDirectory, "Terminos.json");

                // Returning here still runs the finally block, so the indicator is hidden.
                if (!File.Exists(localPath))
                {
                    await DisplayAlert("Error", "El archivo 'Terminos.json' no se encontró en almacenamiento local.", "OK");
                    return;
                }

                // Leer el contenido del archivo JSON
                string detailsJson = File.ReadAllText(localPath);
                // A JSON body of null becomes an empty list.
                _termDetails = JsonConvert.DeserializeObject<List<TermDetail>>(detailsJson) ?? new List<TermDetail>();

                // Organizar en grupos por letra inicial
                GroupTermsByFirstLetter(_termDetails);
            }
            catch (FileNotFoundException)
            {
                await DisplayAlert("Error", "El archivo JSON no se encontró.", "OK");
            }
            catch (JsonException ex)
            {
                await DisplayAlert("Error", "Error al deserializar el JSON: " + ex.Message, "OK");
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", "Ocurrió un error: " + ex.Message, "OK");
            }
            finally
            {
                // Ocultar el indicador de carga
                loadingIndicator.IsVisible = false;
                loadingIndicator.IsRunning = false;
            }
        }

        /// <summary>
        /// Groups come out in the order their first letter first appears in the list, and items
        /// keep their list order. Keys are uppercased with the current culture, so "apple" and
        /// "Árbol" land in separate groups "A" and "Á".
        /// </summary>
        private void GroupTermsByFirstLetter(List<TermDetail> terms)
        {
            // Agrupar términos por la primera letra del campo 'name'
            var grouped = terms
                .Where(t => !string.IsNullOrEmpty(t.name))
                .GroupBy(t => t.name[0].ToString().ToUpper())
                .Select(g => new Grouping<string, TermDetail>(g.Key, g))
                .ToList();

            // Asignar los grupos al ListView
            termsListView.ItemsSource = grouped;
        }

        private void OnSearchTextChanged(object sender, TextChangedEventArgs e)
        {
            // Typing before loading finishes, or after it fails, leaves the list as it is.
            if (_termDetails == null || _termDetails.Count == 0)
            {
                return; // Evita errores si no hay datos
            }

            var searchText = e.NewTextValue?.ToLower() ?? "";

            if (string.IsNullOrEmpty(searchText))
            {
                // Si no hay texto de búsqueda, mostramos todo
                GroupTermsByFirstLetter(_termDetails);
            }
            else
            {
                // Filtrar por 'name' o 'search'
                var filtered = _termDetails
                    .Where(t =>
                        (!string.IsNullOrEmpty(t.name) && t.name.ToLower().Contains(searchText)) ||
                        (!string.IsNullOrEmpty(t.search) && t.search.ToLower().Contains(searchText)))
                    .ToList();

                GroupTermsByFirstLetter(filtered);
            }
        }

        /// <summary>
        /// Clearing the selection below raises this event again with a null item, which the type
        /// check skips; clearing it also lets the same term be tapped again.
        /// </summary>
        private async void OnListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem is TermDetail item)
            {
                // Mostrar el término seleccionado
                await DisplayAlert(item.name, item.definition, "OK");

                // Desmarcar la selección
                termsListView.SelectedItem = null;
            }
        }
    }
}
