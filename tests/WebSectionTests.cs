/*
 * Tests the web section pages. Each section sets a start address and hands some links to the
 * launcher. A failed navigation swaps the web view for a message label, and the web view comes
 * back when the page appears again. Back steps through web history first. No engine runs, so the
 * helpers raise the navigating and navigated events through IWebViewController. Pages are made by
 * name from the app's assembly.
 */
namespace Ralbetor.Tests;

/// <summary>No web engine runs here: each test gives the page the engine's navigation results.</summary>
public class WebSectionTests
{
    static async Task<(Phone, Page)> Open(string pageName)
    {
        // BasePage's data is present and checked this week, so it starts no download.
        return await Catalogue.Open(() =>
        {
            // A check time of now keeps BasePage's weekly check from running, and withData
            // supplies its files.
            Preferences.Set("LastUpdateCheck", DateTime.Now);
            // A wrong name makes GetType return null, and CreateInstance then throws.
            return (Page)Activator.CreateInstance(typeof(BasePage).Assembly.GetType("Ralbetor." + pageName));
        }, withData: pageName == "BasePage");
    }

    static WebView Web(Page page) => page.FindByName<WebView>("webView");

    static string Address(Page page) => ((UrlWebViewSource)Web(page).Source).Url;

    static void Navigated(Page page, string url, WebNavigationResult result = WebNavigationResult.Success) =>
        ((IWebViewController)Web(page)).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, null, url, result));

    static bool Navigating(Page page, string url)
    {
        var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, url);
        ((IWebViewController)Web(page)).SendNavigating(args);
        // True means the page cancelled the navigation and handled the link itself.
        return args.Cancel;
    }

    /// <summary>
    /// Null while the web view is still the content; a failed navigation swaps in a label.
    /// </summary>
    static string Shown(Page page) => (((ContentPage)page).Content as Label)?.Text;

    [Theory]
    [InlineData("AcercaDe", "https://ralbetor.example/app/contacto.php", "Estás sin internet\nLas secciones:\n✔️ Guías de práctica clínica\n✔️ Places")]
    [InlineData("Celebridades", "https://portal.example/app/imagenes/fama/celebridades.php", "Estás sin internet\nLas secciones:\n✔️ Guías de práctica clínica\n✔️ Celebridades")]
    [InlineData("Quirurgica", "https://ralbetor.example/app/juegoquirurgica.php", "Estás sin internet\nLas secciones:\n✔️ Guías de práctica clínica\n✔️ Places")]
    [InlineData("Procedimientos", "https://ralbetor.example/app/procedimientos.php", "Estás sin internet\nLas secciones:\n✔️ Guías de práctica clínica\n✔️ Celebridades")]
    [InlineData("BasePage", "https://portal.example/app/app2025.php", "Estás sin internet\nLas secciones requieren conexión a internet.")]
    [InlineData("Escalas", "https://app.example/app2/escalas/Escalas1.php", "No se encontró el archivo solicitado.")]
    [InlineData("Tiktok", "https://portal.example/tiktoks/tiktoks.php", "No se encontró el archivo solicitado.")]
    public async Task EachSectionSetsItsAddressAndAFailedNavigationShowsItsMessage(string pageName, string address, string message)
    {
        using var servers = Servers.Start().UseForApp();
        var (_, page) = await Open(pageName);
        Assert.Equal(address, Address(page));

        Navigated(page, address, WebNavigationResult.Failure);

        // StartsWith because the message may go on after the part compared.
        Assert.StartsWith(message, Shown(page));
    }

    [Fact]
    public async Task MnemotecniasOpensItsFilesWithTheLauncher()
    {
        var (phone, page) = await Open("Mnemotecnias");
        Assert.Equal("https://portal.example/app2/mnemotecnias/mnemotecnias.php", Address(page));

        // The app-scheme link is cancelled and resolved against the section's folder, with "%20"
        // decoded, so "tabla%20abcde.pdf" becomes "…/mnemotecnias/tabla abcde.pdf".
        Assert.True(Navigating(page, "saiiapp://open/tabla%20abcde.pdf"));
        // An ordinary page in the section loads normally.
        Assert.False(Navigating(page, "https://portal.example/app2/mnemotecnias/otra.php"));

        await Phone.WaitUntil(() => phone.Launched.Count == 1);
        Assert.Equal("https://portal.example/app2/mnemotecnias/tabla abcde.pdf", phone.Launched[0]);
    }

    [Theory]
    [InlineData("https://www.tiktok.com/@enfermeria", true)]
    [InlineData("https://www.tiktok.com/video/123", true)]
    [InlineData("https://portal.example/tiktoks/pagina2.php", false)]
    public async Task TiktokOpensProfileAndVideoLinksWithTheLauncher(string url, bool opened)
    {
        var (phone, page) = await Open("Tiktok");

        Assert.Equal(opened, Navigating(page, url));

        // The launcher is called asynchronously, and when nothing is launched there is nothing to
        // await, hence the fixed delay.
        await Task.Delay(100);
        Assert.Equal(opened ? new[] { url } : Array.Empty<string>(), phone.Launched);
    }

    [Theory]
    [InlineData("Escalas")]
    [InlineData("Tiktok")]
    public async Task WithoutInternetTheOfflineMessageShowsAtOnce(string pageName)
    {
        var phone = Phone.Boot();
        phone.Internet = false;

        // The page is built without Open, since the offline message must show at construction,
        // before any navigation.
        var page = (Page)Activator.CreateInstance(typeof(BasePage).Assembly.GetType("Ralbetor." + pageName));

        Assert.Equal("Estás sin internet. Algunas secciones no estarán disponibles.", Shown(page));
    }

    [Theory]
    [InlineData("AcercaDe")]
    [InlineData("Celebridades")]
    [InlineData("Escalas")]
    [InlineData("Quirurgica")]
    [InlineData("Procedimientos")]
    [InlineData("BasePage")]
    public async Task MatchingLinksGoToTheLauncher(string pageName)
    {
        using var servers = Servers.Start().UseForApp();
        var (phone, page) = await Open(pageName);
        var links = new[]
        {
            "https://www.facebook.com/enfermeria", "whatsapp://send?phone=520000000000", "https://www.tiktok.com/@enfermeria",
            "tg://resolve?domain=enfermeria", "https://articulo.mercadolibre.com.mx/libro",
        };

        // The five links are each launched once; the ordinary page is not.
        foreach (var link in links.Append("https://portal.example/app/otra.php"))
            Navigated(page, link);
        // The web view can't load an app's own scheme, so such a link ends as a failed navigation.
        var appLinks = new[] { links[1], links[3] };
        foreach (var link in appLinks)
            Navigated(page, link, WebNavigationResult.Failure);

        // Each app-scheme link is launched a second time, once for its failure, so 5 + 2 = 7
        // launches are expected.
        await Phone.WaitUntil(() => phone.Launched.Count == links.Length + appLinks.Length);
        // Expected links are compared in Uri's normalized form, in launch order.
        Assert.Equal(links.Concat(appLinks).Select(l => new Uri(l).ToString()), phone.Launched);
        // Failed app-scheme links still launch but never swap in the offline label.
        Assert.Null(Shown(page));
    }

    [Theory]
    [InlineData("AcercaDe")]
    [InlineData("Celebridades")]
    [InlineData("Escalas")]
    [InlineData("Tiktok")]
    [InlineData("Quirurgica")]
    [InlineData("Procedimientos")]
    [InlineData("BasePage")]
    public async Task AfterAFailedNavigationTheWebViewReturnsWhenThePageAppearsAgain(string pageName)
    {
        using var servers = Servers.Start().UseForApp();
        var (phone, page) = await Open(pageName);
        Navigated(page, Address(page), WebNavigationResult.Failure);
        Assert.NotNull(Shown(page));

        // Pushing another page and going back makes the section appear again.
        await phone.Push(new ContentPage());
        await phone.Back();

        // The web view is the content again, not the message label.
        Assert.Same(Web(page).Parent, ((ContentPage)page).Content);
    }

    [Theory]
    [InlineData("AcercaDe")]
    [InlineData("Celebridades")]
    [InlineData("Escalas")]
    [InlineData("Tiktok")]
    [InlineData("Quirurgica")]
    [InlineData("Procedimientos")]
    [InlineData("BasePage")]
    public async Task BackStepsThroughTheWebHistoryWhileThereIsOne(string pageName)
    {
        using var servers = Servers.Start().UseForApp();
        var (phone, page) = await Open(pageName);
        ((IWebViewController)Web(page)).CanGoBack = true;

        await phone.Back();
        Assert.Same(page, phone.CurrentPage);

        ((IWebViewController)Web(page)).CanGoBack = false;
        await phone.Back();
        Assert.NotSame(page, phone.CurrentPage);
    }
}
