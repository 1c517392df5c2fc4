/*
 * Shows the drugs read from farmacos.json in the app data directory, either grouped by the first
 * letter of their name or under a fixed set of pathology headings, and filters them by search
 * text. The constructor builds the heading-to-names table and then starts the asynchronous load.
 * The load fills _farmacoDetails and both prebuilt groupings, then shows the alphabetical one. The
 * radio buttons swap between the prebuilt groupings, the search bar rebuilds a filtered copy of
 * whichever is checked, and choosing an item opens its detail page.
 */
using Ralbetor.Models;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
namespace Ralbetor;

[XamlCompilation(XamlCompilationOptions.Compile)]

public partial class Furgencias : ContentPage
{
    /// <summary>
    /// Every drug read from the JSON; it stays null if the file is missing or loading fails, which
    /// the search handler checks for.
    /// </summary>
    private List<FarmacoDetail> _farmacoDetails;
    /// <summary>
    /// Holds a deferred LINQ query, so it is re-evaluated over _farmacoDetails each time the list
    /// enumerates it.
    /// </summary>
    private IEnumerable<GroupedFarmacoDetail> _groupedAlphabeticalItems;
    private IEnumerable<GroupedFarmacoDetail> _groupedPathologyItems;
    /// <summary>
    /// Maps each pathology heading to drug names that are matched against Nombre ignoring case; a
    /// name can sit under several headings, as Nitroglicerina and Labetalol do.
    /// </summary>
    private Dictionary<string, List<string>> _pathologyMedications;

    public Furgencias()
    {
        InitializeComponent();
        // Must run before LoadData, which reads this table to build the pathology groups.
        InitializePathologyMedications();
        // LoadData is async void, so the constructor returns at its first await and the list is
        // filled in later.
        LoadData();
    }

    private void InitializePathologyMedications()
    {
        _pathologyMedications = new Dictionary<string, List<string>>
        {
            { "Arritmias", new List<string> { "Adenosina", "Adrenalina", "Amiodarona", "Atenolol", "Atropina", "Digoxina", "Esmolol", "Flecainida", "Isoproterenol", "Propafenona", "Verapamilo", "Vernakalant" } },
            { "Emergencias Hipertensivas", new List<string> { "Hidralazina", "Labetalol", "Metoprolol", "Nitroglicerina", "Nitroprusiato" } },
            { "Insuficiencia Cardíaca", new List<string> { "Furosemida", "Nitroglicerina" } },
            { "Síndrome Coronario", new List<string> { "Enoxaparina Sódica", "Fondaparinux", "Tenecteplasa" } },
            { "Shock", new List<string> { "Noradrenalina", "Dobutamina", "Dopamina" } },
            { "Patología Respiratoria", new List<string> { "Eufelina", "Hidrocortisona", "Metilprednisolona", "Salbutamol" } },
            { "Ictus", new List<string> { "Nimodipino", "Labetalol", "Dexametasona" } },
            { "Patología Neurológica", new List<string> { "Biperideno", "Diazepam", "Fenitoína", "Haloperidol", "Manitol" } },
            { "Sedación y Analgesia", new List<string> { "Atracurio", "Cisatracurio", "Midazolam", "Neostigmina", "Propofol", "Rocuronio", "Vecuronio" } },
            { "Dolor", new List<string> { "Cloruro mórfico", "Butilescopolamina o hioscina", "Fentanilo", "Ketorolaco", "Metamizol magnésico", "Paracetamol", "Petidina", "Tramadol" } },
            { "Alteraciones iónicas y equilibrio ácido-base", new List<string> { "Bicarbonato sódico", "Cloruro cálcico al 10%", "Cloruro potásico", "Cloruro sódico hipertónico al 20%", "Gluconato cálcico al 10%" } },
            { "Alteraciones en la glucemia", new List<string> { "Glucagón", "Insulina rápida" } },
            { "Patología digestiva", new List<string> { "Metoclopramida", "Omeprazol", "Ondansetrón", "Pantoprazol" } },
            { "Intoxicaciones", new List<string> { "Acetilcisteína antídoto", "Dexclorfeniramina", "Flumazenilo", "Naloxona", "Tiamina o vitamina B1" } }
        };    }

