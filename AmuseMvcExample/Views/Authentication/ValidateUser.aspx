<%@ Page Inherits="System.Web.Mvc.ViewPage" %>
<html>
<body>
    <% using (Html.BeginForm()) { %>
        <p>User name: <%= Html.TextBox("UserName") %></p>
        <p>Password: <%= Html.Password("Password") %></p>
        <input type="submit" value="Log in" />
    <% } %>
</body>
</html>
