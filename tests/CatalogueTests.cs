/*
 * Checks the catalogue pages against the sample data files. Catalogue.Open boots a phone and,
 * unless told not to, copies every file from the output ServerData folder into the app data folder
 * before building and pushing the page. Groups reads a list's grouped source back through
 * reflection, accepting either a Title or a Key property, so one helper serves every page's group
 * type. The tests cover grouping, searching, picker filters and opening details for the NOC, NIC,
 * care plan, drug, vaccine, terminology and urgent-drug lists. They also cover downloading
 * clinical guides to the cache and opening them again without the servers, the main menu tiles,
 * and the alert each page raises when its data file is absent.
 */
using System.Collections;
using Ralbetor.Models;

namespace Ralbetor.Tests;

/// <summary>The catalogues read the data server's sample data, copied into the phone's data folder.</summary>
static class Catalogue
{
    /// <summary>
    /// The factory is called only after the copy, so anything the page reads while it is being
    /// built already finds the files.
    /// </summary>
    public static async Task<(Phone, T)> Open<T>(Func<T> create, bool withData = true) where T : Page
    {
        var phone = Phone.Boot();
        if (withData)
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "ServerData")))
                File.Copy(file, Path.Combine(phone.AppDataDirectory, Path.GetFileName(file)));
        var page = create();
        await phone.Push(page);
        return (phone, page);
    }

    /// <summary>The list's group titles with their rows.</summary>
    public static List<(string Title, List<T> Rows)> Groups<T>(ListView list) =>
        ((IEnumerable)list.ItemsSource).Cast<IEnumerable>()
            .Select(g => ((string)(g.GetType().GetProperty("Title") ?? g.GetType().GetProperty("Key")).GetValue(g), g.Cast<T>().ToList()))
            .ToList();

    public static List<string> Titles<T>(ListView list) => Groups<T>(list).Select(g => g.Title).ToList();

    /// <summary>
    /// Setting the search bar text is enough, because the page filters from its own text-change
    /// handling.
    /// </summary>
    public static void Search(Page page, string text) => page.FindByName<SearchBar>("searchBar").Text = text;
}

public class NocTests
{
    [Fact]
    public async Task NocListsOneRowPerCodeGroupedAndARowOpensItsDetail()
    {
        var (phone, page) = await Catalogue.Open(() => new Noc());
        var list = page.FindByName<ListView>("NocListView");

        var groups = Catalogue.Groups<NocDetail>(list);
        // Groups are ordered by letter, while the codes inside follow that group order rather than
        // numeric order.
        Assert.Equal(new[] { "C", "E", "N", "S" }, groups.Select(g => g.Title));
        Assert.Equal(new[] { "1803", "0402", "1211", "0004" }, groups.SelectMany(g => g.Rows).Select(r => r.code));

        Screen.Tap(page, "Nivel de ansiedad");
        var detail = Assert.IsType<NocDetailPag>(phone.CurrentPage);
        // The detail page's binding context is set after the push, so the test waits for it
        // instead of checking right away.
        await Phone.WaitUntil(() => detail.BindingContext is NocDetail { code: "1211" });
    }

    [Fact]
    public async Task NocSearchesByResultOrCode()
    {
        var (_, page) = await Catalogue.Open(() => new Noc());
        var list = page.FindByName<ListView>("NocListView");

        // The uppercase query still finds "Sueño", so matching ignores case, including for Ñ.
        Catalogue.Search(page, "SUEÑO");
        Assert.Equal(new[] { "0004" }, Catalogue.Groups<NocDetail>(list).SelectMany(g => g.Rows).Select(r => r.code));
        // A code query finds its record too, and only that record's letter group is left.
        Catalogue.Search(page, "1211");
        Assert.Equal(new[] { "N" }, Catalogue.Titles<NocDetail>(list));
        // Clearing the query brings back all four groups.
        Catalogue.Search(page, "");
        Assert.Equal(4, Catalogue.Titles<NocDetail>(list).Count);
    }

