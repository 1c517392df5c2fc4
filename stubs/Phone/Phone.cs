// Stands in for the phone that hosts the app: it boots MauiProgram.CreateMauiApp(), creates the
// window, supplies the platform services, answers alerts and raises Appearing for the pages shown.
using System.Reflection;
using HarmonyLib;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;

namespace Ralbetor.Stubs;

/// <summary>An alert or action sheet that the app showed.</summary>
public record Alert(string Title, string Message, string Accept, string Cancel, string[] Buttons);

public sealed class Phone
{
    static bool _patched;

    readonly PhoneLauncher _launcher = new();
    readonly PhoneConnectivity _connectivity = new();
    readonly PhoneFilePicker _filePicker = new();
    readonly PhoneClipboard _clipboard = new();
    readonly List<Alert> _alerts = new();
    readonly Queue<object> _answers = new();

    public Application App { get; private set; }

    public Window Window { get; private set; }

    public NavigationPage Navigation => (NavigationPage)Window.Page;

    /// <summary>The page on top of the navigation stack.</summary>
    public Page CurrentPage => Navigation.CurrentPage;

    public string AppDataDirectory => FileSystem.AppDataDirectory;

    public string CacheDirectory => FileSystem.CacheDirectory;

    /// <summary>Every address or file that the app asked the launcher to open, in order.</summary>
    public IReadOnlyList<string> Launched => _launcher.Opened.ToList();

    public string ClipboardText => _clipboard.GetTextAsync().Result;

    /// <summary>The file that the file picker returns; null means the user cancelled.</summary>
    public string ChosenFile
    {
        get => _filePicker.ChosenFile;
        set => _filePicker.ChosenFile = value;
    }

    /// <summary>Switching it raises ConnectivityChanged.</summary>
    public bool Internet
    {
        get => _connectivity.NetworkAccess == NetworkAccess.Internet;
        set => _connectivity.NetworkAccess = value ? NetworkAccess.Internet : NetworkAccess.None;
    }

    public IReadOnlyList<Alert> Alerts
    {
        get { lock (_alerts) return _alerts.ToList(); }
    }

    /// <summary>Queues the answers of the next alerts (bool) or action sheets (string).</summary>
    public void Answer(params object[] answers)
    {
        lock (_alerts)
            foreach (var answer in answers)
                _answers.Enqueue(answer);
    }

