/*
 * Checks PFCUploadLog by reading the folder the test FTP server writes into, whose path comes from
 * the broker's "ftp" data. Uploaded waits for exactly one zip under the user and date, checks its
 * name, retries until the file opens as a zip, and returns the entry names. One fact uploads after
 * login; the other uploads several dates for a user who never logged in.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ICSharpCode.SharpZipLib.Zip;
using RENVORIO;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>Job 5: PFCUploadLog zips a day's log folder to the FTP server the web service names (stubs/services.sh).</summary>
    public class LogUploadTests
    {
        static readonly string FtpFolder = (string)BrokerFixture.Broker.Data("ftp")["folder"];
        /// <summary>
        /// The same log root that the upload reads from, under the user's Personal folder.
        /// </summary>
        static readonly string LogFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ZENDAVEX", "API", "Log");

        /// <summary>Waits for the zips uploaded to &lt;id&gt;/&lt;date&gt;/ and returns their entry names.</summary>
        static string[] Uploaded(string id, string date)
        {
            string dir = Path.Combine(FtpFolder, id, date);
            Assert.True(BrokerFixture.WaitUntil(() => Directory.Exists(dir) && Directory.GetFiles(dir).Length > 0, 20000), dir);
            string zip = Directory.GetFiles(dir).Single();
            Assert.Matches(id + "_" + date + @"_ZENDAVEX_\d{6}\.zip$", zip);
            // The zip can appear before it is fully written, so opening is retried until it
            // succeeds.
            Assert.True(BrokerFixture.WaitUntil(() => { try { using (new ZipFile(zip)) return true; } catch { return false; } }));
            using (var z = new ZipFile(zip))
                return z.Cast<ZipEntry>().Select(e => e.Name).ToArray();
        }

        [Fact]
        public void UploadsTodaysLogsAfterLogin()
        {
            string today = DateTime.Now.ToString("yyyyMMdd");
            // Earlier uploads are removed so that Single sees only this run's zip.
            if (Directory.Exists(Path.Combine(FtpFolder, "8888006"))) Directory.Delete(Path.Combine(FtpFolder, "8888006"), true);
            string message;
            var api = BrokerFixture.Login("8888006", "pass006", out message);
            Assert.Equal("登入成功!", message);
            api.PFCGetMaxOrderQty("1");
            api.PFCUploadLog(today);

            string[] entries = Uploaded("8888006", today);
            api.PFCLogout();
            Assert.Contains(entries, e => e.StartsWith("8888006_") && e.EndsWith("/APILOG" + today + ".txt"));
        }

        [Fact]
        public void UploadsEachDateWithLogsWithoutLogin()
        {
            foreach (string date in new[] { "20200102", "20200103" })
            {
                Directory.CreateDirectory(Path.Combine(LogFolder, date, "8888003_090000000"));
                File.WriteAllText(Path.Combine(LogFolder, date, "8888003_090000000", "APILOG" + date + ".txt"), "PFCGetBaseData");
            }
            // The third date gets no log folder, so no upload folder should appear for it.
            if (Directory.Exists(Path.Combine(LogFolder, "20200104"))) Directory.Delete(Path.Combine(LogFolder, "20200104"), true);
            if (Directory.Exists(Path.Combine(FtpFolder, "8888003"))) Directory.Delete(Path.Combine(FtpFolder, "8888003"), true);
            // As in a program that never logged in: no action log yet.
            typeof(RENVORIO.RENVORIO).GetField("_APIActionLog", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

            // The dates go in as one comma-separated string, and each date with logs gets its own
            // zip.
            new SOLNOBEXTradeAPI().PFCUploadLog(BrokerFixture.WebService, "8888003", "20200102,20200103,20200104");

            Assert.Equal(new[] { "8888003_090000000/APILOG20200102.txt" }, Uploaded("8888003", "20200102").Where(e => e.EndsWith(".txt")));
            Assert.Equal(new[] { "8888003_090000000/APILOG20200103.txt" }, Uploaded("8888003", "20200103").Where(e => e.EndsWith(".txt")));
            Assert.False(Directory.Exists(Path.Combine(FtpFolder, "8888003", "20200104")));
        }
    }
}
