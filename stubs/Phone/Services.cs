// Stands in for the phone's platform services (storage, files, network, launcher, clipboard,
// file picker): MAUI's plain net10.0 build has none of them.
using System.Collections.Concurrent;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;

namespace Ralbetor.Stubs;

/// <summary>Preferences kept in memory for one boot.</summary>
class PhonePreferences : IPreferences
{
    readonly ConcurrentDictionary<string, object> _values = new();

    static string Key(string key, string sharedName) => (sharedName ?? "") + "/" + key;

    public bool ContainsKey(string key, string sharedName = null) => _values.ContainsKey(Key(key, sharedName));

    public void Remove(string key, string sharedName = null) => _values.TryRemove(Key(key, sharedName), out _);

    public void Clear(string sharedName = null)
    {
        foreach (var key in _values.Keys.Where(k => k.StartsWith((sharedName ?? "") + "/")))
            _values.TryRemove(key, out _);
    }

    public void Set<T>(string key, T value, string sharedName = null) => _values[Key(key, sharedName)] = value;

    public T Get<T>(string key, T defaultValue, string sharedName = null) =>
        _values.TryGetValue(Key(key, sharedName), out var value) && value is T typed ? typed : defaultValue;
}

/// <summary>Secure storage kept in memory for one boot.</summary>
class PhoneSecureStorage : ISecureStorage
{
    readonly ConcurrentDictionary<string, string> _values = new();

    public Task<string> GetAsync(string key) => Task.FromResult(_values.TryGetValue(key, out var value) ? value : null);

    public Task SetAsync(string key, string value)
    {
        _values[key] = value;
        return Task.CompletedTask;
    }

    public bool Remove(string key) => _values.TryRemove(key, out _);

    public void RemoveAll() => _values.Clear();
}

/// <summary>The app's data and cache folders, in a folder the caller chooses.</summary>
class PhoneFileSystem : IFileSystem
{
    public PhoneFileSystem(string root)
    {
        AppDataDirectory = Directory.CreateDirectory(Path.Combine(root, "data")).FullName;
        CacheDirectory = Directory.CreateDirectory(Path.Combine(root, "cache")).FullName;
    }

    public string AppDataDirectory { get; }

    public string CacheDirectory { get; }

    /// <summary>
    /// Every package file is missing here: the call throws FileNotFoundException at once, whereas
    /// MAUI opens the file bundled with the app.
    /// </summary>
    public Task<Stream> OpenAppPackageFileAsync(string filename) => throw new FileNotFoundException(filename);

    public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(false);
}

/// <summary>Internet unless switched off; a switch raises ConnectivityChanged.</summary>
class PhoneConnectivity : IConnectivity
{
    NetworkAccess _access = NetworkAccess.Internet;

    public NetworkAccess NetworkAccess
    {
        get => _access;
        set
        {
            _access = value;
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(value, ConnectionProfiles));
        }
    }

    /// <summary>
    /// Always WiFi, whatever NetworkAccess says, unlike MAUI, which reports the device's actual
    /// connections.
    /// </summary>
    public IEnumerable<ConnectionProfile> ConnectionProfiles => new[] { ConnectionProfile.WiFi };

    public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
}

/// <summary>Records every address or file that the app asks to open.</summary>
class PhoneLauncher : ILauncher
{
    public ConcurrentQueue<string> Opened { get; } = new();

    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

    /// <summary>
    /// Only records the address and reports success; MAUI hands it to another app.
    /// </summary>
    public Task<bool> OpenAsync(Uri uri)
    {
        Opened.Enqueue(uri.ToString());
        return Task.FromResult(true);
    }

    public Task<bool> OpenAsync(OpenFileRequest request)
    {
        Opened.Enqueue(request.File.FullPath);
        return Task.FromResult(true);
    }

    public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
}

class PhoneClipboard : IClipboard
{
    string _text;

    public bool HasText => !string.IsNullOrEmpty(_text);

    public Task SetTextAsync(string text)
    {
        _text = text;
        ClipboardContentChanged?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }

    public Task<string> GetTextAsync() => Task.FromResult(_text);

    public event EventHandler<EventArgs> ClipboardContentChanged;
}

/// <summary>Returns the file that the caller chose, or null (the user cancelled).</summary>
class PhoneFilePicker : IFilePicker
{
    public string ChosenFile { get; set; }

    public Task<FileResult> PickAsync(PickOptions options = null) =>
        Task.FromResult(ChosenFile == null ? null : new FileResult(ChosenFile));

    public Task<IEnumerable<FileResult>> PickMultipleAsync(PickOptions options = null) =>
        Task.FromResult<IEnumerable<FileResult>>(ChosenFile == null ? Array.Empty<FileResult>() : new[] { new FileResult(ChosenFile) });
}

/// <summary>Runs every dispatched action at once on the caller's thread.</summary>
class PhoneDispatcher : IDispatcher, IDispatcherProvider
{
    public bool IsDispatchRequired => false;

    /// <summary>
    /// Runs the action inline and synchronously, whereas MAUI's dispatcher queues it on the UI
    /// thread.
    /// </summary>
    public bool Dispatch(Action action)
    {
        action();
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => action());
        return true;
    }

    /// <summary>
    /// Throws, unlike MAUI, which returns a timer, so any code that creates a dispatcher timer
    /// fails here.
    /// </summary>
    public IDispatcherTimer CreateTimer() => throw new NotSupportedException();

    public IDispatcher GetForCurrentThread() => this;
}

/// <summary>The phone's sizes for named font sizes such as "Small" in XAML.</summary>
class PhoneFontSizes : IFontNamedSizeService
{
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10,
        NamedSize.Small or NamedSize.Caption => 12,
        NamedSize.Medium => 16,
        NamedSize.Large => 20,
        NamedSize.Subtitle => 18,
        NamedSize.Title => 22,
        NamedSize.Header => 24,
        _ => 14,
    };
}
