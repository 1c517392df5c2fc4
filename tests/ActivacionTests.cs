/*
 * Drives the activation page through a booted phone: it types text and then moves focus away,
 * selects hours and minutes, and taps buttons, then reads labels, buttons, alerts and launched
 * addresses to check the result. Open gives each test its own phone with a fresh page pushed onto
 * it. Tests that reach the network start the stub servers and point the app at them before the
 * page is opened. They then write an identifier into the app data folder, which the page reads
 * when submitting and when building the help message. The checks cover name and amount
 * normalisation, the legend chosen for each amount, when submit is enabled, the validation
 * messages, the proof file checks, the retry and throttle paths, and saving the name.
 */
namespace Ralbetor.Tests;

public class ActivacionTests
{
    static async Task<(Phone, Activacion)> Open()
    {
        var phone = Phone.Boot();
        var page = new Activacion();
        await phone.Push(page);
        return (phone, page);
    }

    /// <summary>Types into a field and leaves it, as the user does.</summary>
    static void Type(Activacion page, string field, string text)
    {
        var entry = page.FindByName<Entry>(field);
        // The two focus changes right after this assignment are what make the page run its
        // leave-field handling on the new text. Assigning Text alone, as some tests do on purpose,
        // leaves the value unnormalised.
        entry.Text = text;
        ((IView)entry).IsFocused = true;
        ((IView)entry).IsFocused = false;
    }

    /// <summary>
    /// The default amount of 150 gives the "6 meses" legend and no proof button, so submit can
    /// become enabled without a proof file. Passing 120 selects the student amount, which also
    /// needs a proof file. Hour index 9 and minute index 30 show up as "09:30" in the help message
    /// test.
    /// </summary>
    static void FillValidForm(Activacion page, string quantity = "150")
    {
        Type(page, "NameEntry", "Ana María López");
        Type(page, "QuantityEntry", quantity);
        page.FindByName<Picker>("HourPicker").SelectedIndex = 9;
        page.FindByName<Picker>("MinutePicker").SelectedIndex = 30;
    }

    static string Legend(Activacion page)
    {
        // Returns null when the legend label is hidden, so a test can tell a hidden legend apart
        // from an empty one.
        var label = page.FindByName<Label>("LeyendaLabel");
        if (!label.IsVisible)
            return null;
        // A label that shows formatted text keeps its words in spans, and its Text does not carry
        // them, so the spans are joined in order. A plain label is read from Text.
        return label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
    }

    [Fact]
    public async Task NameAndAmountAreNormalisedOnLeavingTheField()
    {
        var (_, page) = await Open();

        // The input has surrounding and repeated spaces, a period, accents and capitals. The
        // expected value on the next check is lowercase, unaccented, without punctuation and with
        // single spaces.
        Type(page, "NameEntry", "  José   Pérez.  GARCÍA ");
        Type(page, "QuantityEntry", "150.00");

        Assert.Equal("jose perez garcia", page.FindByName<Entry>("NameEntry").Text);
        Assert.Equal("150", page.FindByName<Entry>("QuantityEntry").Text);
        // Trailing zeros are trimmed from the decimal part: "150.00" becomes "150" and "26.50"
        // becomes "26.5".
        Type(page, "QuantityEntry", "26.50");
        Assert.Equal("26.5", page.FindByName<Entry>("QuantityEntry").Text);
    }

    /// <summary>
    /// The rows map amounts to legends: 12 is invalid, 13 gives 15 days, 26 and 40 give one month,
    /// 52 gives two months, 150 gives six and 300 gives twelve. Only 120 and 250 get the student
    /// legend and the proof button.
    /// </summary>
    [Theory]
    [InlineData("12", "Cantidad no válida", false)]
    [InlineData("13", "15 días", false)]
    [InlineData("26", "1 mes", false)]
    [InlineData("52", "2 meses", false)]
    [InlineData("40", "1 mes", false)]
    [InlineData("150", "6 meses", false)]
    [InlineData("300", "12 meses", false)]
    [InlineData("120", "6 meses (Estudiante)", true)]
    [InlineData("250", "12 meses (Estudiante)", true)]
    public async Task AmountLegends(string quantity, string legend, bool proofButton)
    {
        var (_, page) = await Open();

        Type(page, "QuantityEntry", quantity);

        Assert.Equal(legend, Legend(page));
        Assert.Equal(proofButton, page.FindByName<Button>("CargarComprobanteButton").IsVisible);
    }

