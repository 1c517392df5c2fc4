// Starts the server stand-ins, points the app's settings at them, boots the app on the phone
// stand-in with a fresh data folder and prints its screen as text.
// Commands, one a line: "tap <text>" taps the element whose visible text contains it; "back"
// presses the back button.
using Ralbetor.Stubs;

using var servers = Servers.Start().UseForApp();
var phone = Phone.Boot();
Console.WriteLine(Screen.Render(phone.CurrentPage));

string line;
while ((line = Console.ReadLine()) != null)
{
    line = line.Trim();
    int alertsBefore = phone.Alerts.Count;
    if (line.StartsWith("tap "))
    {
        if (!Screen.Tap(phone.CurrentPage, line[4..].Trim()))
            Console.WriteLine($"(no hay nada con el texto \"{line[4..].Trim()}\")");
    }
    else if (line == "back")
        await phone.Back();
    else if (line.Length > 0)
    {
        Console.WriteLine("(órdenes: tap <texto>, back)");
        continue;
    }
    else
        continue;

    // The app's handlers are async: give them a moment to finish.
    await Task.Delay(500);
    foreach (var alert in phone.Alerts.Skip(alertsBefore))
        Console.WriteLine($"[Alerta] {alert.Title}: {alert.Message ?? string.Join(" / ", alert.Buttons)}");
    Console.WriteLine(Screen.Render(phone.CurrentPage));
}
