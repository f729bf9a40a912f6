using System;
using System.IO;
using AmuseMvc;
using AmuseMvcExample.Models;

namespace AmuseMvcCaller
{
    /// <summary>
    /// The caller's side: starts the example web app on the stand-in development server, opens its login form in the
    /// browser and prints the user name and password that a person posts there.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../.."));
            var server = new WebDevServer(Path.Combine(root, "AmuseMvcExample"), 1162,
                                          Path.Combine(root, "stubs/WebDevServer/bin/WebDev.WebServer.exe"));
            server.Start();
            var model = (AuthenticationViewModel)server.GetViewModelFromAction("Authentication", "ValidateUser",
                                                                               typeof(AuthenticationViewModel));
            Console.WriteLine("UserName: " + model.UserName);
            Console.WriteLine("Password: " + model.Password);
            server.Stop();
        }
    }
}