    [Fact]
    public async Task NocDomainAndSpecialtyRadiosShowTheirPickersAndFilter()
    {
        var (_, page) = await Catalogue.Open(() => new Noc());
        var list = page.FindByName<ListView>("NocListView");
        var domains = page.FindByName<Picker>("pickerOption1");
        var specialties = page.FindByName<Picker>("pickerOption2");

        // Choosing the domain radio shows the domain picker, hides the search bar and empties the
        // list until a domain is picked.
        Screen.Tap(page, "Dominios");
        Assert.True(domains.IsVisible);
        Assert.False(page.FindByName<SearchBar>("searchBar").IsVisible);
        Assert.Null(list.ItemsSource);
        domains.SelectedItem = "3 Salud psicosocial";
        Assert.Equal(new[] { "1211" }, Catalogue.Groups<NocDetail>(list).SelectMany(g => g.Rows).Select(r => r.code));

        // The specialty radio replaces the domain picker with the specialty picker. Its filter
        // keeps 1211 and 0004 for Pediatría.
        Screen.Tap(page, "Especialidades");
        Assert.True(specialties.IsVisible);
        Assert.False(domains.IsVisible);
        specialties.SelectedItem = "Pediatría";
        Assert.Equal(new[] { "1211", "0004" }, Catalogue.Groups<NocDetail>(list).SelectMany(g => g.Rows).Select(r => r.code));

        // Switching back to code and label search shows the search bar again and restores every
        // group.
        Screen.Tap(page, "Cód/etiqueta");
        Assert.True(page.FindByName<SearchBar>("searchBar").IsVisible);
        Assert.Equal(4, Catalogue.Titles<NocDetail>(list).Count);
    }

    [Fact]
    public async Task NocSearchAndPickersLeaveOutARecordWithABlankResultOrNoSpecialty()
    {
        var (_, page) = await Catalogue.Open(() => new Noc());
        var list = page.FindByName<ListView>("NocListView");

        // The test expects the sample record that "99" matches to have a blank result, and blank
        // results are left out of the search.
        Catalogue.Search(page, "99");
        Assert.Empty(Catalogue.Groups<NocDetail>(list));
        Screen.Tap(page, "Dominios");
        page.FindByName<Picker>("pickerOption1").SelectedItem = "1 Salud funcional";
        Assert.Equal(new[] { "0004" }, Catalogue.Groups<NocDetail>(list).SelectMany(g => g.Rows).Select(r => r.code));
        // 1803 has no specialty in the data.
        Screen.Tap(page, "Especialidades");
        page.FindByName<Picker>("pickerOption2").SelectedItem = "Enfermería comunitaria";
        Assert.Empty(Catalogue.Groups<NocDetail>(list));
    }

    [Fact]
    public async Task NocDetailHidesTheSecondScaleOnlyWhenItIsEmpty()
    {
        // Each detail page is built straight from a code on its own phone. 1211 has a second scale
        // in the sample data and 0402 does not.
        var (_, withScale) = await Catalogue.Open(() => new NocDetailPag("1211"));
        Assert.Equal("Nivel de ansiedad", ((NocDetail)withScale.BindingContext).resultado);
        Assert.True(withScale.FindByName<StackLayout>("Escala2Section").IsVisible);

        var (_, withoutScale) = await Catalogue.Open(() => new NocDetailPag("0402"));
        Assert.False(withoutScale.FindByName<StackLayout>("Escala2Section").IsVisible);
    }

    [Fact]
    public async Task NocEnlaceListsTheRowsOfADiagnosisAndATapOpensTheDetail()
    {
        // With a diagnosis code only the linked rows are listed. Without an argument, as further
        // down, all three sample links are listed.
        var (phone, page) = await Catalogue.Open(() => new NocEnlacePag("00146"));
        Assert.Equal(new[] { "1211", "0004" }, page.NocEnlaceItems.Select(i => i.code));

        Screen.Tap(page, "Sueño");
        await Phone.WaitUntil(() => phone.CurrentPage is NocDetailPag { BindingContext: NocDetail { code: "0004" } });

        var (_, all) = await Catalogue.Open(() => new NocEnlacePag());
        Assert.Equal(3, all.NocEnlaceItems.Count);
    }
}

