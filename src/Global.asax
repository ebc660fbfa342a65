<%@ Application Language="C#" %>
<script runat="server">
    protected void Session_Start(object sender, EventArgs e) {
        Session["Theme"] = System.Configuration.ConfigurationManager.AppSettings["Theme"];
    }
</script>
