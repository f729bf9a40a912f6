/*
 * Shows a login form on GET. On POST, it checks the submitted name and password through the
 * authentication service and redirects to a success page or an access-denied page.
 */
using AmuseMvcExample.Models;
using AmuseMvcWeb;
using System.Web.Mvc;

namespace AmuseMvcExample.Controllers
{
    [Amuse]
    public class AuthenticationController : Controller
    {
        readonly IAuthenticationService _authenticationService;
        public AuthenticationController() 
        {
            // The controller builds its own service instance here instead of receiving one from
            // outside.
            _authenticationService = new AuthenticationService(); 
        }

        public ActionResult ValidateUser()
        {
            return View(new AuthenticationViewModel());
        }

        [HttpPost]
        public ActionResult ValidateUser(AuthenticationViewModel authenticationViewModel)
        {
            string userName = authenticationViewModel.UserName;
            string password = authenticationViewModel.Password;
            // On success, the user name goes to LoginSuccessful as a route value. On failure,
            // AccessDenied gets no values.
            return _authenticationService.ValidateUser(userName, password) ? RedirectToAction("LoginSuccessful", new { userName }) : RedirectToAction("AccessDenied");
        }

        public ActionResult AccessDenied()
        {
            return View();
        }

        public ActionResult LoginSuccessful()
        {
            return View();
        }
    }
}
