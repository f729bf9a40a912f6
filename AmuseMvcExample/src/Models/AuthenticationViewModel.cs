/*
 * Carries the login form's user name and password from the view to the controller.
 */
namespace AmuseMvcExample.Models
{
    public class AuthenticationViewModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
