/*
 * The credential check the controller calls. It returns true when the pair is accepted.
 */
namespace AmuseMvcExample.Models
{
    public interface IAuthenticationService
    {
        bool ValidateUser(string userName, string password);
    }
}
