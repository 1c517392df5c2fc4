/*
 * Holds one guide entry for the list: a name, two document URLs and two download flags, each
 * raising PropertyChanged through a shared helper so bindings refresh. The command asks which URL
 * to fetch. The download routine then reuses a file already in the cache directory, or downloads
 * it there, and opens it with the system launcher.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.ComponentModel;
using System.Windows.Input;

namespace Ralbetor;

// Clase auxiliar para el mapeo
class GpcDto
{
    /// <summary>
    /// Property names match the JSON keys, and the loader deserializes with case-insensitive names,
    /// so a key "RR" also fills rr.
    /// </summary>
    public string Name { get; set; }
    public string rr { get; set; }
    public string er { get; set; }
}

public class ItemViewModel : INotifyPropertyChanged
{
    // ────────────────
    // Propiedades
    // ────────────────

    string name;
    public string Name
    {
        get => name;
        set => SetProperty(ref name, value);
    }

    string websiteUrl1;
    public string rr
    {
        get => websiteUrl1;
        set => SetProperty(ref websiteUrl1, value);
    }
		
		string websiteUrl2;
    public string er
    {
        get => websiteUrl2;
        set => SetProperty(ref websiteUrl2, value);
    }

    bool isDownloading;
    public bool IsDownloading
    {
        get => isDownloading;
        set => SetProperty(ref isDownloading, value);
    }

    bool isDownloaded;
    public bool IsDownloaded
    {
        get => isDownloaded;
        set => SetProperty(ref isDownloaded, value);
    }

    // ────────────────
    // EVENTO
    // ────────────────
    public event PropertyChangedEventHandler PropertyChanged;

    // ────────────────
    // COMANDO
    // ────────────────
    public ICommand ShowDialogCommand { get; }

    public ItemViewModel()
    {
        ShowDialogCommand = new Command(OnShowDialog);
    }

    /// <summary>
    /// Runs as async void because Command takes a plain action. A dismissed sheet or the cancel
    /// button yields no URL, and a blank URL skips the download.
    /// </summary>
    async void OnShowDialog()
    {
        // Pregunta al usuario qué descargar
        string choice = await Application.Current.MainPage.DisplayActionSheet("Elige:\nSe descargará un archivo PDF.", "Cancelar", destruction: null, "Referencia Rápida", "Evidencias y Recomendaciones");

        // Según la opción, toma la URL correspondiente
        string url = choice switch
        {
            "Referencia Rápida" => rr,
            "Evidencias y Recomendaciones" => er,
            _ => null                      // "Cancelar" o null
        };

        if (!string.IsNullOrWhiteSpace(url))
        {
            await DownloadAndOpenPdfAsync(url);
        }
    }

    // ────────────────
    // DESCARGA + APERTURA
    // ────────────────
    async Task DownloadAndOpenPdfAsync(string url)
    {
        // Etiqueta "RR" o "ER" según el sufijo de la URL
        string baseName = Path.GetFileNameWithoutExtension(url);
				string extension = Path.GetExtension(url);
				// The tag depends only on the URL's file name, not on the option picked. For a URL
				// ending in guide_rr.pdf the base name ends in rr, so the tag is RR and the cached
				// name becomes "{Name} RR.pdf". Any other ending gives ER.
				string tag      =                            // etiqueta “RR” o “ER”
						baseName.EndsWith("RR", StringComparison.OrdinalIgnoreCase) ? "RR" : "ER";
				// Construye el nombre de archivo en caché
						string fileName =
							$"{Name} {tag}{extension}"; 
						
						string localPath = Path.Combine(FileSystem.CacheDirectory, fileName);

        // A cached copy is opened without any network call, so IsDownloading stays false on this
        // path.
        if (File.Exists(localPath))
        {

            IsDownloaded = true; // Marca que ya está descargado
            await Launcher.OpenAsync(new OpenFileRequest { File = new ReadOnlyFile(localPath) });
            return;
        }

        try
        {
            // IsDownloading is true only while the fetch, write and launch below run.
            IsDownloading = true;
						
            using var http = new HttpClient();
            var bytes = await http.GetByteArrayAsync(url);
            File.WriteAllBytes(localPath, bytes);
						
            IsDownloaded = true; // Marca que se descargó correctamente
						
            await Launcher.OpenAsync(new OpenFileRequest
            {
                File = new ReadOnlyFile(localPath)
            });
        }
        catch (Exception)
        {
            // Any failure in fetching, writing or launching lands here, and finally then clears
            // IsDownloading.
            await Application.Current.MainPage.DisplayAlert("Error","No fue posible descargar el archivo.","Aceptar");
        }
        finally { IsDownloading = false; }
    }

    // ────────────────
    // PropertyChanged helper
    // ────────────────
    void SetProperty<T>(ref T backing, T value, [CallerMemberName] string prop = "")
    {
        // Raises PropertyChanged only on a real change; CallerMemberName supplies the property
        // name, so setting rr raises "rr".
        if (EqualityComparer<T>.Default.Equals(backing, value)) return;
        backing = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
    }
}
