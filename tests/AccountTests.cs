namespace Ralbetor.Tests;

public class CGptTests
{
    /// <summary>
    /// Fills the Editor and taps the first element whose visible text contains Enviar; the reply
    /// arrives later, so callers must wait.
    /// </summary>
    static void Send(CGpt page, string message)
    {
        page.FindByName<Editor>("UserInput").Text = message;
        Screen.Tap(page, "Enviar");
    }

    /// <summary>
    /// Reads each bubble's text in order; it assumes every child of ChatMessages is a Frame holding
    /// a Label, so any other child makes a cast throw.
    /// </summary>
    static List<string> Messages(CGpt page) =>
        page.FindByName<VerticalStackLayout>("ChatMessages").Children.Cast<Frame>().Select(f => ((Label)f.Content).Text).ToList();

    [Fact]
    public async Task AMessageAndItsReplyAppear()
    {
        using var servers = Servers.Start().UseForApp();
        var phone = Phone.Boot();
        var page = new CGpt();
        await phone.Push(page);

        Send(page, "dolor torácico y disnea");

        // Two entries: the user's message, then the reply. The stub chat server counts words, so
        // "dolor torácico y disnea" gives 4.
        await Phone.WaitUntil(() => Messages(page).Count == 2);
        Assert.Equal("dolor torácico y disnea", Messages(page)[0]);
        Assert.Contains("4 palabra(s)", Messages(page)[1]);
        Assert.Equal("Consultas: 1/10 (Restantes: 9)", page.Title);
    }

    [Fact]
    public async Task AnEmptyMessageSendsNothing()
    {
        using var servers = Servers.Start().UseForApp();
        var phone = Phone.Boot();
        var page = new CGpt();
        await phone.Push(page);
        await phone.Push(page);

        Send(page, "   ");
        await Task.Delay(200);

        Assert.Empty(Messages(page));
        // No request reached the servers, so the blank text is rejected before any HTTP call.
        Assert.Empty(servers.Requests);
        Assert.Equal("Consultas: 0/10 (Restantes: 10)", page.Title);
    }

    [Fact]
    public async Task TheEleventhQueryIsRefused()
    {
        using var servers = Servers.Start().UseForApp();
        var phone = Phone.Boot();
        var page = new CGpt();
        await phone.Push(page);
        for (int i = 1; i <= 10; i++)
        {
            Send(page, $"consulta {i}");
            // Waits for each count to reach the title before the next send, so the ten replies are
            // counted one by one.
            await Phone.WaitUntil(() => page.Title.StartsWith($"Consultas: {i}/"));
        }

        Send(page, "consulta 11");

        var alert = await phone.WaitForAlert("Límite alcanzado");
        Assert.Equal("Has alcanzado el límite de consultas diarias.", alert.Message);
        // Ten requests only: the eleventh query is stopped by the limit alert before any HTTP
        // call.
        Assert.Equal(10, servers.Requests.Count);
    }

    [Fact]
    public async Task AnHttpErrorAlerts()
    {
        using var servers = Servers.Start().UseForApp();
        // Set after UseForApp and before Boot, so the chat calls go to a path the stub server
        // answers with 404.
        Environment.SetEnvironmentVariable("OPENAI_API_URL", servers.BaseUrl + "sin-servicio");
        var phone = Phone.Boot();
        var page = new CGpt();
        await phone.Push(page);

        Send(page, "fiebre");

        var alert = await phone.WaitForAlert("Error");
        Assert.StartsWith("Error NotFound", alert.Message);
        // The user's own message still shows, but no reply bubble is added when the request fails.
        Assert.Single(Messages(page));
    }
}

public class CambioEquipoTests
{
    /// <summary>
    /// Boots a fresh phone. With withFiles, it writes the two files whose contents the page is
    /// expected to show before the page is pushed and appears.
    /// </summary>
    static async Task<(Phone, CambioEquipo)> Open(bool withFiles)
    {
        var phone = Phone.Boot();
        if (withFiles)
        {
            File.WriteAllText(Path.Combine(phone.AppDataDirectory, "dimagio.ocx"), "ID-0001");
            File.WriteAllText(Path.Combine(phone.AppDataDirectory, "unic.OS"), "UNICO-42");
        }
        var page = new CambioEquipo();
        await phone.Push(page);
        return (phone, page);
    }

    [Fact]
    public async Task ShowsTheStoredIdentifierAndUniqueValue()
    {
        var (_, page) = await Open(true);

        Assert.Equal("ID-0001", page.FindByName<Entry>("CurrentIndexEntry").Text);
        Assert.Equal("UNICO-42", page.FindByName<Label>("UnicLabel").Text);
    }

    [Fact]
    public async Task WithoutFilesTheValueIsNotAvailableAndIsNotCopied()
    {
        var (phone, page) = await Open(false);
        var unic = page.FindByName<Label>("UnicLabel");

        Assert.Equal("No disponible", unic.Text);
        Phone.Tap(unic);
        await Task.Delay(100);
        // Tapping the placeholder copies nothing: the clipboard stays null and no alert appears.
        Assert.Null(phone.ClipboardText);
        Assert.Empty(phone.Alerts);
    }

    [Fact]
    public async Task TappingTheValueCopiesIt()
    {
        var (phone, page) = await Open(true);

        Phone.Tap(page.FindByName<Label>("UnicLabel"));

        await phone.WaitForAlert("Copiado");
        Assert.Equal("UNICO-42", phone.ClipboardText);
    }

    [Fact]
    public async Task EmptyFieldsAlert()
    {
        using var servers = Servers.Start().UseForApp();
        var (phone, page) = await Open(true);

        Screen.Tap(page, "Ejecutar cambio");

        var alert = await phone.WaitForAlert("Error");
        Assert.StartsWith("Debe ingresar el nuevo identificador", alert.Message);
        Assert.Empty(servers.Requests);
    }

    [Fact]
    public async Task TheLicenceServerRefusesAndTheRefusalIsShown()
    {
        using var servers = Servers.Start().UseForApp();
        var (phone, page) = await Open(true);
        page.FindByName<Entry>("NewIndexEntry").Text = "ID-0002";
        page.FindByName<Entry>("NewDeviceSecurityCodeEntry").Text = "UNICO-43";

        Screen.Tap(page, "Ejecutar cambio");

        var alert = await phone.WaitForAlert("Error");
        Assert.Equal("No se pudo realizar el cambio. Intente nuevamente.", alert.Message);
        // The confirmation comes first. With no answer queued, Phone confirms any alert that has
        // an accept button, so the change request goes ahead.
        Assert.Equal("⚠️ Confirmar acción ⚠️", phone.Alerts[0].Title);
        Assert.Equal(1, servers.Count("/portal/1/cambiodedispositivo.php"));
        Assert.False(File.Exists(Path.Combine(phone.AppDataDirectory, "dominios.obs")));
    }
}