    private async void LoadData()
    {
        try
        {
            loadingIndicator.IsVisible = true;
            loadingIndicator.IsRunning = true;

            var filePath = Path.Combine(FileSystem.AppDataDirectory, "farmacos.json");

            // Returning here still runs the finally block, so the indicator is hidden while
            // _farmacoDetails stays null.
            if (!File.Exists(filePath))
            {
                // Notifica al usuario
                await DisplayAlert("Error", "No se encontró el archivo de base de datos necesario: farmacos.json", "OK");
                return;
            }

            var jsonData = await File.ReadAllTextAsync(filePath);
            _farmacoDetails = JsonConvert.DeserializeObject<List<FarmacoDetail>>(jsonData);

            // Sorting before GroupBy yields groups in first-letter order with sorted members;
            // ToUpper puts "atropina" and "Adenosina" both under "A".
            _groupedAlphabeticalItems = _farmacoDetails
                .OrderBy(f => f.Nombre)
                .GroupBy(f => f.Nombre.Substring(0, 1).ToUpper())
                .Select(g => new GroupedFarmacoDetail(g.Key, g.ToList()));

            // Each listed name is looked up among the loaded drugs and names with no match are
            // dropped, so a heading can end up with fewer drugs or none and is still kept.
            _groupedPathologyItems = _pathologyMedications
                .Select(p => new GroupedFarmacoDetail(p.Key, p.Value.Select(name => _farmacoDetails.FirstOrDefault(f => f.Nombre.Equals(name, StringComparison.OrdinalIgnoreCase))).Where(f => f != null).ToList()))
                .ToList();

            FarmacoListView.ItemsSource = _groupedAlphabeticalItems;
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

    private void OnViewOptionChanged(object sender, CheckedChangedEventArgs e)
    {
        // Only the button becoming checked is acted on; an unchecking event does nothing.
        if (e.Value)
        {
            if (AlphabeticalRadioButton.IsChecked)
            {
                FarmacoListView.ItemsSource = _groupedAlphabeticalItems;
            }
            else if (PathologyRadioButton.IsChecked)
            {
                FarmacoListView.ItemsSource = _groupedPathologyItems;
            }
            // Clears the search so the newly shown grouping starts unfiltered.
            searchBar.Text = string.Empty;
        }
    }

    private void OnSearchTextChanged(object sender, TextChangedEventArgs e)
    {
        // Lowercased so the matching below ignores case; a null text counts as empty.
        var searchText = e.NewTextValue?.ToLower() ?? "";

        // Without the loaded data (missing file or failed load) there is nothing to filter.
        if (_farmacoDetails == null)
        {
            return;
        }

        if (AlphabeticalRadioButton.IsChecked)
        {
            // An empty search restores the prebuilt alphabetical grouping instead of rebuilding
            // it.
            if (string.IsNullOrEmpty(searchText))
            {
                FarmacoListView.ItemsSource = _groupedAlphabeticalItems;
            }
            else
            {
                // Keeps drugs whose name or indications contain the text, so "ol" would keep names
                // such as Atenolol and Esmolol, then groups them by first letter as the unfiltered
                // list does.
                var filteredItems = _farmacoDetails
                    .Where(f => f.Nombre.ToLower().Contains(searchText) || f.Indicaciones.ToLower().Contains(searchText))
                    .OrderBy(f => f.Nombre)
                    .GroupBy(f => f.Nombre.Substring(0, 1).ToUpper())
                    .Select(g => new GroupedFarmacoDetail(g.Key, g.ToList()));
                FarmacoListView.ItemsSource = filteredItems;
            }
        }
        else if (PathologyRadioButton.IsChecked)
        {
            // An empty search restores the prebuilt pathology grouping.
            if (string.IsNullOrEmpty(searchText))
            {
                FarmacoListView.ItemsSource = _groupedPathologyItems;
            }
            else
            {
                // Rebuilds each heading with the same name lookup, then applies the text filter;
                // unlike the unfiltered view, headings left empty are removed.
                var filteredGroups = _pathologyMedications
                    .Select(p => new GroupedFarmacoDetail(p.Key, p.Value.Select(name => _farmacoDetails.FirstOrDefault(f => f.Nombre.Equals(name, StringComparison.OrdinalIgnoreCase)))
                        .Where(f => f != null && (f.Nombre.ToLower().Contains(searchText) || f.Indicaciones.ToLower().Contains(searchText)))
                        .ToList()))
                    .Where(g => g.Count > 0)
                    .ToList();

                FarmacoListView.ItemsSource = filteredGroups;
            }
        }
    }

    private async void OnListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        // If clearing the selection below raises this event again, the null item fails the type
        // check and nothing is pushed.
        if (e.SelectedItem is FarmacoDetail selectedItem)
        {
            await Navigation.PushAsync(new FarmacoDetailPage(selectedItem));
            FarmacoListView.SelectedItem = null; // Evitar la selección persistente
        }
    }
}
