/*
 * Serves as a menu page whose click handlers each create a new page and push it onto the
 * navigation stack, so going back returns to this menu.
 */
namespace Ralbetor;

public partial class HomeMedicamentos : ContentPage
{
	public HomeMedicamentos()
	{
		InitializeComponent();
	}

    /// <summary>
    /// Handlers are async void to fit the event signature and await the push so navigation finishes
    /// inside the handler.
    /// </summary>
    private async void OnDosisClicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new Medicamentos());
    }

    private async void OnGoteoClicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new Prescripcion());
    }

    private async void OnFppClicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new Vaccines());
    }

    private async void OnInsulinasClicked(object sender, EventArgs e)
    {
        // The page is built from a file name plus a title, so one page class can show any named
        // HTML file.
        await Navigation.PushAsync(new HtmlPage("insulinas.html", "Insulinas"));
    }

    private async void OnUrgClicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new Furgencias());
    }

    /// <summary>
    /// This handler and the four after it all open the same Vaccines page as OnFppClicked.
    /// </summary>
    private async void OnPamClicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new Vaccines());
    }

    private async void OnPiClicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new Vaccines());
    }

    private async void OnHiperHipoClicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new Vaccines());
    }

    private async void OnHiperglucoClicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new Vaccines());
    }

    private async void OnHiperrinonClicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new Vaccines());
    }
}