public class NicTests
{
    [Fact]
    public async Task NicListsOneRowPerCodeAndARowOpensItsDetail()
    {
        var (phone, page) = await Catalogue.Open(() => new Nic());
        var list = page.FindByName<ListView>("NicListView");

        var groups = Catalogue.Groups<NicDetail>(list);
        Assert.Equal(new[] { "D", "M", "O" }, groups.Select(g => g.Title));
        Assert.Equal(new[] { "5820", "1850", "3320" }, groups.SelectMany(g => g.Rows).Select(r => r.code));

        // Rendering the detail shows the specialties joined in one line after their label.
        Screen.Tap(page, "Oxigenoterapia");
        var detail = Assert.IsType<NicDetailPag>(phone.CurrentPage);
        await Phone.WaitUntil(() => detail.BindingContext is NicDetail { code: "3320", intervention: "Oxigenoterapia" });
        Assert.Contains("Especialidades de Enfermería: Cuidados críticos, Neonatal, Pediátrica", Screen.Render(detail));
    }

    [Fact]
    public async Task NicSearchesByInterventionOrCode()
    {
        var (_, page) = await Catalogue.Open(() => new Nic());
        var list = page.FindByName<ListView>("NicListView");

        // A lowercase query matches by intervention name, and "332" matches part of the code 3320.
        Catalogue.Search(page, "sueño");
        Assert.Equal(new[] { "1850" }, Catalogue.Groups<NicDetail>(list).SelectMany(g => g.Rows).Select(r => r.code));
        Catalogue.Search(page, "332");
        Assert.Equal(new[] { "3320" }, Catalogue.Groups<NicDetail>(list).SelectMany(g => g.Rows).Select(r => r.code));
    }

    [Fact]
    public async Task NicSpecialtyPickerFiltersOnTheSpecialties()
    {
        var (_, page) = await Catalogue.Open(() => new Nic());
        var list = page.FindByName<ListView>("NicListView");

        // The specialty picker filters straight away, without a radio tap, and keeps each code
        // whose specialties include the choice.
        page.FindByName<Picker>("pickerOption2").SelectedItem = "Pediátrica";
        Assert.Equal(new[] { "5820", "3320" }, Catalogue.Groups<NicDetail>(list).SelectMany(g => g.Rows).Select(r => r.code));
    }
}

public class PlaceTests
{
    [Fact]
    public async Task PlacesAreGroupedByDomainOncePerDiseaseAndARowOpensTheCarePlan()
    {
        var (phone, page) = await Catalogue.Open(() => new Place());
        var list = page.FindByName<ListView>("PlaceListView");

        // Domains appear in data order ("9 …" before "3 …"), with one row per disease even when
        // the data has several records for it.
        var groups = Catalogue.Groups<PlaceDetail>(list);
        Assert.Equal(new[] { "9 Afrontamiento/tolerancia al estrés", "3 Eliminación e intercambio" }, groups.Select(g => g.Title));
        Assert.Equal(new[] { "Ansiedad preoperatoria", "Neumonía" }, groups.SelectMany(g => g.Rows).Select(r => r.Enfermedad));

        Screen.Tap(page, "Neumonía");
        var detail = Assert.IsType<PlaceDetailPage>(phone.CurrentPage);
        // The care plan screen shows the diagnosis, the outcome and the interventions for the
        // disease tapped.
        var screen = Screen.Render(detail);
        Assert.Contains("Deterioro del intercambio de gases", screen);
        Assert.Contains("Estado respiratorio: intercambio gaseoso", screen);
        Assert.Contains("Oxigenoterapia", screen);
        Assert.Contains("Monitorización respiratoria", screen);
    }

    [Fact]
    public async Task PlacesSearchByDiseaseOrDiagnosis()
    {
        var (_, page) = await Catalogue.Open(() => new Place());
        var list = page.FindByName<ListView>("PlaceListView");

        // The diagnosis text is searched as well as the disease, and the single hit carries NANDA
        // code 00032.
        Catalogue.Search(page, "patrón respiratorio");
        Assert.Equal("00032", Catalogue.Groups<PlaceDetail>(list).Single().Rows.Single().Nanda.Codigo);
        Catalogue.Search(page, "neumo");
        // A search result is grouped by first letter, not by domain, so both pneumonia rows land
        // under "N".
        Assert.Equal(2, Catalogue.Groups<PlaceDetail>(list).Single(g => g.Title == "N").Rows.Count);
    }
}

