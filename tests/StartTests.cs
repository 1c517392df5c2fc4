/*
 * Checks that the app boots to MainPage and that the subscription gate works. The gate reads an
 * expiry date from secure storage to set VigenciaMensaje and IsSubscriptionValid, and tiles open
 * their pages only while the subscription is valid.
 */
namespace Ralbetor.Tests;

public class StartTests
{
    [Fact]
    public void AppBootsAndShowsMainPage()
    {
        var phone = Phone.Boot();

        var page = Assert.IsType<MainPage>(phone.CurrentPage);
        Assert.Equal("Proceso Enfermero", page.Title);
    }
}

/// <summary>The subscription gate is a licence check: it stays in force and tests begin behind it.</summary>
public class SubscriptionGateTests
{
    /// <summary>
    /// A null leaves no date stored; otherwise the date is today plus daysLeft, so -1 stores
    /// yesterday as dd/MM/yyyy. It is stored before the page is built and pushed.
    /// </summary>
    static async Task<(Phone, MainPage)> BootWithExpiry(int? daysLeft)
    {
        var phone = Phone.Boot();
        if (daysLeft != null)
            await SecureStorage.SetAsync("RALBETOR_Vigencia", DateTime.Now.Date.AddDays(daysLeft.Value).ToString("dd/MM/yyyy"));
        var page = new MainPage();
        await phone.Push(page);
        return (phone, page);
    }

    [Fact]
    public async Task WithoutSubscriptionTilesAlertAndPushNothing()
    {
        var (phone, page) = await BootWithExpiry(null);

        Assert.Equal("❌ Vigencia: Es tiempo de renovar.", page.VigenciaMensaje);
        Assert.False(page.IsSubscriptionValid);
        // True means the tile was found and tapped; with no subscription it shows an alert and
        // leaves the current page in place.
        Assert.True(Screen.Tap(page, "(NOC)"));
        var alert = await phone.WaitForAlert("Suscripción Inválida");
        Assert.Equal("No existe ninguna suscripción vigente.", alert.Message);
        Assert.Same(page, phone.CurrentPage);
    }

    [Fact]
    public async Task PastDateClosesAccess()
    {
        var (_, page) = await BootWithExpiry(-1);

        Assert.Equal("❌ Vigencia: Es tiempo de renovar.", page.VigenciaMensaje);
        Assert.False(page.IsSubscriptionValid);
    }

    [Fact]
    public async Task ExpiryTodayWarnsAndGivesAccess()
    {
        var (_, page) = await BootWithExpiry(0);

        // Zero days left still gives access, only with a warning.
        Assert.Equal($"⚠️ Vigencia: {DateTime.Now.Date:dd/MM/yyyy} suscripción por caducar", page.VigenciaMensaje);
        Assert.True(page.IsSubscriptionValid);
    }

    [Fact]
    public async Task SixDaysOrMoreGivesAccessAndTheNocTileOpensNoc()
    {
        var (phone, page) = await BootWithExpiry(6);

        // Six days left shows the plain check mark with the date.
        Assert.Equal($"✔️ Vigencia: {DateTime.Now.Date.AddDays(6):dd/MM/yyyy}", page.VigenciaMensaje);
        Screen.Tap(page, "(NOC)");
        await Phone.WaitUntil(() => phone.CurrentPage is Noc);
    }
}