    [Fact]
    public async Task HourGivesAmOrPm()
    {
        var (_, page) = await Open();
        var hour = page.FindByName<Picker>("HourPicker");

        // Index 11 is still morning and index 12 switches to afternoon, so the boundary lies
        // between them.
        hour.SelectedIndex = 11;
        Assert.Equal("Am", page.FindByName<Label>("AmPmLabel").Text);
        hour.SelectedIndex = 12;
        Assert.Equal("Pm", page.FindByName<Label>("AmPmLabel").Text);
    }

    [Fact]
    public async Task SubmitIsEnabledOnlyForAValidForm()
    {
        var (_, page) = await Open();
        var submit = page.FindByName<Button>("SubmitButton");
        Assert.False(submit.IsEnabled);

        FillValidForm(page);
        Assert.True(submit.IsEnabled);

        // A name with a single given name and a single surname disables submit. This matches the
        // message that asks for one name and two surnames.
        Type(page, "NameEntry", "Ana López");
        Assert.False(submit.IsEnabled);
        Type(page, "NameEntry", "Ana María López");
        Type(page, "QuantityEntry", "12");
        Assert.False(submit.IsEnabled);
        // The student amount of 120 keeps submit disabled while no proof file has been accepted.
        Type(page, "QuantityEntry", "120");
        Assert.False(submit.IsEnabled);
    }

    [Fact]
    public async Task SubmitShowsTheValidationMessages()
    {
        var (_, page) = await Open();
        var error = page.FindByName<Label>("ErrorMessage");
        FillValidForm(page);

        // The form is valid, but this test never writes the identifier file, so the identifier
        // message is the one shown.
        Screen.Tap(page, "Buscar pago");
        Assert.Equal("No se pudo leer el identificador.", error.Text);

        // Text is set directly here, without the focus toggle, so only the validation run by the
        // tap sees the empty amount.
        page.FindByName<Entry>("QuantityEntry").Text = "";
        Screen.Tap(page, "Buscar pago");
        Assert.Equal("La cantidad es requerida.", error.Text);

        // The amount is still empty at this point, yet the name message wins, so the name is
        // checked before the amount.
        page.FindByName<Entry>("NameEntry").Text = "Ana";
        Screen.Tap(page, "Buscar pago");
        Assert.Equal("El nombre debe contener al menos 1 nombre y 2 apellidos.", error.Text);
        Assert.True(error.IsVisible);
    }

    [Fact]
    public async Task TheProofFileIsChecked()
    {
        var (phone, page) = await Open();
        FillValidForm(page, "120");
        // Each run gets its own temporary folder, so the proof files written below cannot collide
        // with leftovers from an earlier run.
        var folder = Directory.CreateTempSubdirectory().FullName;

        phone.ChosenFile = Path.Combine(folder, "credencial.txt");
        File.WriteAllText(phone.ChosenFile, "texto");
        Screen.Tap(page, "Comprobante estudiante");
        Assert.StartsWith("Formato no permitido", (await phone.WaitForAlert("Error")).Message);

        phone.ChosenFile = Path.Combine(folder, "credencial.pdf");
        // 10485761 bytes is 10 × 1024 × 1024 plus one byte, just over the limit named in the
        // expected message.
        File.WriteAllBytes(phone.ChosenFile, new byte[10485761]);
        Screen.Tap(page, "Comprobante estudiante");
        // The wait is on the alert count rather than on a title, because the earlier alert already
        // carries the "Error" title.
        await Phone.WaitUntil(() => phone.Alerts.Count == 2);
        Assert.Equal("El archivo excede los 10 MB permitidos.", phone.Alerts[1].Message);
        Assert.False(page.FindByName<Button>("SubmitButton").IsEnabled);

        // The same path is rewritten with 1024 bytes, so only the size changes between this
        // attempt and the rejected one.
        File.WriteAllBytes(phone.ChosenFile, new byte[1024]);
        Screen.Tap(page, "Comprobante estudiante");
        await phone.WaitForAlert("Comprobante");
        await Phone.WaitUntil(() => page.FindByName<Button>("SubmitButton").IsEnabled);
    }

