/*
 * Unit tests for the example authentication controller and the Amuse action filter, run in-process
 * without a web server. The controller must redirect to a success or a denial action depending on
 * the posted credentials, and the filter must reject an action that receives more than one
 * parameter.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using AmuseMvcExample.Controllers;
using AmuseMvcExample.Models;
using AmuseMvcWeb;
using Xunit;

namespace AmuseMvc.Tests
{
    public class AmuseMvcTests
    {
        [Theory]
        [InlineData("amuse", "mvc", "LoginSuccessful")]
        [InlineData("amuse", "wrong", "AccessDenied")]
        [InlineData("Amuse", "mvc", "AccessDenied")]
        [InlineData(null, null, "AccessDenied")]
        public void ValidateUserRedirectsOnTheCheck(string userName, string password, string action)
        {
            var result = (RedirectToRouteResult)new AuthenticationController().ValidateUser(
                new AuthenticationViewModel { UserName = userName, Password = password });

            Assert.Equal(action, result.RouteValues["action"]);
            // Only the successful case carries the user name in the route values; every denied
            // case, null input included, must leave it absent.
            Assert.Equal(action == "LoginSuccessful" ? userName : null, result.RouteValues["userName"]);
        }

        [Fact]
        public void AmuseRefusesMoreThanOneParameter()
        {
            var context = new ActionExecutingContext
            {
                ActionParameters = new Dictionary<string, object> { { "a", 1 }, { "b", 2 } }
            };

            Assert.Throws<ApplicationException>(() => new AmuseAttribute().OnActionExecuting(context));
        }
    }
}
