using System;
using System.IO;
using iTunesLib;
using SevenZip;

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
            ZipAndUnzip(args[0]);
            UploadToSite(args[1]);
        }

        // Sends the site an upload of the file with a cookie, through the web host stand-in, and
        // prints the stored path and the cookies that came back.
        private static void UploadToSite(string file)
        {
            // The Storage folders the site's web.config (Letter) and page use.
            Directory.CreateDirectory("/tmp/NtExample/Storage/upload");
            WebHost.Server server = WebHost.Server.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site"));
            string contentType;
            byte[] body = WebHost.Server.Form(Path.GetFileName(file), File.ReadAllBytes(file), out contentType);
            WebHost.Reply reply = server.Process("POST", "Upload.ashx", "", body, contentType, "visits=4");
            Console.WriteLine("stored: " + reply.Body + " (in /tmp/NtExample/Storage" + reply.Body + ")");
            foreach (string cookie in reply.SetCookies)
            {
                Console.WriteLine("Set-Cookie: " + cookie);
            }
        }

        // Compresses the folder into a zip archive, reports the archive's format and extracts it
        // again into another folder.
        private static void ZipAndUnzip(string folder)
        {
            string work = Path.Combine(Path.GetTempPath(), "Example-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(work);
            string archive = Path.Combine(work, "folder.zip");
            new ZipHelper().ZipDictory(folder, archive);
            Console.WriteLine("zipped " + folder + " into " + archive + ", format " + ZipHelper.GetExtensionFormat(archive));
            string extracted = Path.Combine(work, "extracted");
            Console.WriteLine("extracted: " + ZipHelper.UnZip(archive, extracted) + ", "
                + Directory.GetFiles(extracted, "*", SearchOption.AllDirectories).Length + " files in " + extracted);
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
