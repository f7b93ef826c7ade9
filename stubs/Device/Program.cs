// The phone stand-in's console: starts the app as Android would, prints the screen once the app is
// idle, and takes typed touches. Settings: DEVICE_DATA (the phone's data folder, default ./.device),
// DEVICE_NFC (on, off or none).
using Android;

var phone = Phone.Start(typeof(minotec.MainApplication).Assembly,
    Environment.GetEnvironmentVariable("DEVICE_DATA") ?? ".device",
    Environment.GetEnvironmentVariable("DEVICE_NFC") ?? "on");
var gate = new object();
var shown = "";
phone.Output = line =>
{
    lock (gate)
    {
        Console.WriteLine(line);
    }
};

void Show(bool always)
{
    lock (gate)
    {
        var screen = phone.Screen();
        if (always || screen != shown)
        {
            Console.Write(screen);
            Console.WriteLine("> commands: tap <n|text>, type <n|placeholder> <text>, pick <n> <item>, answer <button>, nfc <uid hex>, photo <path>, go <route>, back, screen, quit");
            shown = screen;
            phone.ClearToasts();
        }
    }
}

// The app also changes its screen by itself (the splash moves on, answers arrive): show it then.
_ = Task.Run(async () =>
{
    while (true)
    {
        await Task.Delay(250);
        if (phone.IsIdle())
        {
            Show(false);
        }
    }
});

Show(true);
string? input;
while ((input = Console.ReadLine()) != null)
{
    var parts = input.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
    if (parts.Length == 0)
    {
        continue;
    }
    var rest = parts.Length > 1 ? parts[1] : "";
    try
    {
        switch (parts[0])
        {
            case "tap": phone.Tap(rest); break;
            case "type": phone.Type(First(rest), Second(rest)); break;
            case "pick": phone.Pick(First(rest), Second(rest)); break;
            case "answer": phone.Answer(rest); break;
            case "nfc":
                if (!phone.Nfc(rest))
                {
                    Console.WriteLine("(no app took the tag: NFC is off or missing)");
                }
                break;
            case "photo": phone.NextPhoto = rest; break;
            case "go": phone.Go(rest); break;
            case "back": phone.Back(); break;
            case "screen": break;
            case "quit": return;
            default: Console.WriteLine($"unknown command '{parts[0]}'"); continue;
        }
    }
    catch (Exception ex)
    {
        Console.WriteLine($"! {ex.Message}");
    }
    phone.WaitForIdle();
    Show(true);
}

// "type 3 some text": the target is the first word, unless it names a placeholder in quotes.
static string First(string text) => text.StartsWith('"') ? text[1..text.IndexOf('"', 1)] : text.Split(' ', 2)[0];
static string Second(string text) => text.StartsWith('"') ? text[(text.IndexOf('"', 1) + 1)..].Trim() : text.Split(' ', 2).ElementAtOrDefault(1) ?? "";
