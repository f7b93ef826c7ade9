/*
 * Contract for Android NFC scanning: it starts and stops scans, has hooks for activity resume and
 * pause, takes new intents, and raises string events for tag reads and errors.
 */
using Android.Nfc;
using System;
using System.Threading.Tasks;

namespace minotec.Services
{
    public interface INFCService
    {
        bool IsNfcAvailable();
        Task StartScanning();
        void StopScanning();
        void OnResume();
        void OnPause();
        event EventHandler<string> OnTagRead;
        event EventHandler<string> OnError;
        void HandleNewIntent(Android.Content.Intent intent);
    }
}
