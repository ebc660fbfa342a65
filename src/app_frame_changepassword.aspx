<%@ Page Language="C#" Inherits="app_frame_changepassword" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajax" %>
<html>
<head runat="server"></head>
<body>
<form runat="server">
<asp:Literal ID="imgliteral" runat="server" />Change Password
<asp:Label ID="lbl_message" runat="server" />
<table id="tblcontrols" runat="server">
<tr><td>Current Password</td><td><asp:TextBox ID="txtOldPassword" TextMode="Password" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" ControlToValidate="txtOldPassword" ErrorMessage="*" runat="server" />
<ajax:ValidatorCalloutExtender ID="ValidatorCalloutExtender1" TargetControlID="RequiredFieldValidator1" runat="server" /></td></tr>
<tr><td>New Password</td><td><asp:TextBox ID="txtNewPassword" TextMode="Password" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator2" ControlToValidate="txtNewPassword" ErrorMessage="*" runat="server" />
<ajax:ValidatorCalloutExtender ID="ValidatorCalloutExtender2" TargetControlID="RequiredFieldValidator2" runat="server" /></td></tr>
<tr><td>Confirm Password</td><td><asp:TextBox ID="txtConfirmPassword" TextMode="Password" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator3" ControlToValidate="txtConfirmPassword" ErrorMessage="*" runat="server" />
<ajax:ValidatorCalloutExtender ID="ValidatorCalloutExtender3" TargetControlID="RequiredFieldValidator3" runat="server" /></td></tr>
<tr><td>Hint Question</td><td><asp:DropDownList ID="ddHintQstn" runat="server"><asp:ListItem Value="">Select a question</asp:ListItem></asp:DropDownList>
<asp:RequiredFieldValidator ID="RequiredFieldValidator4" ControlToValidate="ddHintQstn" ErrorMessage="*" runat="server" />
<ajax:ValidatorCalloutExtender ID="ValidatorCalloutExtender4" TargetControlID="RequiredFieldValidator4" runat="server" /></td></tr>
<tr><td>Answer</td><td><asp:TextBox ID="txtAnswer" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator5" ControlToValidate="txtAnswer" ErrorMessage="*" runat="server" />
<ajax:ValidatorCalloutExtender ID="ValidatorCalloutExtender5" TargetControlID="RequiredFieldValidator5" runat="server" /></td></tr>
</table>
<table id="tblbtn" runat="server"><tr><td>
<input type="submit" id="btnChangePassword" value="Change Password" runat="server" onserverclick="btnChangePassword_ServerClick" />
<input type="reset" id="btnReset" value="Reset" runat="server" />
</td></tr></table>
</form>
</body>
</html>
