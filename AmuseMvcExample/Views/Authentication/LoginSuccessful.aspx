<%@ Page Inherits="System.Web.Mvc.ViewPage" %>
<html>
<body>
    <p>Login successful. Welcome, <%: Request.QueryString["userName"] %>.</p>
</body>
</html>
