/*
 * Wraps Android NFC foreground dispatch for the current activity and turns scanned tags into text
 * events. The constructor captures the activity and adapter once and prepares the intent filters
 * and pending intent. StartScanning enables dispatch, and the _isScanning flag lets OnPause and
 * OnResume switch dispatch off and back on around the activity lifecycle. Tag intents that reach
 * the activity are passed to HandleNewIntent, which formats the UID, technology list and a
 * manufacturer label and raises OnTagRead on the main thread.
 */
using Android.App;
using Android.Content;
using Android.Nfc;
using Android.OS;
using System;
using System.Threading.Tasks;
using System.Linq;


namespace minotec.Services;

public class NFCService : INFCService
{
    /// <summary>
    /// Null on devices without NFC hardware or when the constructor failed; each method that uses
    /// it checks it first, directly or through IsNfcAvailable.
    /// </summary>
    private readonly NfcAdapter _nfcAdapter;
    private readonly Activity _activity;
    /// <summary>
    /// Set by StartScanning and cleared only by StopScanning, so a pause keeps it true and the next
    /// resume turns dispatch back on.
    /// </summary>
    private bool _isScanning;
    private PendingIntent _pendingIntent;
    /// <summary>
    /// Both this and _pendingIntent stay null when no adapter was found.
    /// </summary>
    private IntentFilter[] _intentFilters;

    public event EventHandler<string> OnTagRead;
    public event EventHandler<string> OnError;

    public NFCService()
    {
        try
        {
            _activity = Platform.CurrentActivity;
            _nfcAdapter = NfcAdapter.GetDefaultAdapter(_activity);

            if (_nfcAdapter != null)
            {
                // Set up intent filter for multiple NFC intents
                var ndef = new IntentFilter(NfcAdapter.ActionNdefDiscovered);
                ndef.AddDataType("*/*");
                var tag = new IntentFilter(NfcAdapter.ActionTagDiscovered);
                var tech = new IntentFilter(NfcAdapter.ActionTechDiscovered);

                _intentFilters = new[] { ndef, tag, tech };

                // Create pending intent
                var intent = new Intent(_activity, _activity.GetType())
                    .AddFlags(ActivityFlags.SingleTop);

                // SingleTop delivers the tag to the running activity as a new intent instead of
                // starting another instance; from API 31 a mutability flag is required, and
                // Mutable lets the system add the tag extras to the intent.
                var flags = PendingIntentFlags.UpdateCurrent;
                if (OperatingSystem.IsAndroidVersionAtLeast(31))
                    flags |= PendingIntentFlags.Mutable;

                _pendingIntent = PendingIntent.GetActivity(_activity, 0, intent, flags);
            }
        }
        catch (Exception ex)
        {
        }
    }

    public bool IsNfcAvailable()
    {
        // An adapter exists whenever the hardware does, even when the user has NFC switched off,
        // so both checks are needed.
        return _nfcAdapter != null && _nfcAdapter.IsEnabled;
    }

    public async Task StartScanning()
    {
        try
        {
            // This exception is reported through OnError and then rethrown below, so the caller
            // gets both the event and a failed task.
            if (!IsNfcAvailable())
                throw new InvalidOperationException("NFC is not available on this device");

            _isScanning = true;
            _nfcAdapter.EnableForegroundDispatch(_activity, _pendingIntent, _intentFilters, null);
        }
        catch (Exception ex)
        {
            OnError?.Invoke(this, $"Error starting NFC: {ex.Message}");
            throw;
        }
    }

    public void StopScanning()
    {
        try
        {
            // Dispatch is disabled only if scanning was started; the flag is cleared either way.
            if (_nfcAdapter != null && _isScanning)
            {
                _nfcAdapter.DisableForegroundDispatch(_activity);
            }
            _isScanning = false;
        }
        catch (Exception ex)
        {
        }
    }

    public void OnResume()
    {
        try
        {
            // Foreground dispatch does not survive OnPause, so it is enabled again here on each
            // resume while scanning.
            if (_nfcAdapter != null && _isScanning)
            {
                _nfcAdapter.EnableForegroundDispatch(_activity, _pendingIntent, _intentFilters, null);
            }
        }
        catch (Exception ex)
        {
        }
    }

    public void OnPause()
    {
        try
        {
            if (_nfcAdapter != null && _isScanning)
            {
                _nfcAdapter.DisableForegroundDispatch(_activity);
            }
        }
        catch (Exception ex)
        {
        }
    }

    public void HandleNewIntent(Intent intent)
    {
        try
        {
            if (intent == null) return;

            // An intent without a tag extra is ignored and raises neither event.
            var tag = intent.GetParcelableExtra(NfcAdapter.ExtraTag) as Tag;
            if (tag != null)
            {
                // For a UID of bytes 04 A1 B2, the text reads "UID: 04A1B2" and the manufacturer
                // line reads NXP.
                var uid = tag.GetId();
                var techList = tag.GetTechList();

                // First byte of UID indicates manufacturer in ISO/IEC 14443
                var manufacturer = uid?[0] switch
                {
                    0x04 => "NXP",
                    0x05 => "Infineon",
                    0x07 => "Texas Instruments",
                    _ => "Unknown"
                };

                // Create detailed tag information
                var tagInfo = new System.Text.StringBuilder()
                    .AppendLine($"UID: {BitConverter.ToString(uid).Replace("-", "")}")
                    .AppendLine($"Type: {string.Join(", ", techList)}")
                    .AppendLine($"Manufacturer: {manufacturer}")
                    .ToString();

                // Ensure event is raised on main thread
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // The event is posted to the main thread, so subscribers may update UI
                    // directly.
                    OnTagRead?.Invoke(this, tagInfo);
                });
            }
        }
        catch (Exception ex)
        {
            // Unlike OnTagRead, this is raised on whatever thread called HandleNewIntent.
            OnError?.Invoke(this, $"Error handling NFC tag: {ex.Message}");
        }
    }

    /// <summary>
    /// Returns "Unknown" for a null or empty UID instead of throwing, and uses the same first-byte
    /// mapping as the inline switch.
    /// </summary>
    private string DetermineManufacturer(byte[] uid)
    {
        if (uid == null || uid.Length == 0) return "Unknown";

        // First byte of UID indicates manufacturer in ISO/IEC 14443
        return uid[0] switch
        {
            0x04 => "NXP",
            0x05 => "Infineon",
            0x07 => "Texas Instruments",
            _ => "Unknown"
        };
    }
}
