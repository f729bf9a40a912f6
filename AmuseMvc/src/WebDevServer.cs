/*
 * Starts a local development web server for a web app folder, opens controller actions in a
 * browser, and waits for each action's result, which it turns back into a view-model object.
 * RedirectToAction tags each request with a new Guid, passed as AmuseId, and GetViewModel polls
 * the server for a file named after that same Guid until it returns a non-empty XML body. That
 * body is then deserialized into the requested type. PortNumber is shared by the server's launch
 * arguments and every URL built here.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml.Serialization;

namespace AmuseMvc
{
    public class WebDevServer
    {
        private const string VirtualPath = "";
        private int _portNumber = 1162;
        private string _physicalWebAppPath = "";
        private string _webDevServerFile = @"C:\Program Files\Common Files\Microsoft Shared\DevServer\9.0\WebDev.WebServer.exe";
        private Process _process;

        private string LocalHostUrl
        {
            get { return string.Format("http://localhost:{0}", PortNumber); }
        }

        // ReSharper disable MemberCanBePrivate.Global
        public int PortNumber
        {
            get { return _portNumber; }
            set { _portNumber = value; }
        }

        public string WebDevServerFile
        {
            get { return _webDevServerFile; }
            set { _webDevServerFile = value; }
        }

        public string PhysicalWepAppPath
        {
            get { return _physicalWebAppPath; }
            set { _physicalWebAppPath = value; }
        }

        // ReSharper restore MemberCanBePrivate.Global

        public WebDevServer()
        {
        }

        public WebDevServer(string physicalWebAppPath)
        {
            _physicalWebAppPath = physicalWebAppPath;
        }

        public WebDevServer(string physicalWebAppPath, int portNumber)
        {
            _physicalWebAppPath = physicalWebAppPath;
            _portNumber = portNumber;
        }

        public WebDevServer(string physicalWebAppPath, int portNumber, String webDevServerFile)
        {
            _webDevServerFile = webDevServerFile;
            _portNumber = portNumber;
            _physicalWebAppPath = physicalWebAppPath;
        }

        public void Start()
        {
            // The Process object and its StartInfo are built only on the first Start, so changes
            // to the port, path or server file made after that are not picked up by later Start
            // calls.
            if (_process == null)
            {
                _process = new Process();
                _process.StartInfo.FileName = WebDevServerFile;
                _process.StartInfo.Arguments = String.Format("/port:{0} /path:\"{1}\" /virtual:\"{2}\"",
                                                             PortNumber, PhysicalWepAppPath, VirtualPath);
                _process.StartInfo.CreateNoWindow = true;
                _process.StartInfo.UseShellExecute = false;
            }
            _process.Start();
        }

        public void Stop()
        {
            // _process is kept after Kill, so a later Start relaunches the server with the same
            // settings.
            if (_process != null && !_process.HasExited)
            {
                _process.Kill();
            }
        }

        public object GetViewModel(Type viewModelClass, Guid requestId)
        {
            string result = GetResult(requestId);
            // The first poll happens at once; each retry polls and then sleeps one second, so the
            // loop ends as soon as a non-empty body arrives. There is no retry limit, so this
            // blocks until the server has written the result.
            while (string.IsNullOrEmpty(result))
            {
                result = GetResult(requestId);
                // ReSharper disable RedundantArgumentDefaultValue
                Thread.Sleep(1000);
                // ReSharper restore RedundantArgumentDefaultValue
            }
            return Deserialize(result, viewModelClass);
        }

        public Guid RedirectToAction(string controllerName, string controllerAction)
        {
            Guid requestId = Guid.NewGuid();

            string url = LocalHostUrl + "/" + controllerName + "/" + controllerAction + "/?AmuseId=" + requestId;
            // Mono's Process.Start of a URL never starts xdg-open, so on Unix the URL is handed to xdg-open.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                Process.Start("xdg-open", url);
            }
            else
            {
                Process.Start(url);
            }
            return requestId;
        }

        public object GetViewModelFromAction(string controllerName, string controllerAction, Type viewModelClass)
        {
            // The returned Guid links the browser request to the result polled for next.
            Guid requestId = RedirectToAction(controllerName, controllerAction);

            return GetViewModel(viewModelClass, requestId);
        }

        private static object Deserialize(string serializedObject, Type viewModelClass)
        {
            // The XML's root must match viewModelClass, or Deserialize throws.
            var xmlSerializer = new XmlSerializer(viewModelClass);
            return xmlSerializer.Deserialize(new StringReader(serializedObject));
        }

        private string GetResult(Guid requestId)
        {
            try
            {
                WebRequest wreq = WebRequest.Create(LocalHostUrl + "/" + requestId + ".amusemvc");
                wreq.Method = "GET";

                // A non-success status throws a WebException here. Any exception becomes an empty
                // string, and an empty body does too, which GetViewModel treats as "not ready
                // yet".
                WebResponse wresp = wreq.GetResponse();
                Console.WriteLine(((HttpWebResponse)wresp).StatusDescription);


                Stream s = wresp.GetResponseStream();
                var sr = new StreamReader(s);

                string result = sr.ReadToEnd();

                Console.WriteLine(result);

                // Closing the reader, the stream and the response releases the connection before
                // the next poll.
                sr.Close();
                s.Close();
                wresp.Close();

                return result;
            }
            //When we try to access the url before the result is written, we get an exception
            catch (Exception)
            {
                return "";
            }
        }
    }
}
