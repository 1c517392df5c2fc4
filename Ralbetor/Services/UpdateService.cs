/*
 * Keeps local data files in step with a remote index: the constructor loads a metadata list of
 * file names and update times, and CheckForUpdatesAsync fetches index.json, queues files that are
 * unknown or newer remotely, downloads each through DownloadFileAsync, records the new times and
 * saves the list. ResolveLocalPath confines every written file to the app data directory. Dialogs
 * appear only when isManualCheck is true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;

namespace Ralbetor.Services
{
    public class UpdateService
    {
        /// <summary>
        /// File URLs are the base plus a file name joined by plain concatenation, so an overriding
        /// value needs a trailing slash.
        /// </summary>
        private readonly string RemoteBaseUrl = Environment.GetEnvironmentVariable("RALBETOR_DB_URL")
            ?? "https://nursing-data.example/db/";
        private string RemoteIndexUrl => RemoteBaseUrl + "index.json";
        private const string MetadataFileName = "metadata.json";

        private readonly string _localDataPath = Microsoft.Maui.Storage.FileSystem.AppDataDirectory;
        private List<LocalFileMetadata> _localMetadata;
        /// <summary>
        /// Static, so it blocks overlapping checks across all instances, including the fresh ones
        /// UpdateScheduler creates; a call made during a running check returns without doing
        /// anything.
        /// </summary>
        private static bool _isChecking = false;

        public UpdateService()
        {
            LoadLocalMetadata();
        }

        private void LoadLocalMetadata()
        {
            var metadataPath = Path.Combine(_localDataPath, MetadataFileName);
            if (File.Exists(metadataPath))
            {
                var json = File.ReadAllText(metadataPath);
                _localMetadata = JsonConvert.DeserializeObject<List<LocalFileMetadata>>(json);
            }
            else
            {
                _localMetadata = new List<LocalFileMetadata>();
            }
        }

        private void SaveLocalMetadata()
        {
            var metadataPath = Path.Combine(_localDataPath, MetadataFileName);
            var json = JsonConvert.SerializeObject(_localMetadata, Newtonsoft.Json.Formatting.Indented);
            File.WriteAllText(metadataPath, json);
        }

        public async Task CheckForUpdatesAsync(bool isManualCheck = false, bool isInitialDownload = false)
        {
            if (_isChecking) return; 
            _isChecking = true;

            try
            {
                using (var client = new HttpClient())
                {
                    var jsonString = await client.GetStringAsync(RemoteIndexUrl);
                    var remoteFiles = JsonConvert.DeserializeObject<List<RemoteFileInfo>>(jsonString);
                    var filesToUpdate = new List<RemoteFileInfo>();

                    foreach (var remoteFile in remoteFiles)
                    {
                        var localFile = _localMetadata.FirstOrDefault(f => f.Filename == remoteFile.Filename);
                        // Queued when the file has no local entry or its remote LastModified is
                        // later than the stored LastUpdated; equal times count as current.
                        if (localFile == null || remoteFile.LastModified > localFile.LastUpdated)
                        {
                            filesToUpdate.Add(remoteFile);
                        }
                    }

                    bool updated = false;
                    if (filesToUpdate.Any())
                    {
                        bool answer = true;
                        // Only a manual, non-initial check asks first; automatic checks and the
                        // initial download proceed as if the user said yes.
                        if (!isInitialDownload && isManualCheck) 
                        {
                                answer = await Application.Current.MainPage.DisplayAlert(
                                "Actualización disponible",
                                "Hay nuevas bases de datos disponibles. ¿Deseas descargarlas ahora?",
                                "Sí", "Después");
                        }

                        // Returning here still runs finally, which clears the guard; nothing is
                        // downloaded and the metadata stays as it was.
                        if (!answer) 
                            return;
                        

                        foreach (var file in filesToUpdate)
                        {
                            // A failed download records no timestamp, so the next check tries the
                            // file again.
                            if (!await DownloadFileAsync(file.Filename))
                                continue;
                            var localFile = _localMetadata.FirstOrDefault(f => f.Filename == file.Filename);
                            if (localFile != null)
                            {
                                localFile.LastUpdated = file.LastModified;
                            }
                            else
                            {
                                _localMetadata.Add(new LocalFileMetadata { Filename = file.Filename, LastUpdated = file.LastModified });
                            }
                        }

                        // updated becomes true once any file was queued, whatever the individual
                        // download results were.
                        SaveLocalMetadata();
                        updated = true;
                    }

                    
                    // With files queued, a manual check shows the initial-download or update
                    // message depending on isInitialDownload; with nothing queued, it offers to
                    // fetch everything again.
                    if (isManualCheck && updated && isInitialDownload)
                        await Application.Current.MainPage.DisplayAlert("Listo", "Se han descargado las bases de datos iniciales.", "OK");
                    else if(isManualCheck && updated)
                        await Application.Current.MainPage.DisplayAlert("Actualización", "Se han actualizado los datos.", "OK");
                    else if (isManualCheck && !updated)
                    {
                        var redownload = await Application.Current.MainPage.DisplayAlert(
                            "Actualización",
                            "No existen actualizaciones nuevas en las bases de datos. ¿Deseas descargar nuevamente por si hubo un error anterior?",
                            "Descargar nuevamente", "Cancelar");

                        if (redownload)
                        {
                            // Fetches every file in the index, ignoring each result and leaving
                            // the metadata untouched.
                            foreach (var file in remoteFiles)
                            {
                                    await DownloadFileAsync(file.Filename);
                            }

                            await Application.Current.MainPage.DisplayAlert("Actualización", "Se han vuelto a descargar todas las bases de datos.", "OK");
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                // Failures fetching or parsing the index end here; an automatic check reports them
                // only on the console.
                Console.WriteLine("Error al verificar actualizaciones: " + ex.Message);
                if (isManualCheck)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "No se pudo verificar actualizaciones.", "OK");
                }
            }
            finally
            {
                _isChecking = false;
            }
        }


        /// <summary>
        /// Errors are logged and swallowed; the result tells the caller whether the file was saved.
        /// </summary>
        private async Task<bool> DownloadFileAsync(string filename)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    string url = RemoteBaseUrl + filename;
                    // The file is fully read before writing, so a failed request leaves the
                    // earlier local copy as it was.
                    var fileBytes = await client.GetByteArrayAsync(url);
                    // Resolved inside the try, so a rejected name counts as a failed download
                    // instead of reaching the caller.
                    var filePath = ResolveLocalPath(filename);
                    await File.WriteAllBytesAsync(filePath, fileBytes);
                }
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error al descargar el archivo {filename}: {ex.Message}");
                return false;
            }
        }

        private string ResolveLocalPath(string filename)
        {
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(_localDataPath) ? "." : _localDataPath);
            // The trailing separator makes the prefix test exact: with base /data, a path /data2/x
            // would pass a bare StartsWith but fails against /data/.
            var baseWithSeparator = basePath.EndsWith(Path.DirectorySeparatorChar) ? basePath : basePath + Path.DirectorySeparatorChar;
            // GetFullPath resolves ".." segments and Combine lets a rooted name replace the base,
            // so names like "../x" or an absolute path end up outside and are rejected.
            var fullPath = Path.GetFullPath(Path.Combine(basePath, filename));
            if (!fullPath.StartsWith(baseWithSeparator, StringComparison.Ordinal))
                throw new IOException($"Ruta de archivo no válida: {filename}");
            return fullPath;
        }
    }
}
