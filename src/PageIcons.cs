public class PageIcons {
    public static string strdefaulticon = "Images/defaulticon.gif";

    /// <summary>
    /// Returns the img of the page set's icon of that size; throws where there is none
    /// </summary>
    public string geticontextfrompageset(string pgs_id, int size) {
        return "<img src=\"" + new HDDatabase().GetDataset("companycon", "select icon from sy_pgs_icon where pgs_id=@pgs_id" +
                " and icon_size=@icon_size", "@pgs_id", pgs_id, "@icon_size", size.ToString()).Tables[0].Rows[0]["icon"] + "\" alt=\"\">";
    }
}
