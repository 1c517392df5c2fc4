/*
 * HomePageTests taps every tile on the calculator home page and the medicines home page. It checks
 * the type of page that opens and, for the calculators, the title, the resource address loaded
 * into the web view, and that the HTML file sits in the output folder. CalculatorTests runs each
 * calculator's scripts in a Jint JavaScript engine, with no browser or document. Load executes the
 * page's inline and external scripts in document order, so later scripts can use earlier
 * definitions. The tests then call "resultado" with the field strings as one array and compare the
 * text it returns, including the message for an empty or non-numeric field.
 */
using System.Text.RegularExpressions;
using Jint;

namespace Ralbetor.Tests;

public class HomePageTests
{
    /// <summary>
    /// The cast to UrlWebViewSource only holds for pages that load their content from an address.
    /// </summary>
    static string Opened(Page page) => ((UrlWebViewSource)page.FindByName<WebView>("webView").Source).Url;

    [Fact]
    public async Task EachCalculatorTileOpensItsFile()
    {
        // No data files are copied, because the calculator pages read only their bundled HTML.
        var (phone, page) = await Catalogue.Open(() => new HomeCalcPage(), withData: false);
        var tiles = new Dictionary<string, (string File, string Title)>
        {
            ["Cálculo de Dosis"] = ("dosis.html", "Cálculo de Dosis"),
            ["Cálculo de Goteo"] = ("goteo.html", "Cálculo de Goteo"),
            ["Fecha de Parto"] = ("fpp.html", "Fecha de Parto"),
            ["IMC"] = ("imc.html", "IMC"),
            ["Presión Media Arterial"] = ("pam.html", "Presión Media Arterial"),
            ["Pérdidas Insensibles"] = ("pi.html", "Pérdidas Insensibles"),
            ["Soluciones Hipertónicas"] = ("concentracion.html", "Soluciones Hipertónicas/Hipotónicas"),
            ["Glucosadas"] = ("glucosa.html", "Cálculo de Glucosadas"),
            ["Clearance de Creatinina"] = ("rinon.html", "Clearance de Creatinina"),
        };
        foreach (var (tile, (file, title)) in tiles)
        {
            Assert.True(Screen.Tap(page, tile));
            var html = Assert.IsType<HtmlPage>(phone.CurrentPage);
            Assert.Equal(title, html.Title);
            // The web view address is a relative resource path, while the next check looks for the
            // same file under HtmlFiles in the output folder.
            Assert.Equal("Resources/HtmlFiles/" + file, Opened(html));
            Assert.True(File.Exists(Path.Combine(AppContext.BaseDirectory, "HtmlFiles", file)));
            // Going back returns to the home page, so the next tile can be found and tapped.
            await phone.Back();
        }
    }

    [Fact]
    public async Task EachMedicineTileOpensItsPage()
    {
        // The data files are copied, because the catalogue pages opened by these tiles read them.
        var (phone, page) = await Catalogue.Open(() => new HomeMedicamentos());
        var tiles = new Dictionary<string, Type>
        {
            ["Medicamentos de Urgencias"] = typeof(Furgencias),
            ["Medicamentos"] = typeof(Medicamentos),
            ["Prescripción enfermera"] = typeof(Prescripcion),
            ["Vacunas"] = typeof(Vaccines),
            ["Insulinas"] = typeof(HtmlPage),
        };
        foreach (var (tile, opened) in tiles)
        {
            Assert.True(Screen.Tap(page, tile));
            Assert.IsType(opened, phone.CurrentPage);
            await phone.Back();
        }
        // Insulinas opens the generic HtmlPage type like the calculators, so the loaded address is
        // checked separately here.
        Screen.Tap(page, "Insulinas");
        Assert.Equal("Resources/HtmlFiles/insulinas.html", Opened(phone.CurrentPage));
    }
}

public class CalculatorTests
{
    /// <summary>The page's scripts, in their order, run without a document.</summary>
    static Engine Load(string file)
    {
        var folder = Path.Combine(AppContext.BaseDirectory, "HtmlFiles");
        var engine = new Engine();
        // Group 2 holds the src value when there is one, and group 3 holds the inline body.
        // Singleline lets the body span several lines, and the lazy match stops at the first
        // closing tag. Only tags written exactly as <script> or <script src="..."> match.
        foreach (Match script in Regex.Matches(File.ReadAllText(Path.Combine(folder, file)), "<script( src=\"([^\"]+)\")?>(.*?)</script>", RegexOptions.Singleline))
            engine.Execute(script.Groups[2].Success ? File.ReadAllText(Path.Combine(folder, script.Groups[2].Value)) : script.Groups[3].Value);
        return engine;
    }

    /// <summary>
    /// The fields are wrapped in an object array so the script receives them as one array argument
    /// instead of separate arguments.
    /// </summary>
    static string Result(Engine page, params string[] fields) =>
        page.Invoke("resultado", new object[] { fields }).AsString();