public class DrugListTests
{
    [Fact]
    public async Task MedicamentosListsOneRowPerNameSearchesAndOpensTheDetail()
    {
        var (phone, page) = await Catalogue.Open(() => new Medicamentos());
        var list = page.FindByName<ListView>("MedicamentosListView");

        var groups = Catalogue.Groups<MedicamentoDetail>(list);
        Assert.Equal(new[] { "A", "M" }, groups.Select(g => g.Title));
        Assert.Equal(new[] { "Amlodipino", "Amoxicilina", "Metformina" }, groups.SelectMany(g => g.Rows).Select(r => r.Name));

        // The uppercase prefix matches "Metformina", so the name search ignores case and matches
        // parts of names.
        Catalogue.Search(page, "METF");
        Assert.Equal("Metformina", Catalogue.Groups<MedicamentoDetail>(list).Single().Rows.Single().Name);
        Screen.Tap(page, "Metformina");
        var detail = Assert.IsType<MedicamentosDetail>(phone.CurrentPage);
        Assert.Equal("Metformina", detail.Title);
        Assert.Contains("850 mg cada 12 horas", Screen.Render(detail));
    }

    [Fact]
    public async Task PrescripcionGroupsByGroupSearchesByNameOrKeyAndOpensTheDetail()
    {
        var (phone, page) = await Catalogue.Open(() => new Prescripcion());
        var list = page.FindByName<ListView>("termsListView");

        Assert.Equal(new[] { "Analgésicos", "Electrolitos" }, Catalogue.Titles<PrescripcionDetailles>(list));
        // Searching by the key "3623" finds a drug whose name does not contain it, so keys are
        // searched as well as names.
        Catalogue.Search(page, "3623");
        Assert.Equal("Sales de rehidratación oral", Catalogue.Groups<PrescripcionDetailles>(list).Single().Rows.Single().Name);
        Catalogue.Search(page, "ibupro");
        Assert.Equal("Ibuprofeno", Catalogue.Groups<PrescripcionDetailles>(list).Single().Rows.Single().Name);

        Screen.Tap(page, "Ibuprofeno");
        var detail = Assert.IsType<PrescripcionDetail>(phone.CurrentPage);
        Assert.Contains("Úlcera péptica.", Screen.Render(detail));
    }

    [Fact]
    public async Task VaccinesGroupByTypeSearchByNameOrDiseaseAndOpenTheDetail()
    {
        var (phone, page) = await Catalogue.Open(() => new Vaccines());
        var list = page.FindByName<ListView>("VaccinesListView");

        Assert.Equal(new[] { "Bacteriana", "Viral" }, Catalogue.Titles<VaccineDetail>(list));
        // A disease name finds the vaccine that protects against it, and a lowercase "bcg" finds
        // "BCG".
        Catalogue.Search(page, "sarampión");
        Assert.Equal("Triple viral (SRP)", Catalogue.Groups<VaccineDetail>(list).Single().Rows.Single().Nombre);
        Catalogue.Search(page, "bcg");
        Assert.Equal("BCG", Catalogue.Groups<VaccineDetail>(list).Single().Rows.Single().Nombre);

        Screen.Tap(page, "BCG");
        var detail = Assert.IsType<VaccinesDetail>(phone.CurrentPage);
        Assert.Contains("Dosis única al nacer", Screen.Render(detail));
    }

