<%@ Page Language="C#" Inherits="login" %>
<html>
<head runat="server"><title>Sign in</title></head>
<body>
<form runat="server">
<asp:Label ID="lbl_message" runat="server" />
<p>Company <asp:TextBox ID="txtCompany" runat="server" /></p>
<p>User <asp:TextBox ID="txtUserId" runat="server" /></p>
<p>Password <asp:TextBox ID="txtPassword" TextMode="Password" runat="server" /></p>
<input type="submit" id="btnLogin" value="Sign in" runat="server" onserverclick="btnLogin_ServerClick" />
</form>
</body>
</html>
