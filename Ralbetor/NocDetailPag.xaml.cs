/*
 * Shows the details of one record picked by its code. On construction, the page reads an encrypted
 * JSON file from app data and decrypts it with a fixed key through CryptoHelper. It then
 * deserializes a NocDetail list and binds the first entry whose code matches. A missing file or
 * any thrown error ends in an alert, and no match leaves the page unbound.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Ralbetor.Helpers;
using Ralbetor.Models;

namespace Ralbetor;

public partial class NocDetailPag : ContentPage
{
    public NocDetailPag(string nocCode)
    {
        InitializeComponent();
        // The async void load is not awaited, so the constructor returns before any binding
        // happens.
        LoadNocDetail(nocCode);
    }

    async void LoadNocDetail(string nocCode)
    {
        try
        {
            string filePath = Path.Combine(FileSystem.AppDataDirectory, "nsistemoc.json.enc");

            if (!File.Exists(filePath))
            {
                await DisplayAlert("Error", "No se encontró el archivo 'nsistemoc.json.enc' en almacenamiento local.", "OK");
                return;
            }

            string encryptedContent = File.ReadAllText(filePath);

            const string AesKey = "REPLACE_WITH_32_CHAR_AES_KEY_000";

            string decryptedContent = CryptoHelper.DecryptAesFromBase64
                (
                    encryptedContent,
                    AesKey
                );

            var nocList = JsonSerializer.Deserialize<List<NocDetail>>(decryptedContent);
            // Ordinal equality means case must match exactly, and with duplicates the first in
            // file order wins. A JSON null list throws here and ends in the catch.
            var nocDetail = nocList.FirstOrDefault(d => d.code == nocCode);

            if (nocDetail != null)
            {
                this.BindingContext = nocDetail;
                // The section is hidden only when both fields are empty or whitespace.
                if (string.IsNullOrWhiteSpace(nocDetail.indicadores2) && string.IsNullOrWhiteSpace(nocDetail.escala2))
                {
                    Escala2Section.IsVisible = false;
                }
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("Error al cargar detalle NOC: " + ex.Message);
            await DisplayAlert("Error", "No se pudo cargar el detalle del resultado esperado.", "OK");
        }
    }
}
