/*
 * Lets a signed-in user change their password and pick a hint question and answer, checking
 * session, menu access and input before writing anything. Page_Load rejects expired sessions and
 * unauthorized menu entries, then fills the hint list and the page icon. On submit, validate
 * checks the new password, and saveNewPassword compares the stored decrypted password with the old
 * one before updating sy_usr. After that it updates the ngcompanyuser row for the session's
 * company through updatePasswordInModel. Both tables get the same encrypted password, and every
 * outcome is shown through lbl_message via wrapItAsMessage.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;

public class app_frame_changepassword : System.Web.UI.Page, 
    System.Web.SessionState.IRequiresSessionState {
    
    /// <summary>
    /// The one place for all feedback: access denial, validation errors and the result of the
    /// change are all written here as wrapped HTML.
    /// </summary>
    protected System.Web.UI.WebControls.Label lbl_message;
    
    protected System.Web.UI.HtmlControls.HtmlTable tblcontrols;
    
    protected System.Web.UI.WebControls.Literal imgliteral;
    
    protected System.Web.UI.WebControls.TextBox txtOldPassword;
    
    protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    
    protected AjaxControlToolkit.ValidatorCalloutExtender ValidatorCalloutExtender1;
    
    protected System.Web.UI.WebControls.TextBox txtNewPassword;
    
    protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
    
    protected AjaxControlToolkit.ValidatorCalloutExtender ValidatorCalloutExtender2;
    
    protected System.Web.UI.WebControls.TextBox txtConfirmPassword;
    
    protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
    
    protected AjaxControlToolkit.ValidatorCalloutExtender ValidatorCalloutExtender3;

    protected System.Web.UI.WebControls.DropDownList ddHintQstn;

    protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator4;

    protected AjaxControlToolkit.ValidatorCalloutExtender ValidatorCalloutExtender4;

    protected System.Web.UI.WebControls.TextBox txtAnswer;

    protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator5;

    protected AjaxControlToolkit.ValidatorCalloutExtender ValidatorCalloutExtender5;

    protected System.Web.UI.HtmlControls.HtmlInputSubmit btnChangePassword;
    
    protected System.Web.UI.HtmlControls.HtmlInputButton btnReset;
    
    protected System.Web.UI.HtmlControls.HtmlTable tblbtn;

    protected void Page_Load(object sender, System.EventArgs e) {
        security mysecurity = new security();
        // Response.Redirect(string) ends the response, so later code does not run for a missing or
        // empty user id.
        if ((Session["userid"] == null)) {
            Response.Redirect(mysecurity.SessionExpiryURL);
        }
        if ((Session["userid"].ToString() == "")) {
            Response.Redirect(mysecurity.SessionExpiryURL);
        }
        // The access check runs only when an mn value is in the query string. A denied user sees
        // only the message, and the menu-click logging, hint loading and icon lookup are skipped.
        if (((Request.QueryString["mn"] != null) 
                    && (!mysecurity.checkObjectMenuAccess(Request.QueryString["mn"])))) {
            this.tblcontrols.Visible = false;
            this.tblbtn.Visible = false;
            this.lbl_message.Text = this.wrapItAsMessage("<img src=\"Images/info.gif\" alt=\"\"></img>&nbsp" +
                    ";You do not have sufficient access permission.", true);
            return;
        }
        mysecurity.logMenuClick(Request.QueryString["mn"]);
        loadHintQuestions();
        this.getpageicons();
    }

    private void loadHintQuestions() {
        // The list is filled only on the first request, so postbacks do not add each question a
        // second time.
        if (IsPostBack) {
            return;
        }

        DataSet resultSet = new DataSet();
        HDDatabase hdDB = new HDDatabase();
        try {
            //get the acr_id of the security questions Ie., 5937020e4add150Y
            resultSet = hdDB.GetDataset("select * from sy_acr_mem where acr_id='5937020e4add150Y'");
            // Each row becomes one option, with mem_name as the visible text and mem_id as the
            // value later saved as hint_question.
            foreach (DataRow row in resultSet.Tables[0].Rows) {
                ddHintQstn.Items.Add(new ListItem(row["mem_name"].ToString(), row["mem_id"].ToString()));
            }
        } catch(Exception ex) {
            // A failed query is only logged, which leaves the dropdown without the loaded
            // questions.
            LogWriter.WriteLog("Error in loadHintQuestions function. Error: "+ex.Message);
        } finally {
            resultSet = null;
            hdDB = null;
        }
    }

    /// <summary>
    /// Pre initialization
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e) {
        // A page theme can be set only at or before PreInit, so it is taken from the session here.
        // A missing Theme entry throws.
        this.Theme = Session["Theme"].ToString();
        this.Title="MaxBlox";
    }

    /// <summary>
    /// This function validates the data provided by the users.
    /// </summary>
    private bool validate() {
        // The checks run in a fixed order and stop at the first failure: mismatch, then reuse of
        // the current password, then length.
        if (txtNewPassword.Text != txtConfirmPassword.Text) {
            lbl_message.Text = wrapItAsMessage("&nbsp;<img src='Images/error.gif' border='0'>&nbsp;Confirmation Password" +
                    " doesn't match with the new Password specified.", true);
            return false;
        }
        if (txtNewPassword.Text == txtOldPassword.Text) {
            lbl_message.Text = wrapItAsMessage("&nbsp;<img src='Images/error.gif' border='0'>&nbsp;Current password and" +
                    " New password is same.", true);
            return false;
        }
        // The allowed length is 6 to 10 inclusive. "abc12" (5) and "abcdefghijk" (11) are
        // rejected, and "abc123" passes.
        if (txtNewPassword.Text.Length < 6 || txtNewPassword.Text.Length > 10) {
            lbl_message.Text = wrapItAsMessage("&nbsp;<img src='Images/error.gif' border='0'>&nbsp;Password should be" +
                    " of 6 to 10 characters.", true);
            return false;
        }
        return true;
    }

    private string wrapItAsMessage(string msg, bool isError) {
        // For example, ("Saved", false) gives <div class="mbMessage">Saved</div>, and isError true
        // uses the mbErrorMessage class instead.
        return "<div class=\"" + (isError ? "mbErrorMessage" : "mbMessage") + "\">" + msg + "</div>";
    }

    /// <summary>
    /// Handles change password button event
    /// </summary>
    protected void btnChangePassword_ServerClick(object sender, EventArgs e) {
        lbl_message.Text = "";
        if (! this.validate()) {
            return;
        }

        string userId = Session["userid"].ToString();
        string message = "";
        // The confirmation text is passed as the new password. validate has already ensured it
        // equals txtNewPassword.
        lbl_message.Text = saveNewPassword(userId, txtOldPassword.Text, txtConfirmPassword.Text,
                ddHintQstn.SelectedValue,txtAnswer.Text,ref message) ? wrapItAsMessage(
                "&nbsp;<img src='Images/tick4.gif' border='0'> Password changed successfully.", false) :
                wrapItAsMessage("&nbsp;<img src='Images/error.gif' border='0'>&nbsp;"+message, true);
        // The hint selection and answer are cleared after both success and failure. The password
        // boxes are not cleared.
        ddHintQstn.SelectedIndex = 0;
        txtAnswer.Text = "";
    }

    private bool saveNewPassword(string userid, string oldPassword, string newPassword,
            string hintQstn, string hintAns, ref string message) {
        DataSet ds = new DataSet();
        HDDatabase hdDB = new HDDatabase();
        ds = hdDB.GetDataset("select * from sy_usr where user_id='" + userid.Replace("'", "''") + "'");
        // This message is set first so that any of the three empty-result returns below report a
        // missing user.
        message = "No user exists";
        if (ds.Tables == null) return false;
        if (ds.Tables.Count < 1) return false;
        if (ds.Tables[0].Rows.Count < 1) return false;
        // The stored password is decrypted and compared in plain text with the old password the
        // user typed, using only the first row.
        if (security.decrypt(ds.Tables[0].Rows[0]["password"].ToString()) != oldPassword) {
            message = "Current Password is specified wrong.";
            return false;
        }
        // The duplicate check runs only after the first row's password matched, so a wrong
        // password is reported as such even when several rows exist.
        if (ds.Tables[0].Rows.Count > 1) {
            message = "Multiple users found.";
            return false;
        }
        // The table is renamed so that the af_row_id lookup below can use the p_usr name.
        ds.Tables[0].TableName = "p_usr";
        // The encrypted value is also what updatePasswordInModel stores, so both tables hold the
        // same ciphertext.
        newPassword = security.encrypt(newPassword);
        SqlCommand cmd = new SqlCommand("update sy_usr set password=@password,hint_question=@hint_question," +
                     "hint_answer=@hint_answer where af_row_id=@af_row_id");
        cmd.Parameters.AddWithValue("@password", newPassword);
        cmd.Parameters.AddWithValue("@hint_question", hintQstn);
        cmd.Parameters.AddWithValue("@hint_answer", hintAns);
        cmd.Parameters.AddWithValue("@af_row_id", ds.Tables["p_usr"].Rows[0]["af_row_id"].ToString());
        // The second update runs only when the sy_usr update touched at least one row, because ||
        // stops at the first true condition.
        if (hdDB.ExecuteCmdObj(cmd) < 1 || !updatePasswordInModel(userid, newPassword, hintQstn, hintAns)) {
            message = "Unable to apply the changes";
            return false;
        }
        hdDB = null;
        return true;
    }

    /// <summary>
    /// Changes the password in the model
    /// </summary>
    private bool updatePasswordInModel(string userid, string password,
            string hintQstn, string hintAns) {
        HDDatabase hdDB;
        SqlConnection db_Lg = null;
        SqlCommand curCmd;
        int i;
        try {
            hdDB = new HDDatabase();
            db_Lg = hdDB.GetConnection("servercon");
            curCmd = new SqlCommand("update ngcompanyuser set password = @password" +
                    ",hint_question=@hint_question" +
                    ",hint_answer=@hint_answer" +
                    " where company_id=@company_id" +
                    " and user_id=@user_id");
            curCmd.Parameters.AddWithValue("@password", password);
            curCmd.Parameters.AddWithValue("@hint_question", hintQstn);
            curCmd.Parameters.AddWithValue("@hint_answer", hintAns);
            // The company comes from the session. If that entry is missing, ToString throws, the
            // error is logged and false is returned.
            curCmd.Parameters.AddWithValue("@company_id", HttpContext.Current.Session["company_id"].ToString());
            curCmd.Parameters.AddWithValue("@user_id", userid);
            curCmd.Connection = db_Lg;
            curCmd.Connection.Open();
            i = curCmd.ExecuteNonQuery();
            curCmd.Connection.Close();
            db_Lg = null;
            curCmd = null;
            hdDB = null;

            // Success means at least one ngcompanyuser row matched both the company and the user
            // id.
            return i > 0;
        } catch(Exception ex) {
            LogWriter.WriteLog("Error in updatePasswordInModel function. Error: " + ex.Message);
            return false;
        } finally {
            // On the normal path db_Lg is already null, so this only closes a connection left open
            // by an exception thrown after Open.
            if (db_Lg != null) {
                if (db_Lg.State != ConnectionState.Closed) {
                    db_Lg.Close();
                }
                db_Lg = null;
            }
        }
    }
    
    protected void btnreset_ServerClick(object sender, EventArgs e){
        
    }

    /// <summary>
    /// This function Gets the page icon
    /// </summary>
    private void getpageicons() {
        PageIcons pageicons = new PageIcons();
        try {
                // When pgs_id is absent, QueryString returns null and ToString throws, so the
                // catch below shows the default icon.
                this.imgliteral.Text = "&nbsp;" + pageicons.geticontextfrompageset(Request.QueryString["pgs_id"].ToString(), 2) + "&nbsp;";
        }
        catch (Exception ex) {
            LogWriter.WriteLog("Error :getpageicons() " + ex.Message);
            this.imgliteral.Text = "&nbsp;<img src =" + PageIcons.strdefaulticon + "><img>&nbsp;";
        }
        finally {
            pageicons = null;
        }
    }
}
