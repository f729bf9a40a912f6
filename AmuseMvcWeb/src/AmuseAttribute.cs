/*
 * Before an action runs, saves its single argument in application state under the query-string
 * AmuseId plus ".amusemvc", so another request can read it. On a POST it also writes a page that
 * closes the browser window and ends the response.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace AmuseMvcWeb {
    public class AmuseAttribute : ActionFilterAttribute {

        public override void OnActionExecuting(ActionExecutingContext filterContext) { 
            // More than one argument throws; with none, the loop body never runs, so nothing is
            // stored and a POST gets no closing page.
            if (filterContext.ActionParameters.Values.Count > 1)
                throw new ApplicationException("Please pass only one param. If you have more parameters please create an own view model class in order to use it with Amuse.");

            foreach (var item in filterContext.ActionParameters.Values) {
                
                string requestId = filterContext.RequestContext.HttpContext.Request.QueryString["AmuseId"];

                if (!string.IsNullOrEmpty(requestId))
                    filterContext.HttpContext.Application[requestId + ".amusemvc"] = item; 

                if (filterContext.HttpContext.Request.HttpMethod.ToLower() == "post") { 
                    filterContext.HttpContext.Response.Write("You can close this window and continue at Enterprise Architect - Amuse. <!-- your requestId was " + HttpUtility.HtmlEncode(requestId) + "-->");
                    filterContext.HttpContext.Response.Write("<script>window.close();</script>");
                    // Ending the response here stops the request after the closing page is
                    // written.
                    filterContext.HttpContext.Response.End();
                }


                break;
            }
        } 
    } 
}
