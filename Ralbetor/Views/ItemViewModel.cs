/*
 * Holds one list item's name and two PDF URLs, and offers a command that asks which of the two
 * PDFs to open. The chosen URL is saved in the app cache under a name built from Name, unless a
 * file with that name is already there, and is then opened with the system's file launcher.
 * IsDownloading and IsDownloaded track progress for the UI, and setting IsDownloaded also
 * recomputes BackgroundColor. Name should be set before a download, since it forms part of the
 * cached file name.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace Ralbetor.Views
{
    // ViewModel que contiene la información de cada elemento
    public class ItemViewModel : INotifyPropertyChanged
    {
        private string name;
        private string websiteUrl1;
        private string websiteUrl2;
        private bool isDownloading;
        private bool isDownloaded;
        private Color backgroundColor;

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public string WebsiteUrl1
        {
            get { return websiteUrl1; }
            set
            {
                websiteUrl1 = value;
                OnPropertyChanged(nameof(WebsiteUrl1));
            }
        }

        public string WebsiteUrl2
        {
            get { return websiteUrl2; }
            set
            {
                websiteUrl2 = value;
                OnPropertyChanged(nameof(WebsiteUrl2));
            }
        }

        public bool IsDownloading
        {
            get { return isDownloading; }
            set
            {
                isDownloading = value;
                OnPropertyChanged(nameof(IsDownloading));
            }
        }

        public bool IsDownloaded
        {
            get { return isDownloaded; }
            set
            {
                isDownloaded = value;
                OnPropertyChanged(nameof(IsDownloaded));
                // Recomputing the colour here keeps BackgroundColor in step with every change to
                // IsDownloaded, including the ones made during a download.
                UpdateBackgroundColor();
            }
        }

        public Color BackgroundColor
        {
            get { return backgroundColor; }
            set
            {
                backgroundColor = value;
                OnPropertyChanged(nameof(BackgroundColor));
            }
        }

        public System.Windows.Input.ICommand ShowDialogCommand { get; private set; }

        public ItemViewModel()
        {
            // The command is built without a CanExecute check, so it is always enabled and takes
            // no parameter.
            ShowDialogCommand = new Command(OnShowDialog);
        }

        private async void OnShowDialog()
        {
            // The result is compared with the exact option labels below, so any other result, such
            // as the cancel button, matches neither branch and nothing happens.
            string action = await Xamarin.Forms.Application.Current.MainPage.DisplayActionSheet("Elige:\nSe descargará un archivo PDF.", "Cancelar", null, "📝 Referencia Rápida", "🔶 Evidencias y Recomendaciones");

            if (action == "📝 Referencia Rápida")
            {
                // A blank or missing URL makes this option do nothing, with no message.
                if (!string.IsNullOrWhiteSpace(WebsiteUrl1))
                {
                    await DownloadAndOpenPDF(WebsiteUrl1);
                }
            }
            else if(action == "🔶 Evidencias y Recomendaciones")
            {
                if (!string.IsNullOrWhiteSpace(WebsiteUrl2))
                {
                    await DownloadAndOpenPDF(WebsiteUrl2);
                }
            }
        }

        private async Task DownloadAndOpenPDF(string url)
        {
            string originalFileName = Path.GetFileNameWithoutExtension(url);
            string extension = Path.GetExtension(url);
            // The suffix is RR only when the URL's file name ends in RR, and ER otherwise. For
            // example, Name "Item" with a URL ending in "docRR.pdf" gives "Item RR.pdf".
            string customFileName = $"{Name} {(originalFileName.EndsWith("RR") ? "RR" : "ER")}{extension}";
            string filePath = Path.Combine(FileSystem.CacheDirectory, customFileName);

            // A file already in the cache is opened without any network request.
            if (File.Exists(filePath))
            {
                IsDownloaded = true;
                await OpenPDF(filePath);
            }
            else
            {
                try
                {
                    // This is set before the request so the UI can show progress, and the finally
                    // block clears it.
                    IsDownloading = true;
                    using (HttpClient client = new HttpClient())
                    {
                        HttpResponseMessage response = await client.GetAsync(url);
                        // A non-success status writes no file and shows no alert.
                        if (response.IsSuccessStatusCode)
                        {
                            var fileBytes = await response.Content.ReadAsByteArrayAsync();
                            File.WriteAllBytes(filePath, fileBytes);
                            IsDownloaded = true;
                            // Opening happens inside the try block, so a failure to open the file
                            // is also caught and reported with the download error alert.
                            await OpenPDF(filePath);
                        }
                    }
                }
                catch (Exception)
                {
                    // Sin conexión o sin respuesta del servidor
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", "No fue posible descargar el archivo.", "Aceptar");
                }
                finally
                {
                    // This runs after success, after a non-success status and after an exception.
                    IsDownloading = false;
                }
            }
        }

        /// <summary>
        /// Passes the file to the operating system, which picks the app that shows it.
        /// </summary>
        private async Task OpenPDF(string filePath)
        {
            // Using Xamarin.Essentials for cross-platform file opening
            await Launcher.OpenAsync(new OpenFileRequest
            {
                File = new ReadOnlyFile(filePath)
            });
        }

        /// <summary>
        /// The colour is LightGreen once the item is downloaded, and Default otherwise.
        /// </summary>
        private void UpdateBackgroundColor()
        {
            // Cambia el color de fondo al descargar el PDF
            BackgroundColor = IsDownloaded ? Color.LightGreen : Color.Default;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the name only when none is given, but every setter here passes
        /// nameof explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
