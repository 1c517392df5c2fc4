/*
 * Tests the base page's first-run download, its manual and weekly update checks and its stored-key
 * check, and then the update service's file fetching. Each test runs against a local data server
 * that logs every path it is asked for. The assertions look at those request counts, at the files
 * and metadata.json in the phone's app data folder, and at the order of the alerts. Setup copies
 * the sample data so a test can edit what is served. ServeIndex swaps in a listener of the test's
 * own, which serves a one-file index.
 */
using System.Net;
using Ralbetor.Services;

namespace Ralbetor.Tests;

/// <summary>Helpers for the tests of the server-backed screens.</summary>
static class Setup
{
    /// <summary>A copy of the data server's sample data that a test may change.</summary>
    public static Servers ServersOnCopy()
    {
        // A fresh, uniquely named temp folder per call keeps tests that edit served files apart.
        // GetFiles is not recursive, so only top-level files are copied.
        var copy = Directory.CreateTempSubdirectory("ralbetor-server-").FullName;
        foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "ServerData")))
            File.Copy(file, Path.Combine(copy, Path.GetFileName(file)));
        // The server is started on the copy, so changes a test makes to DataFolder are what the
        // app downloads.
        return Servers.Start(copy).UseForApp();
    }

    /// <summary>
    /// Counts exact matches in the request log; after a first run plus a re-download,
    /// "/db/PlacesDb.json" counts 2.
    /// </summary>
    public static int Count(this Servers servers, string path) => servers.Requests.Count(r => r == path);
}

public class BasePageTests
{
    [Fact]
    public async Task FirstRunDownloadsEveryFileAndSaysListo()
    {
        using var servers = Servers.Start().UseForApp();
        var phone = Phone.Boot();

        // Constructing the page is enough to start the download; the instance is not kept.
        new BasePage();

        var listo = await phone.WaitForAlert("Listo");
        Assert.Equal("Se han descargado las bases de datos iniciales.", listo.Message);
        // The first alert asks about the needed databases; "Listo" comes later, once the download
        // is done.
        Assert.Equal("Bases de datos necesarias", phone.Alerts[0].Title);
        foreach (var file in Directory.GetFiles(servers.DataFolder))
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(phone.AppDataDirectory, Path.GetFileName(file))));
        var metadata = File.ReadAllText(Path.Combine(phone.AppDataDirectory, "metadata.json"));
        // The quotes make the match a JSON string, so the file name must appear as a whole entry
        // in the metadata.
        Assert.Contains("\"nsistemoc.json.enc\"", metadata);
    }

    [Fact]
    public async Task ManualCheckWithNothingNewOffersToDownloadAgain()
    {
        using var servers = Servers.Start().UseForApp();
        var phone = Phone.Boot();
        var page = new BasePage();
        await phone.WaitForAlert("Listo");

        // Tapping the version label starts a check by hand.
        Assert.True(Screen.Tap(page, "V.1.7"));

        // No answer is set here, yet a re-download is expected, so the phone's default answer
        // accepts the offer.
        await Phone.WaitUntil(() => phone.Alerts.Any(a => a.Message == "Se han vuelto a descargar todas las bases de datos."));
        Assert.Contains(phone.Alerts, a => a.Message.StartsWith("No existen actualizaciones nuevas"));
        // One request from the first run and one from the re-download.
        Assert.Equal(2, servers.Count("/db/PlacesDb.json"));
    }

    [Fact]
    public async Task WeeklyCheckRunsOnceWithinSevenDays()
    {
        using var servers = Servers.Start().UseForApp();
        var phone = Phone.Boot();
        new BasePage();
        await phone.WaitForAlert("Listo");
        Assert.Equal(1, servers.Count("/db/index.json"));

        // Declining the prompt keeps the second check from fetching files, so PlacesDb stays at
        // one request while index.json rises to two.
        phone.Answer(false);
        new BasePage();
        // Waiting for the stored check time ties the assertions to the end of the second page's
        // check.
        await Phone.WaitUntil(() => Preferences.ContainsKey("LastUpdateCheck"));
        Assert.Equal(2, servers.Count("/db/index.json"));
        Assert.Equal(1, servers.Count("/db/PlacesDb.json"));

        new BasePage();
        // A skipped check leaves nothing to await, so a fixed delay gives a wrong request time to
        // show up.
        await Task.Delay(300);
        Assert.Equal(2, servers.Count("/db/index.json"));
    }

    [Fact]
    public async Task StoredKeysAreRefusedByTheLicenceServerAndStay()
    {
        using var servers = Servers.Start().UseForApp();
        var phone = Phone.Boot();
        // The key and its time are stored before the page is built, so its startup check finds
        // them.
        await SecureStorage.SetAsync("RALBETOR_Index", "12345");
        await SecureStorage.SetAsync("RALBETOR_Tiempo", "2020-01-01 00:00:00");

        new BasePage();

        await Phone.WaitUntil(() => servers.Count("/portal/log/pruebas/comprobarcambio.php") == 1);
        await phone.WaitForAlert("Listo");
        // The licence server refuses the key, yet both stored values are left exactly as they
        // were.
        Assert.Equal("12345", await SecureStorage.GetAsync("RALBETOR_Index"));
        Assert.Equal("2020-01-01 00:00:00", await SecureStorage.GetAsync("RALBETOR_Tiempo"));
    }

    [Fact]
    public async Task WithoutInternetTheKeyCheckWaitsUntilInternetReturns()
    {
        using var servers = Servers.Start().UseForApp();
        var phone = Phone.Boot();
        await SecureStorage.SetAsync("RALBETOR_Index", "12345");
        await SecureStorage.SetAsync("RALBETOR_Tiempo", "2020-01-01 00:00:00");
        phone.Internet = false;

        new BasePage();
        await phone.WaitForAlert("Listo");
        // With the phone offline the data check still ends in "Listo", but the licence server gets
        // no request.
        Assert.Equal(0, servers.Count("/portal/log/pruebas/comprobarcambio.php"));

        phone.Internet = true;
        // No new page is made, so restoring the connection alone must start the deferred key
        // check.
        await Phone.WaitUntil(() => servers.Count("/portal/log/pruebas/comprobarcambio.php") == 1);
    }
}