    [Fact]
    public async Task FurgenciasShowsAlphabeticalOrByPathologySearchesAndOpensTheDetail()
    {
        var (phone, page) = await Catalogue.Open(() => new Furgencias());
        var list = page.FindByName<ListView>("FarmacoListView");
        // The list source is filled asynchronously, so reading groups before it is set would see
        // null.
        await Phone.WaitUntil(() => list.ItemsSource != null);
        Assert.Equal(new[] { "A", "F", "L", "N" }, Catalogue.Titles<FarmacoDetail>(list));

        // The pathology view groups by pathology, so one drug can appear in several of the 14
        // groups. A search there keeps every group with a matching drug.
        Screen.Tap(page, "patología");
        var byPathology = Catalogue.Groups<FarmacoDetail>(list);
        Assert.Equal(14, byPathology.Count);
        Assert.Equal(new[] { "Labetalol" }, byPathology.Single(g => g.Title == "Ictus").Rows.Select(r => r.Nombre));
        Catalogue.Search(page, "hipertensiva");
        Assert.Equal(new[] { "Emergencias Hipertensivas", "Ictus" }, Catalogue.Titles<FarmacoDetail>(list));

        Screen.Tap(page, "Labetalol");
        var detail = Assert.IsType<FarmacoDetailPage>(phone.CurrentPage);
        Assert.Equal("Labetalol", detail.Title);
        Assert.Contains("20 mg IV lento", Screen.Render(detail));
    }

    [Fact]
    public async Task FurgenciasAlphabeticalSearchMatchesNameOrIndications()
    {
        var (_, page) = await Catalogue.Open(() => new Furgencias());
        var list = page.FindByName<ListView>("FarmacoListView");
        await Phone.WaitUntil(() => list.ItemsSource != null);

        // "opioides" appears in none of the names, so the alphabetical search also matches the
        // indications.
        Catalogue.Search(page, "opioides");
        Assert.Equal("Naloxona", Catalogue.Groups<FarmacoDetail>(list).Single().Rows.Single().Nombre);
    }
}

public class TerminologiaTests
{
    [Fact]
    public async Task TermsGroupByFirstLetterSearchAndShowTheirDefinition()
    {
        var (phone, page) = await Catalogue.Open(() => new Terminologia());
        var list = page.FindByName<ListView>("termsListView");

        Assert.Equal(new[] { "A", "B", "C" }, Catalogue.Titles<TermDetail>(list));
        // Rows inside a letter group keep the data order, since Apnea comes before Anuria.
        Assert.Equal(new[] { "Apnea", "Anuria" }, Catalogue.Groups<TermDetail>(list)[0].Rows.Select(t => t.name));
        // "pulso" is not part of "Bradicardia" or of the definition shown, so the search matches
        // on more than those two texts.
        Catalogue.Search(page, "pulso");
        Assert.Equal("Bradicardia", Catalogue.Groups<TermDetail>(list).Single().Rows.Single().name);

        Screen.Tap(page, "Bradicardia");
        // Tapping a term shows its definition in an alert titled with the term.
        var alert = await phone.WaitForAlert("Bradicardia");
        Assert.Equal("Frecuencia cardiaca menor de 60 latidos por minuto.", alert.Message);
    }
}

public class ClinicalGuideTests
{
    static async Task<ItemViewModels> Load()
    {
        var guides = new ItemViewModels();
        // The view model loads its guides asynchronously after construction, so callers wait until
        // at least one item exists.
        await Phone.WaitUntil(() => guides.Items.Count > 0);
        return guides;
    }

    [Fact]
    public async Task GuidesLoadAndTheSearchIgnoresAccents()
    {
        // The blank page gives the view model a booted phone to raise its alerts on, and the
        // sample guide file is copied.
        await Catalogue.Open(() => new ContentPage());
        var guides = await Load();
        Assert.Equal(2, guides.FilteredItems.Count);

        // The unaccented uppercase query matches an accented name, and a query of only a space
        // counts as no filter.
        guides.SearchQuery = "NEUMONIA";
        Assert.Equal("Neumonía adquirida en la comunidad", guides.FilteredItems.Single().Name);
        guides.SearchQuery = " ";
        Assert.Equal(2, guides.FilteredItems.Count);
    }

