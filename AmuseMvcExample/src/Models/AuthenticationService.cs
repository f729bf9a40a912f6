/*
 * Accepts only one fixed name and password pair. Any other input, including null, returns false.
 */
namespace AmuseMvcExample.Models
{
    public class AuthenticationService : IAuthenticationService
    {
        public bool ValidateUser(string userName, string password)
        {
            return userName == "amuse" && password == "mvc";
        }
    }
}
