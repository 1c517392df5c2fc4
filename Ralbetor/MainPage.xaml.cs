/*
 * Home page that gates every feature behind a subscription expiry date kept in SecureStorage. Each
 * time the page appears, it reads that date and sets IsSubscriptionValid and a status message.
 * Change notifications then update the view bound to the page. The tap handlers read the flag:
 * when it is true they push a new feature page or open a local PDF, and otherwise they show an
 * alert.
 */
using System;




using System.Text.Json;

using System.Text.Json.Serialization;

using System.Threading.Tasks;

using System.IO;



using System.Net.Http;

using System.ComponentModel;

using Newtonsoft.Json;

using System.Text.Encodings.Web;

using Microsoft.Maui.Controls;

using Microsoft.Maui.Storage;

using Microsoft.Maui.ApplicationModel;



namespace Ralbetor;



[System.Diagnostics.CodeAnalysis.SuppressMessage("Interoperability", "CA1416")]

public partial class MainPage : ContentPage, INotifyPropertyChanged

{

    /// <summary>
    /// SecureStorage key holding the expiry as text in dd/MM/yyyy form; a missing, empty or
    /// differently formatted value counts as no subscription.
    /// </summary>
    const string KeyVigencia = "RALBETOR_Vigencia";

    bool _isSubscriptionValid = false;

    /// <summary>
    /// Raises PropertyChanged on every set, even when the value is unchanged.
    /// </summary>
    public bool IsSubscriptionValid

    {

        get => _isSubscriptionValid;

        set

        {

            _isSubscriptionValid = value;

            OnPropertyChanged(nameof(IsSubscriptionValid));

        }

    }



    string _vigenciaMensaje;

    public string VigenciaMensaje

    {

        get => _vigenciaMensaje;

        set

        {

            _vigenciaMensaje = value;

            OnPropertyChanged(nameof(VigenciaMensaje));

        }

    }





    public MainPage()

    {

        InitializeComponent();

        // The page is its own binding source, so the view binds straight to IsSubscriptionValid
        // and VigenciaMensaje.
        BindingContext = this;

    }



    async Task CheckSubscriptionStatusAsync()

    {

        var vigenciaStr = await SecureStorage.GetAsync(KeyVigencia);

        if (!string.IsNullOrEmpty(vigenciaStr) && DateTime.TryParseExact(vigenciaStr, "dd/MM/yyyy", null, System.Globalization.DateTimeStyles.None, out DateTime vigencia))

        {

            DateTime hoy = DateTime.Now.Date;

            // Both dates fall at midnight, so Days is a whole count. An expiry six or more days
            // ahead is valid. From 0 to 5 days, today included, it is valid with a warning, and -1
            // or less means expired. For example, an expiry three days ahead gives daysLeft 3 and
            // takes the warning branch.
            int daysLeft = (vigencia - hoy).Days;

            if (daysLeft >= 6)

            {

                VigenciaMensaje = $"✔️ Vigencia: {vigencia:dd/MM/yyyy}";

                IsSubscriptionValid = true;

            }

            else if (daysLeft >= 0 && daysLeft <= 5)

            {

                VigenciaMensaje = $"⚠️ Vigencia: {vigencia:dd/MM/yyyy} suscripción por caducar";

                IsSubscriptionValid = true;

            }

            else

            {

                VigenciaMensaje = "❌ Vigencia: Es tiempo de renovar.";

                IsSubscriptionValid = false;

            }

        }

        else

        {

            VigenciaMensaje = "❌ Vigencia: Es tiempo de renovar.";

            IsSubscriptionValid = false;

        }

    }



    protected override void OnAppearing()

    {

        base.OnAppearing();

        // Not awaited: OnAppearing returns before the SecureStorage read finishes, so a tap in
        // that gap sees the previous flag, which is false on first display.
        CheckSubscriptionStatusAsync();

    }



    /// <summary>
    /// Each tap handler reads IsSubscriptionValid at tap time and pushes a new page instance only
    /// when it is true.
    /// </summary>
    private async void OnDiagnosticListTapped(object sender, EventArgs e)

    {

        if (IsSubscriptionValid)

            await Navigation.PushAsync(new DiagnosticsListPage());

        else

            await DisplayAlert("Suscripción Inválida", "No existe ninguna suscripción vigente.", "OK");

    }



    private async void OnNocTapped(object sender, EventArgs e)

    {

        if (IsSubscriptionValid)

            await Navigation.PushAsync(new Ralbetor.Noc());

        else

            await DisplayAlert("Suscripción Inválida", "No existe ninguna suscripción vigente.", "OK");

    }



    private async void OnNicTapped(object sender, EventArgs e)

    {

        if (IsSubscriptionValid)

            await Navigation.PushAsync(new Ralbetor.Nic());

        else

            await DisplayAlert("Suscripción Inválida", "No existe ninguna suscripción vigente.", "OK");

    }



    private async void OnPlaceTapped(object sender, EventArgs e)

    {

        if (IsSubscriptionValid)

            await Navigation.PushAsync(new Ralbetor.Place());

        else

            await DisplayAlert("Suscripción Inválida", "No existe ninguna suscripción vigente.", "OK");

    }



    private async void OnCGptTapped(object sender, EventArgs e)

    {

        if (IsSubscriptionValid)

            await Navigation.PushAsync(new Ralbetor.CGpt());

        else

            await DisplayAlert("Suscripción Inválida", "No existe ninguna suscripción vigente.", "OK");

    }

    

    private async void OnAlgoritmosTapped(object sender, EventArgs e)

    {

        if (!IsSubscriptionValid)

        {

            await DisplayAlert("Suscripción Inválida", "No existe ninguna suscripción vigente.", "OK");

            return;

        }

        try

        {

            // The PDF must already be in the app data folder; this handler neither copies nor
            // downloads it.
            string pdfPath = Path.Combine(FileSystem.AppDataDirectory, "algoritmosnnn.pdf");

            if (!File.Exists(pdfPath))

            {

                await DisplayAlert("Error", "El archivo no se encuentra en el almacenamiento local.", "OK");

                return;

            }

            // Hands the file to the platform's default viewer; launcher failures land in the catch
            // and are shown with their message.
            await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(new OpenFileRequest

            {

                File = new ReadOnlyFile(pdfPath)

            });

        }

        catch (Exception ex)

        {

            await DisplayAlert("Error", "No se pudo abrir el PDF: " + ex.Message, "OK");

        }

    }





    /// <summary>
    /// Hides the event inherited from the page. Because the class lists INotifyPropertyChanged
    /// again, that interface's event maps to this one, and OnPropertyChanged below raises only it.
    /// </summary>
    public new event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)

    {

        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    }



}
