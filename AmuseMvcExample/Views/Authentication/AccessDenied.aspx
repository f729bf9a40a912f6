<%@ Page Inherits="System.Web.Mvc.ViewPage" %>
<html>
<body>
    <p>Access denied.</p>
</body>
</html>
