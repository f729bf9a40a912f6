/*
 * Integration test that starts the development server on a free loopback port and waits until it
 * answers. It then fetches the example login form tied to a fresh id and posts credentials to it.
 * Finally it checks that the server returns those values as a typed view model for that id.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using AmuseMvcExample.Models;
using Xunit;

namespace AmuseMvc.Tests
{
    public class WebDevServerTests
    {
        [Fact]
        public void WebDevServerReturnsTheModelPostedOnTheExampleForm()
        {
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
            // Binding to port 0 makes the OS pick a free port; the listener stops at once so the
            // server can take that port.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var server = new WebDevServer(Path.Combine(root, "AmuseMvcExample"), port,
                                          Path.Combine(root, "stubs/WebDevServer/bin/WebDev.WebServer.exe"));
            server.Start();
            try
            {
                Guid id = Guid.NewGuid();
                var client = new WebClient { BaseAddress = "http://localhost:" + port };
                string notReady = null;
                // Each WebException waits 300 ms and retries, but from the hundredth attempt the
                // filter no longer matches, so the exception escapes and fails the test after
                // about 30 seconds.
                for (int i = 0; notReady == null; i++)
                {
                    try
                    {
                        notReady = client.DownloadString("/" + id + ".amusemvc");
                    }
                    catch (WebException) when (i < 100)
                    {
                        Thread.Sleep(300);
                    }
                }
                Assert.Equal("", notReady);

                string form = client.DownloadString("/Authentication/ValidateUser/?AmuseId=" + id);
                Assert.Contains("name=\"UserName\"", form);
                Assert.Contains("type=\"password\"", form);
                // The action URL is HTML-decoded because the attribute can hold entity-encoded
                // characters such as &amp; in its query string.
                string action = WebUtility.HtmlDecode(Regex.Match(form, "action=\"([^\"]*)\"").Groups[1].Value);
                byte[] answer = client.UploadValues(action, new NameValueCollection { { "UserName", "amuse" }, { "Password", "mvc" } });
                Assert.Contains("You can close this window", Encoding.UTF8.GetString(answer));

                // A second post without an AmuseId must not replace the model already stored for
                // the id, which is read back below.
                client.UploadValues("/Authentication/ValidateUser", new NameValueCollection { { "UserName", "bob" }, { "Password", "secret" } });
                Assert.Equal("", client.DownloadString("/.amusemvc"));

                var model = (AuthenticationViewModel)server.GetViewModel(typeof(AuthenticationViewModel), id);
                Assert.Equal("amuse", model.UserName);
                Assert.Equal("mvc", model.Password);
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