    [Fact]
    public async Task AValidSubmitIsRefusedByTheLicenceServerAfterItsRetries()
    {
        // Disposing at the end of the test stops the stub servers that UseForApp pointed the app
        // at.
        using var servers = Servers.Start().UseForApp();
        var (phone, page) = await Open();
        // The page reads the identifier from this file; without it, submitting stops at the
        // identifier message.
        File.WriteAllText(Path.Combine(phone.AppDataDirectory, "dimagio.ocx"), "ID-0001");
        FillValidForm(page);

        Screen.Tap(page, "Buscar pago");

        var error = page.FindByName<Label>("ErrorMessage");
        // The long timeout covers every retry, which runs before the final "no encontrado" post
        // fails.
        await Phone.WaitUntil(() => error.Text == "No se pudo enviar la información de 'no encontrado'.", 70000);
        // Five requests to the concretacion path show the retries, and exactly one post to the
        // not-found path follows them.
        Assert.Equal(5, servers.Count("/portal/1/concretacion.php"));
        Assert.Equal(1, servers.Count("/portal/1/documentosporrevisar/noecontrados.php"));
        // After the failure no licence file is written and no expiry date is stored, and submit is
        // usable again.
        Assert.False(File.Exists(Path.Combine(phone.AppDataDirectory, "dominios.obs")));
        Assert.Null(await SecureStorage.GetAsync("RALBETOR_Vigencia"));
        Assert.True(page.FindByName<Button>("SubmitButton").IsEnabled);
    }

    [Theory]
    [InlineData("120", "Ya se solicitó revisión hace menos de 15 días. Para evitar abusos")]
    [InlineData("150", "Ya se solicitó revisión hace menos de 15 días. Por favor, contacta por WhatsApp.")]
    public async Task AReviewWithinFifteenDaysIsThrottled(string quantity, string message)
    {
        using var servers = Servers.Start().UseForApp();
        var (phone, page) = await Open();
        File.WriteAllText(Path.Combine(phone.AppDataDirectory, "dimagio.ocx"), "ID-0001");
        // The stored date is 14 days ago in ticks, which falls inside the 15-day window that
        // throttles a review.
        Preferences.Set("NoEncontradosDateKey", DateTime.UtcNow.AddDays(-14).Ticks);
        FillValidForm(page, quantity);
        // The student amount needs an accepted proof file before submit can go ahead, so a small
        // png is chosen first.
        if (quantity == "120")
        {
            phone.ChosenFile = Path.Combine(Directory.CreateTempSubdirectory().FullName, "credencial.png");
            File.WriteAllBytes(phone.ChosenFile, new byte[10]);
            Screen.Tap(page, "Comprobante estudiante");
            await phone.WaitForAlert("Comprobante");
            phone.Answer(false);
        }

        Screen.Tap(page, "Buscar pago");

        var alert = await phone.WaitForAlert("Aviso", 70000);
        Assert.StartsWith(message, alert.Message);
        Assert.True(page.FindByName<Button>("HelpButton").IsVisible);
        // The request list must equal exactly this sequence. In the student case nothing reaches
        // the server at all, and in the other case only the five concretacion calls do, with no
        // not-found post.
        Assert.Equal(Enumerable.Repeat("/portal/1/concretacion.php", quantity == "120" ? 0 : 5), servers.Requests);
    }

    [Fact]
    public async Task TheNameIsSavedAndLoadedAgain()
    {
        var (_, page) = await Open();
        FillValidForm(page);
        page.FindByName<CheckBox>("SaveNameCheckBox").IsChecked = true;
        Screen.Tap(page, "Buscar pago");

        // A fresh page instance reads back the saved name in its normalised form, together with
        // the ticked box.
        var again = new Activacion();

        Assert.Equal("ana maria lopez", again.FindByName<Entry>("NameEntry").Text);
        Assert.True(again.FindByName<CheckBox>("SaveNameCheckBox").IsChecked);
    }

    [Fact]
    public async Task TheHelpButtonOpensWhatsAppWithTheFormsData()
    {
        var (phone, page) = await Open();
        File.WriteAllText(Path.Combine(phone.AppDataDirectory, "dimagio.ocx"), "ID-0001");
        FillValidForm(page);

        // The help button is clicked directly instead of by its visible text.
        page.FindByName<Button>("HelpButton").SendClicked();

        await Phone.WaitUntil(() => phone.Launched.Count == 1);
        // The launched address is percent-encoded, so it is decoded before the message fields are
        // matched.
        var address = Uri.UnescapeDataString(phone.Launched[0]);
        Assert.StartsWith("https://api.whatsapp.com/send?phone=+520000000000&text=", address);
        Assert.Contains("*Nombre:* ana maria lopez", address);
        // 09:30 comes from hour index 9 and minute index 30 set by FillValidForm.
        Assert.Contains("*Hora:* 09:30", address);
        Assert.Contains("*Identificador:* ID-0001", address);
    }
}
