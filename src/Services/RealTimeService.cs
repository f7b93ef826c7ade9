using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using SocketIOClient;
using minotec.Models;

namespace minotec.Services;

// Event args for agency request updates
public class AgencyRequestUpdateEventArgs : EventArgs
{
    public int RequestId { get; set; }
    public string AgencyId { get; set; }
    public int UserId { get; set; }
    public string Action { get; set; }
    public string AgencyName { get; set; }
}

/// <summary>
/// Socket.IO client that turns "agency_request_update" messages into events raised on the main
/// thread.
/// </summary>
public class RealTimeService : IRealTimeService
{
    private readonly string _serverUrl = MauiProgram.Configuration["RealTimeServerUrl"];
    private SocketIOClient.SocketIO _socket;
    private bool _isInitialized = false;

    public event EventHandler<AgencyRequestUpdateEventArgs> OnAgencyRequestUpdate;
    public bool IsConnected => _socket?.Connected ?? false;

    /// <summary>
    /// Null or any value that cannot be converted becomes 0, so 0 means "missing" to listeners.
    /// Longs are cast without a check, so values above int.MaxValue wrap around.
    /// </summary>
    private static int SafeConvertToInt32(object value)
    {
        if (value == null) return 0;
        
        try
        {
            return value switch
            {
                long l => (int)l,
                int i => i,
                string s => int.Parse(s),
                JsonElement j => int.Parse(j.ToString()),
                _ => Convert.ToInt32(value)
            };
        }
        catch (Exception ex)
        {
            return 0;
        }
    }

    public async Task InitializeAsync()
    {
        // Cleared on disconnect, so a later call builds a new socket; the old one is closed first.
        if (_isInitialized) return;

        try
        {
            // Configure Socket.IO client with more options
            var options = new SocketIOOptions
            {
                Transport = SocketIOClient.Transport.TransportProtocol.WebSocket,
                Path = "/socket.io",
                Reconnection = true,
                ReconnectionAttempts = 3,
                ReconnectionDelay = 2000
            };

            // A socket left from an earlier connection is closed and released, so its handlers
            // raise no second event.
            if (_socket != null)
            {
                await _socket.DisconnectAsync();
                _socket.Dispose();
            }

            _socket = new SocketIOClient.SocketIO(_serverUrl, options);

            // Set up connection event handlers
            _socket.OnConnected += (sender, e) =>
            {
                _isInitialized = true;
            };

            _socket.OnDisconnected += (sender, e) =>
            {
                _isInitialized = false;
                // Attempt to reconnect, unless Disconnect closed the connection on purpose
                if (e != DisconnectReason.IOClientDisconnect)
                    _ = Task.Run(async () => await ReconnectAsync());
            };

            _socket.OnReconnected += (sender, e) =>
            {
                _isInitialized = true;
            };

            _socket.OnError += (sender, e) =>
            {
            };

            // Set up agency request update handler
            _socket.On("agency_request_update", response =>
            {
                try
                {
                    // A missing key throws KeyNotFoundException and the message is dropped; the
                    // catch below logs it.
                    var data = response.GetValue<Dictionary<string, object>>(0);
                    
                    var requestId = SafeConvertToInt32(data["requestId"]);
                    var userId = SafeConvertToInt32(data["userId"]);
                    
                    var agencyId = data["agencyId"]?.ToString();
                    var action = data["action"]?.ToString();
                    var agencyName = data["agencyName"]?.ToString();

                    // Create event args
                    var args = new AgencyRequestUpdateEventArgs
                    {
                        RequestId = requestId,
                        AgencyId = agencyId,
                        UserId = userId,
                        Action = action,
                        AgencyName = agencyName
                    };

                    // Ensure event is raised on main thread
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        OnAgencyRequestUpdate?.Invoke(this, args);
                    });
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine($"Agency request update error: {ex}");
                }
            });

            // Connect to server
            await _socket.ConnectAsync();
        }
        catch (Exception ex)
        {
            _isInitialized = false;
            throw;
        }
    }

    public async Task ReconnectAsync()
    {
        if (_socket == null)
        {
            await InitializeAsync();
            return;
        }

        try
        {
            if (!_socket.Connected)
            {
                await _socket.ConnectAsync();
            }
        }
        catch (Exception ex)
        {
        }
    }

    public void Disconnect()
    {
        try
        {
            // Blocks until the disconnect completes; calling it on the UI thread freezes the UI
            // until then.
            _socket?.DisconnectAsync().Wait();
            _isInitialized = false;
        }
        catch (Exception ex)
        {
        }
    }
}