    [Fact]
    public async Task AChosenDocumentIsDownloadedToTheCacheOpenedAndLaterOpenedWithoutTheNetwork()
    {
        // No using here, because the servers are disposed partway through the test to show that
        // the cached copy opens without them.
        var servers = Setup.ServersOnCopy();
        // The quick reference address is given a real file by copying a sample PDF to the name the
        // guide entry points at.
        File.Copy(Path.Combine(servers.DataFolder, "algoritmosnnn.pdf"), Path.Combine(servers.DataFolder, "asmaRR.pdf"));
        var (phone, _) = await Catalogue.Open(() => new ContentPage(), withData: false);
        // The guide list holds one entry whose two document addresses point at the stub servers.
        File.WriteAllText(Path.Combine(phone.AppDataDirectory, "GpcDb.json"),
            $"[{{\"Name\":\"Asma\",\"rr\":\"{servers.DbUrl}asmaRR.pdf\",\"er\":\"{servers.DbUrl}asmaER.pdf\"}}]");
        var guide = (await Load()).Items.Single();

        // The answer is set before the command runs, so the choice dialog returns the quick
        // reference option.
        phone.Answer("Referencia Rápida");
        guide.ShowDialogCommand.Execute(null);

        // The cache file name is built from the guide name plus "RR".
        var cached = Path.Combine(phone.CacheDirectory, "Asma RR.pdf");
        await Phone.WaitUntil(() => phone.Launched.Count == 1);
        Assert.Equal(cached, phone.Launched[0]);
        Assert.Equal(File.ReadAllBytes(Path.Combine(servers.DataFolder, "asmaRR.pdf")), File.ReadAllBytes(cached));
        Assert.True(guide.IsDownloaded);
        Assert.Equal(new[] { "Referencia Rápida", "Evidencias y Recomendaciones" }, phone.Alerts[0].Buttons);

        // With the servers gone, the second open can only succeed from the cache.
        servers.Dispose();
        phone.Answer("Referencia Rápida");
        guide.ShowDialogCommand.Execute(null);
        await Phone.WaitUntil(() => phone.Launched.Count == 2);
        Assert.Equal(cached, phone.Launched[1]);
    }

    [Fact]
    public async Task AFailedDownloadAlertsAndCancelDownloadsNothing()
    {
        // asmaER.pdf is not created here, so the servers cannot provide the ER document.
        using var servers = Setup.ServersOnCopy();
        var (phone, _) = await Catalogue.Open(() => new ContentPage(), withData: false);
        File.WriteAllText(Path.Combine(phone.AppDataDirectory, "GpcDb.json"),
            $"[{{\"Name\":\"Asma\",\"rr\":\"{servers.DbUrl}asmaRR.pdf\",\"er\":\"{servers.DbUrl}asmaER.pdf\"}}]");
        var guide = (await Load()).Items.Single();

        // With no answer set, the dialog is shown and closed with no choice, and no download is
        // attempted.
        guide.ShowDialogCommand.Execute(null);
        await Phone.WaitUntil(() => phone.Alerts.Count == 1);
        Assert.Empty(servers.Requests);

        phone.Answer("Evidencias y Recomendaciones");
        guide.ShowDialogCommand.Execute(null);

        var alert = await phone.WaitForAlert("Error");
        Assert.Equal("No fue posible descargar el archivo.", alert.Message);
        Assert.Empty(phone.Launched);
        // After the failed download nothing is launched and no cache file is left behind.
        Assert.False(File.Exists(Path.Combine(phone.CacheDirectory, "Asma ER.pdf")));
    }
}

public class MenuTests
{
    static async Task<(Phone, MainPage)> SubscribedMainPage()
    {
        var (phone, _) = await Catalogue.Open(() => new ContentPage(), withData: false);
        // An expiry date 30 days ahead, in day/month/year form, is stored before MainPage is
        // built, so the menu starts in its subscribed state.
        await SecureStorage.SetAsync("RALBETOR_Vigencia", DateTime.Now.Date.AddDays(30).ToString("dd/MM/yyyy"));
        var page = new MainPage();
        await phone.Push(page);
        return (phone, page);
    }

