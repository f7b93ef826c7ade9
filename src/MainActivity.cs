/*
 * Runs as the app's launcher activity and passes NFC tag intents to the INFCService taken from
 * ServiceLocator. When the device has an NFC adapter, OnCreate builds three intent filters and a
 * pending intent that reopens this same activity. OnResume turns on foreground dispatch with them
 * and OnPause turns it off, so tags scanned while the app is in front arrive through OnNewIntent.
 * A tag that launched the app is read from the starting intent in OnStart.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Nfc;
using Android.Nfc.Tech;
using Android.OS;
using Android.Runtime;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using minotec.Services;
using Application = Android.App.Application;

namespace minotec;

/// <summary>
/// SingleTop sends a new intent for an activity already on top to OnNewIntent instead of creating
/// another instance, and the listed configuration changes do not recreate the activity.
/// </summary>
[Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTop,
    ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode |
                           ConfigChanges.ScreenLayout |
                           ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
public class MainActivity : MauiAppCompatActivity
{
    private INFCService _nfcService;
    private NfcAdapter _nfcAdapter;
    private PendingIntent _pendingIntent;
    private IntentFilter[] _intentFilters;
    private bool _isHandlingIntent;
    private IntentFilter _ndefFilter;
    private IntentFilter _techFilter;
    private IntentFilter _tagFilter;
    private IntentFilter[] _filters;
    private string[][] _techLists;

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        try
        {
            // GetDefaultAdapter returns null on devices without NFC. The NFC fields then stay
            // null, and OnResume and OnPause skip dispatch.
            _nfcAdapter = NfcAdapter.GetDefaultAdapter(this);
            if (_nfcAdapter != null)
            {
                var ndefFilter = new IntentFilter(NfcAdapter.ActionNdefDiscovered);
                ndefFilter.AddDataType("*/*");

                var techFilter = new IntentFilter(NfcAdapter.ActionTechDiscovered);
                var tagFilter = new IntentFilter(NfcAdapter.ActionTagDiscovered);

                _intentFilters = new[] { ndefFilter, tagFilter, techFilter };

                // The intent targets this activity's own class, so dispatched tags come back to
                // this instance.
                var intent = new Intent(this, GetType()).AddFlags(ActivityFlags.SingleTop);

                var pendingIntentFlags = PendingIntentFlags.UpdateCurrent;
                // From API 31 a PendingIntent must state its mutability, and a mutable one lets
                // the system add the tag extras to the intent.
                if (OperatingSystem.IsAndroidVersionAtLeast(31))
                {
                    pendingIntentFlags |= PendingIntentFlags.Mutable; // FLAG_MUTABLE = 0x02000000
                }

                _pendingIntent = PendingIntent.GetActivity(this, 0, intent, pendingIntentFlags);

            }
        }
        catch (Exception ex)
        {
        }
    }

    protected override void OnStart()
    {
        base.OnStart();
        // OnStart runs each time the activity becomes visible, so whatever NFC intent Intent holds
        // at that moment, including one stored by OnNewIntent, is handled then.
        if (Intent?.Action == NfcAdapter.ActionTagDiscovered ||
            Intent?.Action == NfcAdapter.ActionNdefDiscovered ||
            Intent?.Action == NfcAdapter.ActionTechDiscovered)
        {
            HandleIntent(Intent);
        }
    }

    protected override void OnResume()
    {
        base.OnResume();
        try
        {
            if (_nfcAdapter != null && _pendingIntent != null)
            {
                // Dispatch is enabled only while the activity is resumed. The null tech-list
                // argument leaves matching to the three filters.
                _nfcAdapter.EnableForegroundDispatch(this, _pendingIntent, _intentFilters, null);
            }
        }
        catch (Exception ex)
        {
        }
    }

    protected override void OnPause()
    {
        base.OnPause();
        try
        {
            if (_nfcAdapter != null)
            {
                // Pairs with the enable in OnResume and must run before the activity leaves the
                // foreground.
                _nfcAdapter.DisableForegroundDispatch(this);
            }
        }
        catch (Exception ex)
        {
        }
    }

    protected override void OnNewIntent(Intent intent)
    {
        base.OnNewIntent(intent);
        try
        {
            // Skips a call that arrives while another is in progress; finally clears the flag even
            // when handling throws.
            if (_isHandlingIntent) return;
            _isHandlingIntent = true;

            if (IsNfcIntent(intent))
            {
                var nfcService = ServiceLocator.GetService<INFCService>();
                if (nfcService != null)
                {
                    // Stores the tag intent so later reads of Intent, such as in OnStart, see the
                    // newest scan.
                    Intent = intent; // Update current intent
                    nfcService.HandleNewIntent(intent);
                }
            }
        }
        catch (Exception ex)
        {
        }
        finally
        {
            _isHandlingIntent = false;
        }
    }

    private bool IsNfcIntent(Intent intent)
    {
        // A null intent gives false; otherwise the action must equal one of the three discovery
        // actions.
        return intent != null &&
               (NfcAdapter.ActionTechDiscovered.Equals(intent.Action) ||
                NfcAdapter.ActionTagDiscovered.Equals(intent.Action) ||
                NfcAdapter.ActionNdefDiscovered.Equals(intent.Action));
    }

    private void HandleTag(Tag tag, Intent originalIntent)
    {
        try
        {
            string[] techList = tag.GetTechList();

            // MifareUltralight is checked before NfcA, so a tag listing both takes only the
            // Ultralight path.
            if (techList.Contains("android.nfc.tech.MifareUltralight"))
            {
                var mifare = MifareUltralight.Get(tag);
                try
                {
                    mifare.Connect();
                    if (mifare.IsConnected)
                    {
                        mifare.ReadPages(0);
                    }
                    mifare.Close();
                }
                catch (Exception ex)
                {
                }
            }
            else if (techList.Contains("android.nfc.tech.NfcA"))
            {
                var nfcA = NfcA.Get(tag);
                try
                {
                    nfcA.Connect();
                    if (nfcA.IsConnected)
                    {
                        byte[] selectCommand = new byte[] { 0x30, 0x00 };
                        nfcA.Transceive(selectCommand);
                    }
                    nfcA.Close();
                }
                catch (Exception ex)
                {
                }
            }


            // The service gets the original intent even when a connect attempt above failed,
            // because those exceptions are caught inside their own branch.
            var nfcService = ServiceLocator.GetService<INFCService>();
            if (nfcService != null)
            {
                nfcService.HandleNewIntent(originalIntent);  // Pass original intent
            }
        }
        catch (Exception ex)
        {
        }
    }

    private void HandleIntent(Intent intent)
    {
        try
        {
            if (intent != null)
            {
                if (intent.HasExtra(NfcAdapter.ExtraTag))
                {
                    // Only an intent whose ExtraTag extra is a Tag reaches the service.
                    var tag = intent.GetParcelableExtra(NfcAdapter.ExtraTag) as Tag;
                    if (tag != null)
                    {
                        // NfcA.Get returns null for a tag without NfcA support. The connect is
                        // then skipped, but the intent still goes to the service.
                        var tech = NfcA.Get(tag);
                        if (tech != null)
                        {
                            tech.Connect();
                            tech.Close();
                        }

                        // The tag that launched the app reaches the NFC service like a later scan.
                        ServiceLocator.GetService<INFCService>()?.HandleNewIntent(intent);
                    }
                }
            }
        }
        catch (Exception ex)
        {
        }
    }
}
