using System;
using iTunesLib;

namespace Example
{
    /// <summary>
    /// Uses the libraries as a caller does, on the stand-ins of stubs/ where the host is missing.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            PlayerEvents();
        }

        // Subscribes to the player's events through the event interfaces, as a caller of the
        // player's COM object does; the stand-in player fires them.
        private static void PlayerEvents()
        {
            iTunes.Player player = new iTunes.Player(typeof(_IiTunesEvents), typeof(_IITConvertOperationStatusEvents));
            _IiTunesEvents_Event events = player.EventInterface<_IiTunesEvents_Event>();
            _IITConvertOperationStatusEvents_Event conversion = player.EventInterface<_IITConvertOperationStatusEvents_Event>();
            _IiTunesEvents_OnPlayerPlayEventEventHandler onPlay = track => Console.WriteLine("play: " + track);
            events.OnPlayerPlayEvent += onPlay;
            events.OnSoundVolumeChangedEvent += volume => Console.WriteLine("volume changed: " + volume);
            conversion.OnConvertOperationStatusChangedEvent += (message, done, total) => Console.WriteLine("conversion: " + message + " " + done + "/" + total);

            player.Fire<_IiTunesEvents>(sink => sink.OnPlayerPlayEvent("Track 1"));
            player.Fire<_IiTunesEvents>(sink => sink.OnSoundVolumeChangedEvent(80));
            player.Fire<_IITConvertOperationStatusEvents>(sink => sink.OnConvertOperationStatusChangedEvent("converting", 512, 2048));

            events.OnPlayerPlayEvent -= onPlay;
            player.Fire<_IiTunesEvents>(sink => sink.OnPlayerPlayEvent("Track 2"));
            Console.WriteLine("play handler removed; player sinks advised: " + player.SinkCount(typeof(_IiTunesEvents)));

            ((IDisposable)events).Dispose();
            ((IDisposable)conversion).Dispose();
            Console.WriteLine("after Dispose, sinks advised: " + player.SinkCount(typeof(_IiTunesEvents)) + " player, "
                + player.SinkCount(typeof(_IITConvertOperationStatusEvents)) + " conversion");
        }
    }
}
