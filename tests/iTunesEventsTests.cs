/*
 * Checks the COM event wiring of the iTunesLib event interfaces against iTunes.Player. Adding a
 * handler advises a sink on the player's connection point, firing on the player reaches only the
 * matching handler with its arguments, and removing handlers or disposing the interface unadvises.
 * Each test gets a player with connection points for the main events and the conversion events.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using iTunesLib;
using Xunit;

namespace Tests
{
    public class iTunesEventsTests
    {
        /// <summary>
        /// Initialised per test instance, so every test starts with no sinks advised.
        /// </summary>
        private readonly iTunes.Player player = new iTunes.Player(typeof(_IiTunesEvents), typeof(_IITConvertOperationStatusEvents));

        [Fact]
        public void PlayerEventsReachTheirOwnHandlerWithTheirArguments()
        {
            _IiTunesEvents_Event events = player.EventInterface<_IiTunesEvents_Event>();
            List<string> got = new List<string>();
            events.OnPlayerPlayEvent += track => got.Add("play " + track);
            events.OnSoundVolumeChangedEvent += volume => got.Add("volume " + volume);
            events.OnDatabaseChangedEvent += (deleted, changed) => got.Add("database " + deleted + " " + changed);
            events.OnCOMCallsDisabledEvent += reason => got.Add("disabled " + reason);

            player.Fire<_IiTunesEvents>(sink => sink.OnPlayerPlayEvent("track 1"));
            player.Fire<_IiTunesEvents>(sink => sink.OnSoundVolumeChangedEvent(75));
            player.Fire<_IiTunesEvents>(sink => sink.OnDatabaseChangedEvent("d", "c"));
            player.Fire<_IiTunesEvents>(sink => sink.OnCOMCallsDisabledEvent(ITCOMDisabledReason.ITCOMDisabledReasonDialog));
            // No handler was added for OnQuittingEvent, so firing it adds nothing and the list
            // stays at four entries.
            player.Fire<_IiTunesEvents>(sink => sink.OnQuittingEvent());

            // The enum argument appears by member name, because string concatenation calls
            // ToString on it.
            Assert.Equal(new[] { "play track 1", "volume 75", "database d c", "disabled ITCOMDisabledReasonDialog" }, got);
        }

        [Fact]
        public void RemovingOneHandlerStopsOnlyItAndTheLastRemovalReleasesTheConnectionPoint()
        {
            _IiTunesEvents_Event events = player.EventInterface<_IiTunesEvents_Event>();
            List<string> got = new List<string>();
            _IiTunesEvents_OnPlayerStopEventEventHandler first = track => got.Add("first " + track);
            _IiTunesEvents_OnPlayerStopEventEventHandler second = track => got.Add("second " + track);
            events.OnPlayerStopEvent += first;
            events.OnPlayerStopEvent += second;

            events.OnPlayerStopEvent -= first;
            player.Fire<_IiTunesEvents>(sink => sink.OnPlayerStopEvent("a"));
            Assert.Equal(new[] { "second a" }, got);
            // Removing first leaves one sink advised, since second is still attached.
            Assert.Equal(1, player.SinkCount(typeof(_IiTunesEvents)));

            events.OnPlayerStopEvent -= second;
            // Removing the last handler unadvises, leaving no sink on the connection point.
            Assert.Equal(0, player.SinkCount(typeof(_IiTunesEvents)));

            events.OnPlayerStopEvent += first;
            player.Fire<_IiTunesEvents>(sink => sink.OnPlayerStopEvent("b"));
            // Adding again after all removals advises anew. The earlier entry stays in the list,
            // so it grows to two.
            Assert.Equal(new[] { "second a", "first b" }, got);
        }

        [Fact]
        public void DisposeUnadvisesEverySink()
        {
            _IiTunesEvents_Event events = player.EventInterface<_IiTunesEvents_Event>();
            int calls = 0;
            events.OnQuittingEvent += () => calls++;
            events.OnPlayerPlayEvent += track => calls++;
            _IITConvertOperationStatusEvents_Event convert = player.EventInterface<_IITConvertOperationStatusEvents_Event>();
            // The conversion interface has its own connection point on the same player, one per
            // source interface.
            convert.OnConvertOperationCompleteEvent += () => calls++;

            ((System.IDisposable)events).Dispose();
            ((System.IDisposable)convert).Dispose();

            // Disposing each event interface unadvises the sinks it added on both connection
            // points.
            Assert.Equal(0, player.SinkCount(typeof(_IiTunesEvents)));
            Assert.Equal(0, player.SinkCount(typeof(_IITConvertOperationStatusEvents)));
            player.Fire<_IiTunesEvents>(sink => sink.OnQuittingEvent());
            // Firing after disposal reaches no handler.
            Assert.Equal(0, calls);
        }

        [Fact]
        public void ConversionEventsReachTheirHandlers()
        {
            _IITConvertOperationStatusEvents_Event events = player.EventInterface<_IITConvertOperationStatusEvents_Event>();
            List<string> got = new List<string>();
            events.OnConvertOperationStatusChangedEvent += (message, done, total) => got.Add(message + " " + done + "/" + total);
            events.OnConvertOperationCompleteEvent += () => got.Add("complete");

            // The three arguments arrive in order, giving 'converting 512/2048'.
            player.Fire<_IITConvertOperationStatusEvents>(sink => sink.OnConvertOperationStatusChangedEvent("converting", 512, 2048));
            player.Fire<_IITConvertOperationStatusEvents>(sink => sink.OnConvertOperationCompleteEvent());

            Assert.Equal(new[] { "converting 512/2048", "complete" }, got);
        }

        [Fact]
        public void FailedLookupLeavesNothingSubscribedAndTheNextAddTriesAgain()
        {
            // This player has no connection point for the conversion events, so
            // FindConnectionPoint throws COMException with CONNECT_E_NOCONNECTION.
            iTunes.Player withoutConversion = new iTunes.Player(typeof(_IiTunesEvents));
            _IITConvertOperationStatusEvents_Event events = withoutConversion.EventInterface<_IITConvertOperationStatusEvents_Event>();

            _IITConvertOperationStatusEvents_OnConvertOperationCompleteEventEventHandler handler = () => { };

            // The second add looks the connection point up again instead of using a null one.
            Assert.Throws<COMException>(() => events.OnConvertOperationCompleteEvent += handler);
            // The second add throws as well, showing the failed lookup left nothing cached.
            Assert.Throws<COMException>(() => events.OnConvertOperationCompleteEvent += handler);
            // Removing a handler that was never subscribed, and disposing afterwards, must not
            // throw.
            events.OnConvertOperationCompleteEvent -= handler;
            ((System.IDisposable)events).Dispose();
        }
    }
}
