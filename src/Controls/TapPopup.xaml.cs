/*
 * Shows a popup that waits for one NFC tag and pulls a UID line from its text. For a signed-in
 * Employee, it records a tap of the given type through the tap service, then closes. The
 * constructor subscribes to the NFC read and error events, OnAppearing starts scanning, and
 * OnDisappearing or Close stops scanning and unsubscribes. Every exit path completes the result
 * source with TrySetResult, so whichever finishes first releases WaitForResult callers and later
 * attempts do nothing.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Mopups.Pages;
using minotec.Services;
using System;
using System.Threading.Tasks;
using minotec.Models;

namespace minotec.Controls;

public partial class TapPopup : PopupPage
{
    private readonly INFCService _nfcService;
    /// <summary>
    /// Close passes null into this source, while every other exit sets an empty string.
    /// </summary>
    private readonly TaskCompletionSource<string> _taskCompletionSource;
    private readonly string _tapType;
    /// <summary>
    /// Once set, further tags and reader errors are ignored; it is set before any await so a second
    /// read arriving mid-processing is dropped.
    /// </summary>
    private bool _tagProcessed;
    /// <summary>
    /// Set when a close begins, so a cancel tap or late tag cannot start a second pop.
    /// </summary>
    private bool _isClosing;
    private readonly object _lockObject = new object();

    public TapPopup(string tapType)
    {
        InitializeComponent();
        _tapType = tapType;
        // May be null; then no events are wired and no scan starts, leaving only the cancel button
        // to close.
        _nfcService = ServiceLocator.GetService<INFCService>();
        if (_nfcService != null)
        {
            _nfcService.OnTagRead += OnNfcTagRead;
            _nfcService.OnError += OnNfcError;
        }

        _taskCompletionSource = new TaskCompletionSource<string>();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            if (_nfcService != null)
            {
                if (!_nfcService.IsNfcAvailable())
                {
                    // A device without NFC gets an alert, then Close(null) completes the result
                    // with null.
                    await DisplayAlert("Error", "NFC is not available on this device", "OK");
                    await Close(null);
                    return;
                }

                await _nfcService.StartScanning();
            }
        }
        catch (Exception ex)
        {
            System.Diagnostics.Debug.WriteLine($"Error starting NFC scan: {ex.Message}");
            await DisplayAlert("Error", "Failed to start NFC scanning", "OK");
            await Close(null);
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        if (_nfcService != null)
        {
            _nfcService.StopScanning();
            _nfcService.OnTagRead -= OnNfcTagRead;
            _nfcService.OnError -= OnNfcError;
        }
        // TrySetResult does nothing if a result was already set, so this only releases waiters
        // when the popup went away by another route.
        _taskCompletionSource.TrySetResult(string.Empty);
    }

    private async void OnNfcTagRead(object sender, string tagInfo)
    {
        try
        {
            if (_tagProcessed || _isClosing) return;

            // Validate tag info
            if (string.IsNullOrEmpty(tagInfo))
            {
                System.Diagnostics.Debug.WriteLine("Empty tag info received");
                return;
            }

            _tagProcessed = true;

            // Extract UID from tag info
            var lines = tagInfo.Split('\n');
            string uid = "";
            foreach (var line in lines)
            {
                if (line.StartsWith("UID:"))
                {
                    uid = line.Replace("UID:", "").Trim();
                    break;
                }
            }

            System.Diagnostics.Debug.WriteLine($"Extracted UID from tag: {uid}");

            if (string.IsNullOrEmpty(uid))
            {
                _isClosing = true;
                await DisplayAlert("Error", "No client ID found", "OK");
                _taskCompletionSource.TrySetResult(string.Empty);
                await Mopups.Services.MopupService.Instance.PopAsync(true);
                return;
            }

            var tapService = ServiceLocator.GetService<ITapSimulatorService>();
            var authService = ServiceLocator.AuthService;

            // Only a signed-in user whose role is exactly Employee records a tap.
            if (tapService != null && authService.IsAuthenticated && authService.CurrentRole == UserRole.Employee)
            {
                try
                {
                    var employeeId = authService.GetEmployeeId();
                    var employeeName = authService.GetEmployeeName();

                    // The tap type is passed as given and lowercased in the note, so "CheckIn"
                    // becomes "Visit checkin".
                    var response = await tapService.RecordTap(
                        uid,
                        "John",
                        "Doe",
                        "555-0123",
                        employeeId,
                        employeeName,
                        "Client's Home",
                        $"Visit {_tapType.ToLower()}",
                        _tapType);

                    _isClosing = true;
                    // The success alert, result and pop run via the main thread here, while the
                    // error paths call DisplayAlert directly.
                    await MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        await DisplayAlert("Success", $"{response.TapType} recorded successfully", "OK");
                        _taskCompletionSource.TrySetResult(string.Empty);
                        await Mopups.Services.MopupService.Instance.PopAsync(true);
                    });
                    return;
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine($"Error recording tap: {ex.Message}");
                    _isClosing = true;
                    await DisplayAlert("Error", "Failed to record tap", "OK");
                    _taskCompletionSource.TrySetResult(string.Empty);
                    await Mopups.Services.MopupService.Instance.PopAsync(true);
                    return;
                }
            }
        }
        catch (Exception ex)
        {
            System.Diagnostics.Debug.WriteLine($"Error processing NFC tag: {ex.Message}");
            _isClosing = true;
            await DisplayAlert("Error", "Failed to process NFC tag", "OK");
            _taskCompletionSource.TrySetResult(string.Empty);
            await Mopups.Services.MopupService.Instance.PopAsync(true);
        }
    }

    private async void OnNfcError(object sender, string error)
    {
        // Once a tag has been accepted, errors are ignored; otherwise the message is shown and
        // Close(null) ends the popup.
        if (_tagProcessed) return;

        await DisplayAlert("Error", error, "OK");
        await Close(null);
    }

    private async void OnCancelClicked(object sender, EventArgs e)
    {
        // Ignores a cancel once any close has begun, so the popup is not popped twice.
        if (_isClosing) return;
        _isClosing = true;
        _taskCompletionSource.TrySetResult(string.Empty);
        await Mopups.Services.MopupService.Instance.PopAsync(true);
    }

    /// <summary>
    /// Shared exit for missing NFC, scan-start failure and reader errors. It stops scanning,
    /// unsubscribes, completes the result and pops, logging rather than rethrowing any failure.
    /// </summary>
    private async Task Close(string? result)
    {
        try
        {
            if (_nfcService != null)
            {
                _nfcService.StopScanning();
                _nfcService.OnTagRead -= OnNfcTagRead;
                _nfcService.OnError -= OnNfcError;
            }

            _taskCompletionSource.TrySetResult(result);
            await Mopups.Services.MopupService.Instance.PopAsync(true);
        }
        catch (Exception ex)
        {
            System.Diagnostics.Debug.WriteLine($"Error closing popup: {ex.Message}");
        }
    }

    /// <summary>
    /// Callers await this to learn the popup has finished; a recorded tap's outcome is shown in an
    /// alert, not returned in the string.
    /// </summary>
    public Task<string> WaitForResult()
    {
        return _taskCompletionSource.Task;
    }
}