public class UpdateServiceTests
{
    [Fact]
    public async Task OnlyFilesNewerThanTheRecordAreFetched()
    {
        using var servers = Setup.ServersOnCopy();
        var phone = Phone.Boot();
        // The first call fills the app data and metadata. The baseline taken next leaves only the
        // second check's requests to assert on.
        await new UpdateService().CheckForUpdatesAsync(true, true);
        int before = servers.Requests.Count;
        var changed = Path.Combine(servers.DataFolder, "Drugs.json");
        File.WriteAllText(changed, "[]");
        // A write time one hour ahead makes the served file newer than its recorded time, so only
        // it is fetched after the index.
        File.SetLastWriteTimeUtc(changed, DateTime.UtcNow.AddHours(1));

        await new UpdateService().CheckForUpdatesAsync(true, false);

        Assert.Equal(new[] { "/db/index.json", "/db/Drugs.json" }, servers.Requests.Skip(before));
        Assert.Equal("[]", File.ReadAllText(Path.Combine(phone.AppDataDirectory, "Drugs.json")));
        // ^2 and ^1 index from the end: the update offer comes before the done message.
        Assert.Equal("Actualización disponible", phone.Alerts[^2].Title);
        Assert.Equal("Se han actualizado los datos.", phone.Alerts[^1].Message);
        var metadata = File.ReadAllText(Path.Combine(phone.AppDataDirectory, "metadata.json"));
        // The metadata keeps the new time to the second, in ISO form.
        Assert.Contains(File.GetLastWriteTimeUtc(changed).ToString("yyyy-MM-ddTHH:mm:ss"), metadata);
    }

    /// <summary>
    /// A data server of the test's own on a free loopback port: index.json names one file, sent as
    /// fileBody, or answered with a 500 when fileBody is null. Returns the paths asked for.
    /// </summary>
    static List<string> ServeIndex(HttpListener listener, string filename, string fileBody)
    {
        var requests = new List<string>();
        // Starting and disposing a Servers instance only yields a free loopback base URL, which
        // the listener then binds.
        var servers = Servers.Start();
        var baseUrl = servers.BaseUrl;
        servers.Dispose();
        listener.Prefixes.Add(baseUrl);
        listener.Start();
        // The serving loop runs in the background for as long as the listener listens; the task is
        // not awaited.
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                var path = context.Request.Url.AbsolutePath;
                // The list is also read from the test thread, which locks it too.
                lock (requests)
                    requests.Add(path);
                // Any path ending in index.json gets a one-entry JSON array naming filename; every
                // other path gets fileBody.
                var body = path.EndsWith("index.json")
                    ? $"[{{\"Filename\":\"{filename}\",\"LastModified\":\"2026-01-01T00:00:00Z\"}}]" : fileBody;
                if (body == null)
                    context.Response.StatusCode = 500;
                // With a null body the status is 500 and the body reads "error".
                context.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(body ?? "error"));
                context.Response.Close();
            }
        });
        // The update service is pointed at this listener; the "db/" suffix makes its paths start
        // with "/db/", as asserted.
        Environment.SetEnvironmentVariable("RALBETOR_DB_URL", baseUrl + "db/");
        return requests;
    }

    [Fact]
    public async Task ANameThatLeavesTheDataFolderIsRefused()
    {
        using var listener = new HttpListener();
        // The name climbs out of the app data folder with "..", and nothing may be written where
        // it points.
        ServeIndex(listener, "../fuera.txt", "fuera");
        var phone = Phone.Boot();

        await new UpdateService().CheckForUpdatesAsync(false, false);

        Assert.False(File.Exists(Path.Combine(phone.AppDataDirectory, "..", "fuera.txt")));
    }

    [Fact]
    public async Task AFailedDownloadIsNotRecordedAndIsFetchedAgain()
    {
        using var listener = new HttpListener();
        var requests = ServeIndex(listener, "Drugs.json", null);
        var phone = Phone.Boot();

        await new UpdateService().CheckForUpdatesAsync(false, false);
        // The failed file must not be recorded, so the next check sees it as missing again.
        Assert.DoesNotContain("Drugs.json", File.ReadAllText(Path.Combine(phone.AppDataDirectory, "metadata.json")));

        await new UpdateService().CheckForUpdatesAsync(false, false);
        lock (requests)
            Assert.Equal(2, requests.Count(r => r == "/db/Drugs.json"));
    }
}
