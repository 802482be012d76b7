/*
 * Runs the site's Jobs.ashx inside an ASP.NET application hosted by WebHost.Server, and checks its
 * upload and user-cookie jobs through full requests. One SiteFixture is shared by every test in
 * the class, so the application and its temporary Letter folder are built once and removed when
 * the class finishes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Xunit;

namespace Tests
{
    // An ASP.NET application over a site of the tests' Jobs.ashx, whose Letter is a temporary folder.
    public class SiteFixture : IDisposable
    {
        /// <summary>
        /// A GUID-named folder keeps fixtures apart. It ends with '/' because the site, storage and
        /// web.config paths are built from it by string concatenation.
        /// </summary>
        public readonly string Letter = Path.Combine(Path.GetTempPath(), "WebTests-" + Guid.NewGuid().ToString("N")) + "/";
        public readonly WebHost.Server Server;

        public SiteFixture()
        {
            string site = Letter + "site/";
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(site + "bin");
            // The upload folder is created before any request, since the uploaded files are
            // expected to land there.
            Directory.CreateDirectory(Letter + "Storage/upload");
            File.Copy(Path.Combine(bin, "site", "Jobs.ashx"), site + "Jobs.ashx");
            // Nt.dll goes into the site's bin so the application can load the handler's code;
            // Server.Start copies its own assembly there as well.
            File.Copy(Path.Combine(bin, "Nt.dll"), site + "bin/Nt.dll");
            // The Letter setting points the handler at this fixture's folder.
            File.WriteAllText(site + "web.config", "<configuration><appSettings><add key=\"Letter\" value=\"" + Letter + "\" /></appSettings></configuration>");
            Server = WebHost.Server.Start(site);
        }

        public void Dispose()
        {
            Directory.Delete(Letter, true);
        }
    }

    public class WebTests : IClassFixture<SiteFixture>
    {
        private readonly SiteFixture site;

        public WebTests(SiteFixture site)
        {
            this.site = site;
        }

        private string Upload(string fileName, string content, string allow)
        {
            string contentType;
            byte[] body = WebHost.Server.Form(fileName, Encoding.UTF8.GetBytes(content), out contentType);
            // The upload job takes the allowed extensions from the query, and its body holds
            // either the stored path or an error word.
            return site.Server.Process("POST", "Jobs.ashx", "job=upload&allow=" + allow, body, contentType, null).Body;
        }

        private WebHost.Reply Cookie(string query, string cookie)
        {
            return site.Server.Process("GET", "Jobs.ashx", query, null, null, cookie);
        }

        private static DateTime Expires(string setCookie)
        {
            // Takes the text after 'expires=' up to the next ';' and parses it with the RFC 1123
            // pattern "r", adjusted to UTC so it compares with DateTime.UtcNow.
            string expires = setCookie.Substring(setCookie.IndexOf("expires=") + 8).Split(';')[0];
            return DateTime.ParseExact(expires, "r", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
        }

        [Fact]
        public void UploadFileStoresAnAllowedFileWhereItsPathSays()
        {
            string path = Upload("photo.JPG", "image bytes", "gif|jpg|png");

            Assert.StartsWith("/upload/", path);
            Assert.EndsWith(".JPG", path);
            // The returned path is relative to Storage, so prefixing Letter + "Storage" finds the
            // file.
            Assert.Equal("image bytes", File.ReadAllText(site.Letter + "Storage" + path));
        }

        [Fact]
        public void UploadFileRefusesAnEmptyFileAndAnExtensionNotAllowed()
        {
            // An empty file gives 'isnull', and an extension outside the list, or no extension at
            // all, gives 'Expand'. The list may be split by '|', ', ' or ';', with or without
            // dots, and is matched without regard to case.
            Assert.Equal("isnull", Upload("", "", "txt"));
            Assert.Equal("Expand", Upload("a.exe", "x", "txt, jpg"));
            Assert.Equal("Expand", Upload("a", "x", "txt"));
            Assert.StartsWith("/upload/", Upload("a.TXT", "x", ".Txt;.jpg"));
        }

        [Fact]
        public void UserCookieAddsReadsAndRemovesTheCookie()
        {
            string added = Assert.Single(Cookie("job=add", null).SetCookies);
            Assert.StartsWith("user=ann;", added);
            Assert.Contains("path=/", added);
            // The job=add cookie expires about three hours ahead; a five-minute margin on either
            // side absorbs clock movement during the request.
            Assert.InRange(Expires(added), DateTime.UtcNow.AddMinutes(175), DateTime.UtcNow.AddMinutes(185));
            // With permanent=true, the expiry is pushed to the last year the calendar allows.
            Assert.True(Expires(Assert.Single(Cookie("job=add&permanent=true", null).SetCookies)).Year >= 9999);

            Assert.Equal("bob", Cookie("job=get", "user=bob").Body);
            Assert.Equal("null", Cookie("job=get", "other=1").Body);

            // Removal resends the current value with an expiry in the past; when there is no user
            // cookie, no Set-Cookie is sent at all.
            string removed = Assert.Single(Cookie("job=remove", "user=bob").SetCookies);
            Assert.StartsWith("user=bob;", removed);
            Assert.True(Expires(removed) < DateTime.UtcNow);
            Assert.Empty(Cookie("job=remove", "other=1").SetCookies);
        }
    }
}