    [Fact]
    public void Dosis()
    {
        var page = Load("dosis.html");
        // 10 equals 500 / 250 × 5, and the formatted result shows it with two decimals.
        Assert.Equal(10, page.Invoke("dosis", 500, 250, 5).AsNumber());
        Assert.Equal("Administrar 10.00 ml", Result(page, "500", "250", "5"));
        Assert.Equal("Escribe un número válido en cada campo.", Result(page, "500", "", "5"));
    }

    [Fact]
    public void Goteo()
    {
        var page = Load("goteo.html");
        // 480 / (8 × 3) = 20.0 and 480 / 8 = 60.0, so microdrops are three times the drops.
        Assert.Equal("20.0 gotas/min; 60.0 microgotas/min", Result(page, "480", "8"));
        Assert.Equal("Escribe un número válido en cada campo.", Result(page, "480", "ocho"));
    }

    [Fact]
    public void FechaDeParto()
    {
        var page = Load("fpp.html");
        // 8 October 2026 is 280 days after 1 January 2026, and the result is written
        // day/month/year.
        Assert.Equal("Fecha probable de parto: 08/10/2026", Result(page, "2026-01-01"));
        Assert.Equal("Escribe una fecha válida.", Result(page, ""));
    }

    [Fact]
    public void Imc()
    {
        var page = Load("imc.html");
        // 70 / 1.70² = 70 / 2.89 ≈ 24.2. The other rows give 18.4, 27.7 and 34.6, and each lands
        // in a different band.
        Assert.Equal("IMC 24.2 kg/m²: normal", Result(page, "70", "1.70"));
        Assert.Equal("IMC 18.4 kg/m²: bajo peso", Result(page, "53.2", "1.70"));
        Assert.Equal("IMC 27.7 kg/m²: sobrepeso", Result(page, "80", "1.70"));
        Assert.Equal("IMC 34.6 kg/m²: obesidad", Result(page, "100", "1.70"));
        Assert.Equal("Escribe un número válido en cada campo.", Result(page, "", "1.70"));
    }

    [Fact]
    public void PresionMediaArterial()
    {
        var page = Load("pam.html");
        // (120 + 2 × 80) / 3 ≈ 93.3.
        Assert.Equal("PAM 93.3 mmHg", Result(page, "120", "80"));
        Assert.Equal("Escribe un número válido en cada campo.", Result(page, "120", "x"));
    }

    [Fact]
    public void PerdidasInsensibles()
    {
        var page = Load("pi.html");
        // 70 × 24 × 0.5 = 840. A field holding only a space counts as invalid.
        Assert.Equal("Pérdidas insensibles: 840.0 ml", Result(page, "70", "24"));
        Assert.Equal("Escribe un número válido en cada campo.", Result(page, " ", "24"));
    }

    [Fact]
    public void SolucionesHipertonicas()
    {
        var page = Load("concentracion.html");
        // 500 × (2 − 0.9) / (17.7 − 0.9) ≈ 32.7 ml of the stronger solution, and the remaining
        // 467.3 ml is of the weaker one.
        Assert.Equal("467.3 ml al 0.9 % y 32.7 ml al 17.7 %", Result(page, "500", "2", "0.9", "17.7"));
        Assert.Equal("Escribe un número válido en cada campo.", Result(page, "500", "", "0.9", "17.7"));
    }

    [Fact]
    public void Glucosadas()
    {
        var page = Load("glucosa.html");
        // 500 × (10 − 5) / (50 − 5) ≈ 55.6 ml at 50 %, and the remaining 444.4 ml is at 5 %.
        Assert.Equal("444.4 ml al 5 % y 55.6 ml al 50 %", Result(page, "500", "10", "5", "50"));
        Assert.Equal("Escribe un número válido en cada campo.", Result(page, "abc", "10", "5", "50"));
    }

    [Fact]
    public void ClearanceDeCreatinina()
    {
        var page = Load("rinon.html");
        // (140 − 40) × 70 / (72 × 1) ≈ 97.2, and 0.85 times that is 82.6 for the "mujer" row.
        Assert.Equal("Clearance de creatinina: 97.2 ml/min", Result(page, "40", "70", "1", "hombre"));
        Assert.Equal("Clearance de creatinina: 82.6 ml/min", Result(page, "40", "70", "1", "mujer"));
        Assert.Equal("Escribe un número válido en cada campo.", Result(page, "40", "", "1", "mujer"));
    }

    [Fact]
    public void TheInsulinPageListsTheInsulinTypes()
    {
        var html = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "HtmlFiles", "insulinas.html"));
        // The pattern takes the first cell of each row written as <tr><td>, so a header row built
        // from th cells is not counted.
        var rows = Regex.Matches(html, "<tr><td>([^<]+)</td>").Select(m => m.Groups[1].Value);
        Assert.Equal(new[] { "Ultrarrápida", "Rápida", "Intermedia NPH", "Prolongada" }, rows);
        Assert.Contains("<th>Inicio</th><th>Pico</th><th>Duración</th>", html);
    }
}
