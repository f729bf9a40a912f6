/*
 * Writes an object kept in application state to the response as XML, then removes it, so each
 * stored object is served once.
 */
using System.Web;
using System.Xml.Serialization;
using System.IO;

namespace AmuseMvcWeb {
    public class AmuseHandler : IHttpHandler { 
     
        public bool IsReusable{ 
            get{ return false; }
        } 
      
        public void ProcessRequest(HttpContext context) { 
            context.Response.ContentType = "text/xml";
            // A path ending in "/42.amusemvc" gives the key "42.amusemvc", the form AmuseAttribute
            // stores under.
            string id = Path.GetFileName(context.Request.CurrentExecutionFilePath);
            object o = context.Application[id];
            // An unknown key leaves an empty text/xml response.
            if (o == null) return;
            XmlSerializer serializer = new XmlSerializer(o.GetType()); 
            serializer.Serialize(context.Response.OutputStream, o); 
            context.Application.Remove(id);
        }
    } 
}
