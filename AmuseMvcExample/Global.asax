<%@ Application Inherits="AmuseMvcExample.MvcApplication" %>
