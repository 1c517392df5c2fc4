/*
 * Loads the guide list from GpcDb.json in app data and turns each JSON record into an
 * ItemViewModel. It also keeps a second, filtered collection for display. Once the file is read,
 * both collections are replaced on the main thread, and each item is marked downloaded if a
 * matching cached file exists. Changing SearchQuery rebuilds FilteredItems from Items by an
 * accent-insensitive, case-insensitive substring match on Name.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.IO;
using System.Text.Json;
using System.Text; 

namespace Ralbetor;

public class ItemViewModels : INotifyPropertyChanged
{

		private readonly string _jsonFileName = "GpcDb.json";
		
		private ObservableCollection<ItemViewModel> items =
        new ObservableCollection<ItemViewModel>();

    public ObservableCollection<ItemViewModel> Items
    {
        get => items;
        set => SetProperty(ref items, value);
    }
		
		private ObservableCollection<ItemViewModel> filteredItems =
        new ObservableCollection<ItemViewModel>();

    public ObservableCollection<ItemViewModel> FilteredItems
    {
        get => filteredItems;
        set => SetProperty(ref filteredItems, value);
    }
		
		
		string searchQuery;
    public string SearchQuery
		{
        get => searchQuery;
        set
        {
            if (SetProperty(ref searchQuery, value))   // sólo si cambió
                FilterItems();
        }
    }

    public ItemViewModels()
    {
        // The task is not awaited, so the constructor returns with both collections empty and they
        // are filled later.
        LoadItemsAsync();
    }
		
		async Task LoadItemsAsync()
    {
			string jsonPath = Path.Combine(FileSystem.AppDataDirectory, _jsonFileName);

        // Verifica si el archivo existe antes de deserializar
        if (!File.Exists(jsonPath))
        {
            await Application.Current.MainPage.DisplayAlert(
                "Aviso",
                $"No se encontró {_jsonFileName} en almacenamiento interno.\n" +
                "Agrega o descarga el archivo y vuelve a abrir esta pantalla.",
                "Entendido");
            return;
        }

        try
					{
						string jsonText = await File.ReadAllTextAsync(jsonPath);
						
						// Deserializamos al DTO intermedio
						var dtos = JsonSerializer.Deserialize<GpcDto[]>(
                jsonText,
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

						// A null or empty array leaves both collections empty, with no alert.
						if (dtos is null || dtos.Length == 0) return;
						
						// Mapeamos al tipo real
						var vms = dtos.Select(d => new ItemViewModel
						{
							Name = d.Name,
							rr  = d.rr,
							er  = d.er
						});
						
						// Asignamos en el hilo principal para actualizar la UI
					MainThread.BeginInvokeOnMainThread(() =>
					{
                // The Select is lazy, so the item objects are created here. FilteredItems then
                // holds those same objects and shows every item, whatever SearchQuery already
                // holds.
                Items = new ObservableCollection<ItemViewModel>(vms);
                FilteredItems = new ObservableCollection<ItemViewModel>(Items);
						
						foreach (var itm in Items)
						{
							// construye la misma ruta usada en el ViewModel
							string cacheRR = Path.Combine(FileSystem.CacheDirectory, itm.Name + " RR.pdf");
							// These names match the download routine's cache names only when the
							// URL extension is .pdf. Either file marks the item downloaded.
							string cacheER = Path.Combine(FileSystem.CacheDirectory, itm.Name + " ER.pdf");
							itm.IsDownloaded = File.Exists(cacheRR) || File.Exists(cacheER);
						}
					});
					
        }
        catch (Exception)
        {
            await Application.Current.MainPage.DisplayAlert("Error","No se pudieron cargar las guías de práctica clínica.","Aceptar");
        }
		}
		
		void FilterItems()
		{
			if (string.IsNullOrWhiteSpace(SearchQuery))
			{
				FilteredItems = new ObservableCollection<ItemViewModel>(Items);
				return;
			}
			
			// Both sides are stripped of accents and lowercased, so the query "Ácido" becomes
			// "acido" and matches a Name like "ácido fólico".
			string query = RemoveDiacritics(SearchQuery).ToLowerInvariant();

			// Filtra los elementos sin tildes
			FilteredItems = new ObservableCollection<ItemViewModel>(
				Items.Where(item
					=> RemoveDiacritics(item.Name)
						 .ToLowerInvariant()
						 .Contains(query)));

		}

		// Helper para eliminar diacríticos
		static string RemoveDiacritics(string text)
		{
			// FormD splits a letter like "é" into "e" plus a combining accent of category
			// NonSpacingMark, so the loop drops the accent and keeps the letter.
			string normalized = text.Normalize(NormalizationForm.FormD);
			var sb = new StringBuilder();

			foreach (char c in normalized)
			{
				if (CharUnicodeInfo.GetUnicodeCategory(c)
						!= UnicodeCategory.NonSpacingMark)
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}
		
    public event PropertyChangedEventHandler PropertyChanged;

    bool SetProperty<T>(ref T backing, T value, [CallerMemberName] string prop = "")
    {
        // Returns whether the value changed, so SearchQuery skips refiltering when the same text
        // is set again.
        if (EqualityComparer<T>.Default.Equals(backing, value)) return false;
        backing = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        return true;
    }
}
