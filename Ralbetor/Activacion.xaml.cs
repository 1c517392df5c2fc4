/*
 * Runs a page where a user enters their name, a payment amount and an approximate time, then looks
 * up that payment on a remote portal and activates access for the identifier stored on the device.
 * Field events tidy the input and call ValidateForm, which enables the submit button only when
 * every field passes. OnSubmitClicked either sends a student amount straight to review, or queries
 * the portal up to five times and activates the record it finds. If the lookup keeps failing, it
 * falls back to a review request limited to once per 15 days and grants one day of access.
 * Preferences hold the saved name and the last review time, and two files in the app data folder
 * hold the identifier and the end date.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Text;
using System.IO;
using Microsoft.Maui.Devices;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;
using Microsoft.Maui;
using System.Linq;

namespace Ralbetor
{
   public partial class Activacion : ContentPage
   {
      /// <summary>
      /// Preferences key for the remembered name, read by LoadSavedName and written or removed by
      /// SaveUserName.
      /// </summary>
      private const string NameKey = "SavedUserName";
      /// <summary>
      /// Preferences key holding the UTC ticks of the last successful review request, used to
      /// enforce the 15-day window.
      /// </summary>
      private const string NoEncontradosKey = "NoEncontradosDateKey";
      /// <summary>
      /// Base address for every portal call, taken from the environment when it is set. Paths such
      /// as "1/concretacion.php" are appended directly, so the value must end with a slash.
      /// </summary>
      private readonly string PortalUrl = Environment.GetEnvironmentVariable("RALBETOR_PORTAL_URL")
         ?? "https://portal.example/";

      /// <summary>
      /// Re-entry guard for OnSubmitClicked, which is async void and could otherwise start a second
      /// search while the first is still awaiting.
      /// </summary>
      private bool _isSearching = false;
      /// <summary>
      /// 10485760 bytes is 10 × 1024 × 1024, which matches the "10 MB" limit shown to the user.
      /// </summary>
      private long _fileSizeLimit = 10485760L;
      /// <summary>
      /// Set only by ShowLeyenda, for the amounts 120 and 250. It makes ValidateForm require a
      /// proof file and sends the submit down the review path.
      /// </summary>
      private bool _isStudentQuantity = false;
      /// <summary>
      /// Proof file the user picked. It is kept as a FileResult rather than a stream so the upload
      /// can reopen it later.
      /// </summary>
      private FileResult _selectedFileResult = null;

      public Activacion()
      {
         InitializeComponent();
         // Pickers must be filled before any saved state or handlers refer to their items.
         InitializeTimePickers();
         LoadSavedName();

         //     Etiqueta más corta y letra más pequeña
         CargarComprobanteButton.Text = "Comprobante estudiante";
         CargarComprobanteButton.FontSize = 14;
         // Margen entre el botón y el texto “12 meses (Estudiante)”
         CargarComprobanteButton.Margin = new Thickness(10);
         CargarComprobanteButton.Padding = new Thickness(5);

         CargarComprobanteButton.BackgroundColor = Colors.LightGray;
         CargarComprobanteButton.TextColor = Colors.Black;
         SubmitButton.IsEnabled = false;

         // Each handler normalises its field before ValidateForm runs, so validation sees the
         // cleaned text. For quantity, ShowLeyenda also sets _isStudentQuantity before
         // ValidateForm reads it.
         NameEntry.Unfocused += (s, e) => { OnNameEntryUnfocused(s, e); ValidateForm(); };
         QuantityEntry.Unfocused += (s, e) => { OnQuantityEntryUnfocused(s, e); ValidateForm(); };
         HourPicker.SelectedIndexChanged += (s, e) => { OnHourPickerSelectedIndexChanged(s, e); ValidateForm(); };
         // The minute picker only affects validity, so it gets no separate handler.
         MinutePicker.SelectedIndexChanged += (s, e) => { ValidateForm(); };
      }

      private void InitializeTimePickers()
      {
         // Items are zero-padded, "00" to "23" and "00" to "59". OnHourPickerSelectedIndexChanged
         // parses them back, and OnSubmitClicked concatenates them into "HH:mm".
         for (int i = 0; i < 24; i++)
            HourPicker.Items.Add(i.ToString("D2"));
         for (int i = 0; i < 60; i++)
            MinutePicker.Items.Add(i.ToString("D2"));
      }

      private void LoadSavedName()
      {
         // A stored name is restored only when it is non-empty, and the checkbox is ticked so a
         // later submit keeps saving it.
         if (Preferences.ContainsKey(NameKey))
         {
            string savedName = Preferences.Get(NameKey, string.Empty);
            if (!string.IsNullOrEmpty(savedName))
            {
               NameEntry.Text = savedName;
               SaveNameCheckBox.IsChecked = true;
            }
         }
      }

      /// <summary>
      /// Called at the start of every submit, before validation runs. An unchecked box erases any
      /// stored name, and an empty name leaves the previous value in place.
      /// </summary>
      private void SaveUserName()
      {
         if (SaveNameCheckBox.IsChecked)
         {
            string name = NameEntry.Text?.Trim();
            if (!string.IsNullOrEmpty(name))
               Preferences.Set(NameKey, name);
         }
         else
         {
            Preferences.Remove(NameKey);
         }
      }

      private void OnNameEntryUnfocused(object sender, FocusEventArgs e)
      {
         // Worked example: "José  M. Pérez" becomes "José M. Pérez" after spaces collapse, then
         // "José M Pérez" after dots are removed. Stripping diacritics gives "Jose M Perez", and
         // lowercasing gives "jose m perez".
         string name = NameEntry.Text?.Trim();
         if (!string.IsNullOrEmpty(name))
         {
            name = Regex.Replace(name, @"\s+", " ");
            name = name.Replace(".", "");
            // FormD splits accented letters into a base letter plus combining marks. Dropping the
            // NonSpacingMark characters removes the accents, so ñ becomes n as well.
            string normalized = name.Normalize(NormalizationForm.FormD);
            StringBuilder sb = new StringBuilder();
            foreach (char c in normalized)
               if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                  sb.Append(c);
            name = sb.ToString().Normalize(NormalizationForm.FormC).ToLower();
            NameEntry.Text = name;
         }
      }

      private void OnHourPickerSelectedIndexChanged(object sender, EventArgs e)
      {
         if (HourPicker.SelectedIndex == -1)
            return;
         // Items are "00".."23", so an hour of 13 shows "Pm" and 11 shows "Am".
         int hour = int.Parse(HourPicker.Items[HourPicker.SelectedIndex]);
         AmPmLabel.Text = (hour < 12) ? "Am" : "Pm";
      }

      private void OnQuantityEntryUnfocused(object sender, FocusEventArgs e)
      {
         string quantityText = QuantityEntry.Text?.Trim();
         if (string.IsNullOrEmpty(quantityText))
            return;
         // The amount is reformatted to a canonical form: "26.0" becomes "26" and "26.50" becomes
         // "26.5". Text that does not parse is left as typed, and the legend is not refreshed.
         if (decimal.TryParse(quantityText, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal quantity))
         {
            if (quantity == Math.Floor(quantity))
               QuantityEntry.Text = quantity.ToString("0", CultureInfo.InvariantCulture);
            else
               QuantityEntry.Text = quantity.ToString("0.##", CultureInfo.InvariantCulture);
            ShowLeyenda(quantity);
         }
      }

      /// <summary>
      /// Maps an amount to the access period it buys. The label, the proof button and the student
      /// flag are reset first, so a previous result never lingers.
      /// </summary>
      private void ShowLeyenda(decimal qty)
      {
         LeyendaLabel.IsVisible = false;
         LeyendaLabel.TextColor = Colors.Green;
         LeyendaLabel.FormattedText = null;

         CargarComprobanteButton.IsVisible = false;
         _isStudentQuantity = false;

         // Zero or negative amounts show nothing. ValidateForm separately rejects anything below
         // 13.
         if (qty <= 0)
         {
            return;
         }
         if (qty < 13)
         {
            LeyendaLabel.TextColor = Colors.Red;
            LeyendaLabel.Text = "Cantidad no válida";
            LeyendaLabel.IsVisible = true;
            return;
         }
         // The exact amounts 150, 300, 120 and 250 are fixed plans and are tested before the
         // general rule for multiples of 26.
         if (qty == 150)
         {
            LeyendaLabel.Text = "6 meses";
            LeyendaLabel.IsVisible = true;
            return;
         }
         if (qty == 300)
         {
            LeyendaLabel.Text = "12 meses";
            LeyendaLabel.IsVisible = true;
            return;
         }
         // Only the student amounts reveal the proof button and set _isStudentQuantity.
         if (qty == 120)
         {
            LeyendaLabel.FormattedText = GetEstudianteFormattedString("6 meses");
            LeyendaLabel.IsVisible = true;
            CargarComprobanteButton.IsVisible = true;
            _isStudentQuantity = true;
            return;
         }
         if (qty == 250)
         {
            LeyendaLabel.FormattedText = GetEstudianteFormattedString("12 meses");
            LeyendaLabel.IsVisible = true;
            CargarComprobanteButton.IsVisible = true;
            _isStudentQuantity = true;
            return;
         }
         // Each multiple of 26 buys one month per 26. For example, 78 shows three months.
         if ((qty % 26) == 0 && qty >= 26)
         {
            decimal months = qty / 26;
            LeyendaLabel.Text = months == 1 ? "1 mes" : $"{months} meses";
            LeyendaLabel.IsVisible = true;
            return;
         }
         // Any other amount of 26 or more counts as one month. For example, 40 or 52.5 shows "1
         // mes".
         if (qty >= 26)
         {
            LeyendaLabel.Text = "1 mes";
            LeyendaLabel.IsVisible = true;
            return;
         }
         // Amounts from 13 up to 26 count as 15 days. For example, 20 or 13.5 shows "15 días".
         if (qty >= 13 && qty < 26)
         {
            LeyendaLabel.Text = "15 días";
            LeyendaLabel.IsVisible = true;
            return;
         }
      }

      /// <summary>
      /// Builds the legend from two spans, the period in normal type and "(Estudiante)" in italics.
      /// </summary>
      private FormattedString GetEstudianteFormattedString(string baseText)
      {
         return new FormattedString
         {
            Spans =
      {
         new Span { Text = baseText + " ", FontAttributes = FontAttributes.None },
         new Span { Text = "(Estudiante)", FontAttributes = FontAttributes.Italic }
      }
         };
      }

      private async void OnSubmitClicked(object sender, System.EventArgs e)
      {
         if (_isSearching)
            return;
         // From here, every exit path must call EndSearch, or the fields stay locked and later
         // taps are ignored.
         _isSearching = true;
         LoadingIndicator.IsVisible = true;
         ErrorMessage.IsVisible = false;
         LockFields(true);
         SaveUserName();

         string name = NameEntry.Text?.Trim();
         // Runs of whitespace are collapsed again here because the text may not have gone through
         // the unfocus handler.
         name = Regex.Replace(name ?? "", @"\s+", " ");
         if (string.IsNullOrEmpty(name) || !IsValidName(name))
         {
            ErrorMessage.Text = "El nombre debe contener al menos 1 nombre y 2 apellidos.";
            ErrorMessage.IsVisible = true;
            EndSearch();
            return;
         }
         string quantity = QuantityEntry.Text?.Trim();
         if (string.IsNullOrEmpty(quantity))
         {
            ErrorMessage.Text = "La cantidad es requerida.";
            ErrorMessage.IsVisible = true;
            EndSearch();
            return;
         }
         string hour = HourPicker.SelectedItem?.ToString();
         string minute = MinutePicker.SelectedItem?.ToString();
         if (string.IsNullOrEmpty(hour) || string.IsNullOrEmpty(minute))
         {
            ErrorMessage.Text = "Debe seleccionar una hora y minutos válidos.";
            ErrorMessage.IsVisible = true;
            EndSearch();
            return;
         }
         // Items are zero-padded, so for example hour "09" and minute "05" give "09:05".
         string approxTime = hour + ":" + minute;
         // Without the device identifier neither activation nor the upload file name can be built,
         // so submit stops here.
         string identifier = await ReadIdentifierAsync();
         if (string.IsNullOrEmpty(identifier))
         {
            ErrorMessage.Text = "No se pudo leer el identificador.";
            ErrorMessage.IsVisible = true;
            EndSearch();
            return;
         }

         // Student amounts skip the payment lookup entirely and go straight to a review request,
         // still limited to one every 15 days.
         if (_isStudentQuantity)
         {
            if (IsNoEncontradosCalledRecently())
            {
               ShowHelpButton(true);
               await DisplayAlert("Aviso", "Ya se solicitó revisión hace menos de 15 días. Para evitar abusos, no se puede volver a solicitar. Se abrirá la ayuda por WhatsApp.", "Aceptar");
               EndSearch();
               return;
            }
            // The cooldown is recorded and one day of access granted only after the server accepts
            // the request. An upload failure afterwards is reported, but the day of access stays.
            bool success = await CallNoEncontradosApi(name, quantity, approxTime);
            if (success)
            {
               SaveNoEncontradosDate();
               await AssignOneDayAccessAsync();
               if (_selectedFileResult != null)
               {
                  string nameNoSpaces = name.Replace(" ", "_");
                  string ext = Path.GetExtension(_selectedFileResult.FullPath).ToLowerInvariant();
                  // Builds the upload name. For example, "juan perez lopez", identifier X and
                  // ".pdf" give "juan_perez_lopez-X.pdf".
                  string fileNameForServer = nameNoSpaces + "-" + identifier + ext;
                  bool uploaded = await UploadFileToServer(_selectedFileResult, fileNameForServer);
                  if (!uploaded)
                     await DisplayAlert("Error", "No se pudo subir el comprobante de estudiante. Por favor contacta soporte.", "OK");
               }
               await DisplayAlert("Estudiante", "Se habilitó 1 día mientras se revisa tu comprobante de estudios. Gracias.", "Aceptar");
               EndSearch();
               await Navigation.PopAsync();
               return;
            }
            else
            {
               ErrorMessage.Text = "No se pudo enviar la información al servidor (noecontrados).";
               ErrorMessage.IsVisible = true;
               EndSearch();
               return;
            }
         }

         // Up to five lookups are made, with a ten-second visible countdown between them, so a run
         // that fails every time waits about 40 seconds in total.
         int maxAttempts = 5;
         int currentAttempt = 0;
         bool found = false;
         while (currentAttempt < maxAttempts)
         {
            try
            {
               string url = $"{PortalUrl}1/concretacion.php?name={Uri.EscapeDataString(name)}&quantity={Uri.EscapeDataString(quantity)}&approxTime={Uri.EscapeDataString(approxTime)}";
               using (HttpClient client = new HttpClient())
               {
                  // A new HttpClient is created and disposed on each attempt.
                  HttpResponseMessage response = await client.GetAsync(url);
                  if (response.IsSuccessStatusCode)
                  {
                     string jsonResponse = await response.Content.ReadAsStringAsync();
                     // A reply with "id" means the payment was found. A reply with "error" shows
                     // the server's text and still counts as a failed attempt, so the loop
                     // retries.
                     var result = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonResponse);
                     if (result.ContainsKey("id"))
                     {
                        // NO resetear _isSearching aquí:
                        string id = result["id"];
                        await ActivateRecordAsync(id, quantity, identifier);
                        // found is set whether or not ActivateRecordAsync succeeds, so the review
                        // fallback below never runs once an id has been returned.
                        found = true;
                        break;
                     }
                     else if (result.ContainsKey("error"))
                     {
                        ErrorMessage.Text = result["error"];
                        ErrorMessage.IsVisible = true;
                     }
                  }
                  else
                  {
                     ErrorMessage.Text = "Error al contactar con el servidor.";
                     ErrorMessage.IsVisible = true;
                  }
               }
            }
            catch (Exception ex)
            {
               // Network and parsing errors are shown to the user and then retried like any other
               // failed attempt.
               ErrorMessage.Text = "Error: " + ex.Message;
               ErrorMessage.IsVisible = true;
            }
            if (found)
               break;
            currentAttempt++;
            if (currentAttempt < maxAttempts)
            {
               // The countdown reuses ErrorMessage and overwrites whatever error the failed
               // attempt showed.
               for (int i = 10; i > 0; i--)
               {
                  ErrorMessage.Text = $"Intentando de nuevo en {i} segundos...";
                  await Task.Delay(1000);
               }
            }
         }
         // Once all attempts fail, a review request is sent if none was made in the last 15 days.
         // Otherwise the user is steered to WhatsApp help.
         if (!found && currentAttempt >= maxAttempts)
         {
            if (!IsNoEncontradosCalledRecently())
            {
               bool success = await CallNoEncontradosApi(name, quantity, approxTime);
               if (success)
               {
                  SaveNoEncontradosDate();
                  await AssignOneDayAccessAsync();
                  // _isStudentQuantity is always false at this point, because student amounts
                  // returned earlier, so this upload branch is not reached from the shown flow.
                  if (_selectedFileResult != null && _isStudentQuantity)
                  {
                     string nameNoSpaces = name.Replace(" ", "_");
                     string ext = Path.GetExtension(_selectedFileResult.FullPath).ToLowerInvariant();
                     string fileNameForServer = nameNoSpaces + "-" + identifier + ext;
                     bool uploaded = await UploadFileToServer(_selectedFileResult, fileNameForServer);
                     if (!uploaded)
                        await DisplayAlert("Error", "No se pudo subir el comprobante. Por favor contacta soporte.", "OK");
                  }
                  await DisplayAlert("Sin registro", "No se pudo encontrar tu pago, pero se habilitó temporalmente 1 día mientras se revisa tu información.", "Aceptar");
                  EndSearch();
                  await Navigation.PopAsync();
                  return;
               }
               else
               {
                  ErrorMessage.Text = "No se pudo enviar la información de 'no encontrado'.";
                  ErrorMessage.IsVisible = true;
               }
            }
            else
            {
               ShowHelpButton(true);
               await DisplayAlert("Aviso", "Ya se solicitó revisión hace menos de 15 días. Por favor, contacta por WhatsApp.", "Aceptar");
            }
         }
         EndSearch();
      }

      /// <summary>
      /// Enables or disables the input controls and the submit button together.
      /// </summary>
      private void LockFields(bool isLocked)
      {
         NameEntry.IsEnabled = !isLocked;
         QuantityEntry.IsEnabled = !isLocked;
         HourPicker.IsEnabled = !isLocked;
         MinutePicker.IsEnabled = !isLocked;
         CargarComprobanteButton.IsEnabled = !isLocked;
         SubmitButton.IsEnabled = (!isLocked) && (!isLocked);
      }

      /// <summary>
      /// Shows the help button and, when asked, offers to open WhatsApp with the form data. Callers
      /// do not await it, so its prompt can appear alongside their own alerts.
      /// </summary>
      private async void ShowHelpButton(bool forceShowWhatsApp = false)
      {
         HelpButton.IsVisible = true;
         if (forceShowWhatsApp)
         {
            bool respuesta = await DisplayAlert("Contacto",
                "¿Deseas abrir WhatsApp para solicitar apoyo con tu pago?", "Sí", "No");
            if (respuesta)
               OnWhatsAppClicked(null, null);
         }
      }

      /// <summary>
      /// The message repeats the current field values and the stored identifier so support can
      /// locate the deposit. A failure to open the link is only logged.
      /// </summary>
      private async void OnWhatsAppClicked(object sender, EventArgs e)
      {
         string phoneNumber = "+520000000000";
         string name = NameEntry.Text?.Trim();
         string quantity = QuantityEntry.Text?.Trim();
         string hour = HourPicker.SelectedItem?.ToString();
         string minute = MinutePicker.SelectedItem?.ToString();
         string identifier = await ReadIdentifierAsync();
         string message = $"¡Hola! Necesito ayuda buscando mi depósito.\n*Nombre:* {name}\n*Cantidad:* {quantity}\n*Hora:* {hour}:{minute}\n*Identificador:* {identifier}";
         bool answer = await DisplayAlert("Contacto",
             "⚠️ Puede tomar algunas horas en contestar. Estás accediendo a WhatsApp para solicitar apoyo con tu pago.",
             "Aceptar", "Cancelar");
         if (answer)
         {
            try
            {
               // The message is URL-escaped because it contains line breaks, asterisks and
               // accented characters.
               string url = $"https://api.whatsapp.com/send?phone={phoneNumber}&text={Uri.EscapeDataString(message)}";
               await Launcher.OpenAsync(url);
            }
            catch (Exception ex)
            {
               Console.WriteLine("Error al abrir WhatsApp: " + ex.Message);
            }
         }
      }

      /// <summary>
      /// Returns the whole text of the identifier file. It returns null when the file is missing or
      /// cannot be read, and callers treat null as a blocking error.
      /// </summary>
      private async Task<string> ReadIdentifierAsync()
      {
         try
         {
            string filePath = Path.Combine(FileSystem.AppDataDirectory, "dimagio.ocx");
            if (File.Exists(filePath))
               return await File.ReadAllTextAsync(filePath);
         }
         catch (Exception ex)
         {
            Console.WriteLine("Error al leer el identificador: " + ex.Message);
         }
         return null;
      }

      /// <summary>
      /// Asks the portal to activate the found record for this identifier. On a "message" reply it
      /// stores the end date, confirms to the user and leaves the page. On an "error" reply it
      /// shows the server's text.
      /// </summary>
      private async Task ActivateRecordAsync(string id, string quantity, string identifier)
      {
         try
         {
            string url = $"{PortalUrl}1/activaapp.php?id={id}&quantity={quantity}&identifier={identifier}";
            using (HttpClient client = new HttpClient())
            {
               HttpResponseMessage response = await client.GetAsync(url);
               string jsonResponse = await response.Content.ReadAsStringAsync();
               var result = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonResponse);
               if (result.ContainsKey("message"))
               {
                  string successMessage = result["message"];
                  string endDate = result.ContainsKey("end_date") ? result["end_date"] : null;
                  if (!string.IsNullOrEmpty(endDate))
                  {
                     // The server sends dates as yyyy-MM-dd, and they are stored as dd/MM/yyyy,
                     // the same format AssignOneDayAccessAsync writes. A different format throws
                     // and lands in the catch below.
                     string formattedDate = DateTime.ParseExact(endDate, "yyyy-MM-dd", null).ToString("dd/MM/yyyy");
                     await SaveEndDateAsync(formattedDate);
                  }
                  await DisplayAlert("Éxito", $"{successMessage}\nSe ha activado el identificador: {identifier}\nVigencia al: {endDate}", "Aceptar");
                  _isSearching = false;
                  await Navigation.PopAsync();
               }
               else if (result.ContainsKey("error"))
               {
                  ErrorMessage.Text = result["error"];
                  ErrorMessage.IsVisible = true;
               }
            }
         }
         catch (Exception ex)
         {
            Console.WriteLine("Error al activar el registro: " + ex.Message);
            ErrorMessage.Text = "Error al activar el registro.";
            ErrorMessage.IsVisible = true;
         }
      }

      /// <summary>
      /// Overwrites the end-date file with the given text. Write errors are only logged, so callers
      /// carry on as if the date was saved.
      /// </summary>
      private async Task SaveEndDateAsync(string endDate)
      {
         try
         {
            string filePath = Path.Combine(FileSystem.AppDataDirectory, "dominios.obs");
            await File.WriteAllTextAsync(filePath, endDate);
            Console.WriteLine("Fecha de finalización guardada: " + endDate);
         }
         catch (Exception ex)
         {
            Console.WriteLine("Error al guardar la fecha: " + ex.Message);
         }
      }

      /// <summary>
      /// Requires at least three words, each at least two letters long and made only of Latin
      /// letters with Spanish accents or ñ. For example, "jose m perez" fails because "m" is one
      /// letter, and "ana lopez" fails because it has only two words.
      /// </summary>
      private bool IsValidName(string name)
      {
         string[] words = name.Split(' ', StringSplitOptions.RemoveEmptyEntries);
         if (words.Length < 3)
            return false;
         foreach (string word in words)
         {
            if (word.Length < 2 || !Regex.IsMatch(word, "^[a-zA-ZáéíóúÁÉÍÓÚñÑ]+$"))
               return false;
         }
         return true;
      }

      /// <summary>
      /// Lets the user pick a proof image or PDF, checks its type and size, and keeps it for the
      /// submit. Cancelling or being rejected returns before ValidateForm, so the button state is
      /// left unchanged.
      /// </summary>
      private async void OnCargarComprobanteClicked(object sender, EventArgs e)
      {
         try
         {
            var pickOptions = new PickOptions
            {
               FileTypes = new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>>
               {
                  { DevicePlatform.iOS, new[] { "public.image", "public.png", "public.jpeg", "com.adobe.pdf" } },
                  { DevicePlatform.Android, new[] { "image/*", "application/pdf" } },
                  { DevicePlatform.WinUI, new[] { ".jpg", ".jpeg", ".png", ".pdf" } }
               }),
               PickerTitle = "Selecciona tu comprobante (imágenes o PDF)"
            };
            var fileResult = await FilePicker.PickAsync(pickOptions);
            if (fileResult == null)
               return;
            // The extension is checked again after picking, so only .jpg, .jpeg, .png and .pdf are
            // accepted whatever each platform's picker filter allows.
            string extension = Path.GetExtension(fileResult.FullPath).ToLowerInvariant();
            if (!new[] { ".jpg", ".jpeg", ".png", ".pdf" }.Contains(extension))
            {
               await DisplayAlert("Error", "Formato no permitido. Debe ser imagen (.jpg, .png) o PDF.", "OK");
               return;
            }
            // The stream is opened only to measure its length and is disposed at once. The upload
            // opens the file again later.
            using (var stream = await fileResult.OpenReadAsync())
            {
               if (stream.Length > _fileSizeLimit)
               {
                  await DisplayAlert("Error", "El archivo excede los 10 MB permitidos.", "OK");
                  return;
               }
            }
            _selectedFileResult = fileResult;
            await DisplayAlert("Comprobante", "Documento listo para ser enviado al presionar 'Buscar pago'.", "OK");
         }
         catch (Exception ex)
         {
            await DisplayAlert("Error", "Ocurrió un error: " + ex.Message, "OK");
         }
         ValidateForm();
      }

      /// <summary>
      /// Posts the file as multipart form data in the field "fileToUpload" under the given name. It
      /// returns true only on a success status, and exceptions are logged and return false.
      /// </summary>
      private async Task<bool> UploadFileToServer(FileResult fileResult, string newFileName)
      {
         try
         {
            using (var httpClient = new HttpClient())
            using (var content = new MultipartFormDataContent())
            {
               var streamContent = new StreamContent(await fileResult.OpenReadAsync());
               content.Add(streamContent, "fileToUpload", newFileName);
               string url = PortalUrl + "1/documentosporrevisar/upload.php";
               var response = await httpClient.PostAsync(url, content);
               if (response.IsSuccessStatusCode)
                  return true;
            }
         }
         catch (Exception ex)
         {
            Console.WriteLine("Error subiendo archivo: " + ex.Message);
         }
         return false;
      }

      /// <summary>
      /// Sends name, amount and time as a review request. Any success status counts as accepted,
      /// and exceptions return false.
      /// </summary>
      private async Task<bool> CallNoEncontradosApi(string name, string quantity, string approxTime)
      {
         try
         {
            string url = $"{PortalUrl}1/documentosporrevisar/noecontrados.php?name={Uri.EscapeDataString(name)}&quantity={Uri.EscapeDataString(quantity)}&hour={Uri.EscapeDataString(approxTime)}";
            using (var client = new HttpClient())
            {
               HttpResponseMessage response = await client.GetAsync(url);
               return response.IsSuccessStatusCode;
            }
         }
         catch (Exception ex)
         {
            Console.WriteLine("Error en noecontrados: " + ex.Message);
            return false;
         }
      }

      /// <summary>
      /// True only when a stored timestamp exists, is positive and is less than 15 days old. For
      /// example, a request made 14.9 days ago blocks a new one, and one made 15 days ago does not.
      /// </summary>
      private bool IsNoEncontradosCalledRecently()
      {
         if (Preferences.ContainsKey(NoEncontradosKey))
         {
            long ticksValue = Preferences.Get(NoEncontradosKey, 0L);
            if (ticksValue <= 0)
               return false;
            // The value is read back as UTC because SaveNoEncontradosDate stores DateTime.UtcNow
            // ticks.
            DateTime last = new DateTime(ticksValue, DateTimeKind.Utc);
            if ((DateTime.UtcNow - last).TotalDays < 15)
               return true;
         }
         return false;
      }

      private void SaveNoEncontradosDate()
      {
         long ticks = DateTime.UtcNow.Ticks;
         Preferences.Set(NoEncontradosKey, ticks);
      }

      private async Task AssignOneDayAccessAsync()
      {
         // En lugar de llamar a un PHP, simplemente marcamos en local que la suscripción vence 1 día después.
         DateTime tomorrow = DateTime.Now.AddDays(1);
         // Formateamos la fecha a "dd/MM/yyyy" para que concuerde con tu app
         string endDateStr = tomorrow.ToString("dd/MM/yyyy");
         // Usamos la función para guardar la fecha de finalización localmente
         await SaveEndDateAsync(endDateStr);
      }


      /// <summary>
      /// Releases the submit guard and unlocks the fields. Unlocking also turns the submit button
      /// back on without calling ValidateForm.
      /// </summary>
      private void EndSearch()
      {
         _isSearching = false;
         LoadingIndicator.IsVisible = false;
         LockFields(false);
      }

      /// <summary>
      /// The submit button is enabled only when the name has three valid words and the amount
      /// parses to at least 13. An hour and a minute must also be chosen, and student amounts need
      /// a picked proof file.
      /// </summary>
      private void ValidateForm()
      {
         string name = NameEntry.Text?.Trim();
         bool isNameValid = !string.IsNullOrEmpty(name) && IsValidName(name);
         bool isQuantityValid = false;
         // If parsing fails, isQuantityValid stays false, so empty or malformed amounts keep the
         // button disabled.
         if (decimal.TryParse(QuantityEntry.Text?.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out var q))
            isQuantityValid = q >= 13;
         bool isHourSelected = HourPicker.SelectedIndex >= 0;
         bool isMinuteSelected = MinutePicker.SelectedIndex >= 0;
         bool isFileReady = !_isStudentQuantity || _selectedFileResult != null;
         bool formIsValid = isNameValid && isQuantityValid && isHourSelected && isMinuteSelected && isFileReady;
         SubmitButton.IsEnabled = formIsValid;
      }
   }
}
