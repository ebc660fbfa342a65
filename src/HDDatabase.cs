using System.Configuration;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// Runs SQL on the company database ("companycon"), or on a named one
/// </summary>
public class HDDatabase {

    public SqlConnection GetConnection(string name) {
        return new SqlConnection(ConfigurationManager.ConnectionStrings[name].ConnectionString);
    }

    public DataSet GetDataset(string sql) {
        return GetDataset("companycon", sql);
    }

    /// <summary>
    /// Fills a DataSet from the named database; parameters come as name, value pairs
    /// </summary>
    public DataSet GetDataset(string name, string sql, params string[] parameters) {
        SqlCommand cmd = new SqlCommand(sql, GetConnection(name));
        for (int i = 0; i < parameters.Length; i += 2) {
            cmd.Parameters.AddWithValue(parameters[i], parameters[i + 1]);
        }
        DataSet ds = new DataSet();
        new SqlDataAdapter(cmd).Fill(ds);
        return ds;
    }

    public int ExecuteCmdObj(SqlCommand cmd) {
        cmd.Connection = GetConnection("companycon");
        cmd.Connection.Open();
        try {
            return cmd.ExecuteNonQuery();
        } finally {
            cmd.Connection.Close();
        }
    }
}
