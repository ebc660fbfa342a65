/*
 * Signs a user in: it reads the stored password for the typed company and user from the servercon
 * database, decrypts it with security.decrypt and compares it with the typed password. On a match
 * it stores user and company in the session, where security reads userid, and redirects.
 */
using System;
using System.Data;

public class login : System.Web.UI.Page {

    protected System.Web.UI.WebControls.Label lbl_message;

    protected System.Web.UI.WebControls.TextBox txtCompany;

    protected System.Web.UI.WebControls.TextBox txtUserId;

    protected System.Web.UI.WebControls.TextBox txtPassword;

    /// <summary>
    /// Signs the company's user in and sends the browser back to the ReturnUrl
    /// </summary>
    protected void btnLogin_ServerClick(object sender, EventArgs e) {
        DataTable users = new HDDatabase().GetDataset("servercon", "select password from ngcompanyuser where company_id=@company_id" +
                " and user_id=@user_id", "@company_id", this.txtCompany.Text, "@user_id", this.txtUserId.Text).Tables[0];
        // Exactly one row must match; no row or duplicate rows count as a failed sign-in.
        if (users.Rows.Count == 1 && security.decrypt(users.Rows[0]["password"].ToString()) == this.txtPassword.Text) {
            Session["userid"] = this.txtUserId.Text;
            Session["company_id"] = this.txtCompany.Text;
            Response.Redirect(Request.QueryString["ReturnUrl"]);
        }
        // Response.Redirect with one argument ends the request, so this message is set only when
        // the check fails.
        this.lbl_message.Text = "<div class=\"mbErrorMessage\">Wrong company, user or password.</div>";
    }
}