    [Fact]
    public async Task TheAlgoritmosTileOpensThePdfFromTheDataFolder()
    {
        var (phone, page) = await SubscribedMainPage();
        var pdf = Path.Combine(phone.AppDataDirectory, "algoritmosnnn.pdf");
        // The PDF is copied into the app data folder, which is where the tile looks for it.
        File.Copy(Path.Combine(AppContext.BaseDirectory, "ServerData", "algoritmosnnn.pdf"), pdf);

        Screen.Tap(page, "Algoritmos NNN");

        await Phone.WaitUntil(() => phone.Launched.Count == 1);
        Assert.Equal(pdf, phone.Launched[0]);
    }

    [Fact]
    public async Task TheAlgoritmosTileWithoutThePdfAlerts()
    {
        var (phone, page) = await SubscribedMainPage();

        Screen.Tap(page, "Algoritmos NNN");

        var alert = await phone.WaitForAlert("Error");
        Assert.Equal("El archivo no se encuentra en el almacenamiento local.", alert.Message);
        Assert.Empty(phone.Launched);
    }

    [Theory]
    [InlineData("searchx", typeof(MainPage))]
    [InlineData("iach", typeof(CGpt))]
    [InlineData("places", typeof(Place))]
    public async Task DiagnosticsListHeaderButtonsOpenTheirPages(string image, Type opened)
    {
        // Header buttons are tapped by their image name, and the wait follows the pushed page
        // type.
        var (phone, page) = await Catalogue.Open(() => new DiagnosticsListPage());

        Assert.True(Screen.Tap(page, image));

        await Phone.WaitUntil(() => phone.CurrentPage.GetType() == opened);
    }
}

public class MissingFileTests
{
    [Theory]
    [InlineData("Noc", "El archivo cifrado 'nsistemoc.json.enc' no se encontró en almacenamiento local.")]
    [InlineData("NocDetailPag", "No se encontró el archivo 'nsistemoc.json.enc' en almacenamiento local.")]
    [InlineData("NocEnlacePag", "No se encontró el archivo 'noChOs.json.enc' en almacenamiento local.")]
    [InlineData("Nic", "El archivo cifrado 'nsistemic.json.enc' no se encontró en almacenamiento local.")]
    [InlineData("NicDetailPag", "No se encontró el archivo 'nsistemic.json.enc' en almacenamiento local.")]
    [InlineData("Place", "El archivo 'PlacesDb.json' no se encontró en almacenamiento local.")]
    [InlineData("Medicamentos", "El archivo 'Drugs.json' no se encontró en almacenamiento local.")]
    [InlineData("Prescripcion", "El archivo 'prescripcionenfermera.json' no se encontró en almacenamiento local.")]
    [InlineData("Vaccines", "El archivo 'Vaccines.json' no se encontró en almacenamiento local.")]
    [InlineData("Furgencias", "No se encontró el archivo de base de datos necesario: farmacos.json")]
    [InlineData("Terminologia", "El archivo 'Terminos.json' no se encontró en almacenamiento local.")]
    public async Task EachCatalogueAlertsWhenItsFileIsMissing(string pageName, string message)
    {
        // Detail pages need a code, so they are built by hand. Every other page is created by name
        // from the app assembly's namespace.
        var (phone, page) = await Catalogue.Open<Page>(() => pageName switch
        {
            "NocDetailPag" => new NocDetailPag("1211"),
            "NicDetailPag" => new NicDetailPag("3320"),
            _ => (Page)Activator.CreateInstance(typeof(Noc).Assembly.GetType("Ralbetor." + pageName)),
        }, withData: false);

        var alert = await phone.WaitForAlert("Error");
        Assert.Equal(message, alert.Message);
        // A search without the data finds nothing and does not fail.
        if (page.FindByName<SearchBar>("searchBar") is SearchBar search)
            search.Text = "a";
    }

    [Fact]
    public async Task TheClinicalGuidesAlertWhenTheirFileIsMissing()
    {
        var (phone, _) = await Catalogue.Open(() => new ContentPage(), withData: false);

        // Building the view model starts the guide loading, and that alone raises the alert, so
        // the instance is not kept.
        new ItemViewModels();

        var alert = await phone.WaitForAlert("Aviso");
        Assert.StartsWith("No se encontró GpcDb.json en almacenamiento interno.", alert.Message);
    }
}
