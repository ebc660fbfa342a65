/*
 * Provides page helpers that build a login URL returning to the current request, check the session
 * user's menu rights, log menu clicks, and encrypt or decrypt strings with AES. Both cipher
 * methods build the same key from the EncryptionKey app setting, so decrypt reads what encrypt
 * wrote only while that setting is unchanged.
 */
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;
using System.Web;

public class security {

    public string SessionExpiryURL {
        get { return "login.aspx?ReturnUrl=" + HttpUtility.UrlEncode(HttpContext.Current.Request.RawUrl); }
    }

    /// <summary>
    /// Whether the signed-in user may open the menu
    /// </summary>
    public bool checkObjectMenuAccess(string mn) {
        // Any matching row grants access. Session userid must be set, as login does, since
        // ToString is called on it.
        return new HDDatabase().GetDataset("companycon", "select menu_id from sy_usr_menu where user_id=@user_id and menu_id=@menu_id",
                "@user_id", HttpContext.Current.Session["userid"].ToString(), "@menu_id", mn).Tables[0].Rows.Count > 0;
    }

    public void logMenuClick(string mn) {
        LogWriter.WriteLog("Menu click: user " + HttpContext.Current.Session["userid"] + ", menu " + mn);
    }

    private static ICryptoTransform transform(bool encrypt) {
        Aes aes = Aes.Create();
        // SHA-256 always yields 32 bytes, so the key has AES-256 length whatever the setting's
        // length.
        aes.Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["EncryptionKey"]));
        aes.IV = new byte[16];
        return encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor();
    }

    public static string encrypt(string text) {
        byte[] data = Encoding.UTF8.GetBytes(text);
        return Convert.ToBase64String(transform(true).TransformFinalBlock(data, 0, data.Length));
    }

    public static string decrypt(string text) {
        // The input must be Base64, as encrypt produces it.
        byte[] data = Convert.FromBase64String(text);
        return Encoding.UTF8.GetString(transform(false).TransformFinalBlock(data, 0, data.Length));
    }
}