    /// <summary>
    /// Boots the app with its data and cache folders under root (a new temporary folder if null)
    /// and shows its first page.
    /// </summary>
    public static Phone Boot(string root = null)
    {
        var phone = new Phone();
        root ??= Directory.CreateTempSubdirectory("ralbetor-phone-").FullName;
        phone.InstallServices(root);

        var mauiApp = MauiProgram.CreateMauiApp();
        phone.App = (Application)mauiApp.Services.GetRequiredService<IApplication>();
        phone.Window = (Window)((IApplication)phone.App).CreateWindow(null);
        phone.AttachAlerts();

        var navigation = phone.Navigation;
        navigation.IsPlatformEnabled = true;
        // Without a platform handler NavigationPage raises no Pushed or Popped; its
        // CurrentPage still changes with every push and pop.
        navigation.PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == nameof(NavigationPage.CurrentPage))
                phone.Shown(navigation.CurrentPage);
        };
        phone.Shown(navigation.CurrentPage);
        return phone;
    }

    /// <summary>Pushes a page as the app's own PushAsync does.</summary>
    public Task Push(Page page) => Navigation.PushAsync(page);

    /// <summary>The back button: the page may handle it, else it is popped.</summary>
    public async Task Back()
    {
        if (!CurrentPage.SendBackButtonPressed() && Navigation.Navigation.NavigationStack.Count > 1)
            await Navigation.PopAsync();
    }

    /// <summary>A tap on a view's tap gesture, as the screen would send it.</summary>
    public static void Tap(View view)
    {
        var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().First();
        typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(tap, new object[] { view, null });
    }

    /// <summary>Waits until the condition holds, for the app's async handlers.</summary>
    public static async Task WaitUntil(Func<bool> condition, int timeoutMs = 10000)
    {
        var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
        while (!condition())
        {
            if (DateTime.UtcNow > deadline)
                throw new TimeoutException("La condición no se cumplió a tiempo.");
            await Task.Delay(20);
        }
    }

    /// <summary>Waits until an alert with this title has been shown, and returns it.</summary>
    public async Task<Alert> WaitForAlert(string title, int timeoutMs = 10000)
    {
        await WaitUntil(() => Alerts.Any(a => a.Title == title), timeoutMs);
        return Alerts.Last(a => a.Title == title);
    }

    Page _shown;

    void Shown(Page page)
    {
        if (_shown != null && _shown != page)
            ((IPageController)_shown).SendDisappearing();
        _shown = page;
        page.IsPlatformEnabled = true;
        ((IPageController)page).SendAppearing();
        // The alerts that the page asked for before it was shown.
        typeof(Page).GetMethod("FlushPendingActions", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(page, new object[] { page, EventArgs.Empty });
    }

    void InstallServices(string root)
    {
        DispatcherProvider.SetCurrent(new PhoneDispatcher());
        DependencyService.RegisterSingleton<IFontNamedSizeService>(new PhoneFontSizes());
        SetDefault(typeof(Preferences), "SetDefault", new PhonePreferences());
        SetDefault(typeof(SecureStorage), "SetDefault", new PhoneSecureStorage());
        SetDefault(typeof(FileSystem), "SetCurrent", new PhoneFileSystem(root));
        SetDefault(typeof(Connectivity), "SetCurrent", _connectivity);
        SetDefault(typeof(Launcher), "SetDefault", _launcher);
        SetDefault(typeof(Clipboard), "SetDefault", _clipboard);
        SetDefault(typeof(FilePicker), "SetDefault", _filePicker);

        if (!_patched)
        {
            // MainThread has no setter: its platform check answers true, so
            // BeginInvokeOnMainThread runs the action at once.
            var getter = AccessTools.PropertyGetter(typeof(MainThread), "PlatformIsMainThread");
            var harmony = new Harmony("ralbetor.phone");
            harmony.Patch(getter, prefix: new HarmonyMethod(typeof(Phone), nameof(IsMainThread)));
            // A picked file is read from its path, as the phone's file system would.
            harmony.Patch(AccessTools.Method(typeof(FileBase), "PlatformOpenReadAsync"),
                prefix: new HarmonyMethod(typeof(Phone), nameof(OpenRead)));
            _patched = true;
        }
    }

    static bool IsMainThread(ref bool __result)
    {
        __result = true;
        return false;
    }

    static bool OpenRead(FileBase __instance, ref Task<Stream> __result)
    {
        __result = Task.FromResult<Stream>(File.OpenRead(__instance.FullPath));
        return false;
    }

    static void SetDefault(Type type, string setter, object implementation) =>
        type.GetMethod(setter, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
            .Invoke(null, new[] { implementation });

    void AttachAlerts()
    {
        var services = new ServiceCollection();
        services.AddKeyedSingleton<Func<Page, AlertArguments, Task<bool>>>(
            "Microsoft.Maui.Controls.DisplayAlert", (_, _) => (page, args) =>
                Task.FromResult(Record(new Alert(args.Title, args.Message, args.Accept, args.Cancel, Array.Empty<string>()), args.Accept != null)));
        services.AddKeyedSingleton<Func<Page, ActionSheetArguments, Task<string>>>(
            "Microsoft.Maui.Controls.DisplayActionSheet", (_, _) => (page, args) =>
                Task.FromResult(Record(new Alert(args.Title, null, null, args.Cancel, args.Buttons.ToArray()), args.Cancel)));

        var handler = new WindowStandIn();
        handler.SetMauiContext(new MauiContext(services.BuildServiceProvider()));
        Window.Handler = handler;

        var alertManager = typeof(Window).GetProperty("AlertManager", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Window);
        alertManager.GetType().GetMethod("Subscribe", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
            .Invoke(alertManager, null);
    }

    T Record<T>(Alert alert, T defaultAnswer)
    {
        lock (_alerts)
        {
            _alerts.Add(alert);
            return _answers.Count > 0 ? (T)_answers.Dequeue() : defaultAnswer;
        }
    }

    /// <summary>A window handler with no platform view, only the services that alerts use.</summary>
    class WindowStandIn : ElementHandler<IElement, object>
    {
        public WindowStandIn() : base(new PropertyMapper<IElement, IElementHandler>())
        {
        }

        protected override object CreatePlatformElement() => new object();
    }
}
