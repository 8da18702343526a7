/*
 * Pages and counts rows of the Manager table, filtered by level and optional search values.
 * Select_Manager numbers the filtered rows with Row_Number in a common table expression and
 * returns one page as an open reader. GetCount_Manager runs the same filter as Count(*). Both
 * append the fragment from GetSqlString, which also adds its parameters to the caller's command,
 * so that command must exist before the SQL text is finished.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Configuration;

public class ODS_Manager_DataReader
{
    /// <summary>
    /// Set once by Initialize; each query opens its own connection with this value.
    /// </summary>
    private string Sql_ConnString = "";

    public ODS_Manager_DataReader()
    {
        Initialize();
    }

    /// <summary>
    /// 初始化，設定資料庫連接字串
    /// </summary>
    public void Initialize()
    {
        // A missing entry and a blank one both throw, and the constructor calls this, so no
        // instance is left with an empty connection string.
        if (WebConfigurationManager.ConnectionStrings["PersonalConnectionString"] == null ||
            WebConfigurationManager.ConnectionStrings["PersonalConnectionString"].ConnectionString.Trim() == "")
        {
            throw new Exception("Web.Config 的 <connectionStrings> 區段中，要有一個名稱為 PersonalConnectionString 資料庫連接字串。");
        }

        Sql_ConnString = WebConfigurationManager.ConnectionStrings["PersonalConnectionString"].ConnectionString;

    }

    /// <summary>
    /// 取得功能清單
    /// </summary>
    /// <param name="SortColumn">要排序的欄位名稱</param>
    /// <param name="startRowIndex">啟始列的索引，以0為底</param>
    /// <param name="maximumRows">回傳的最大列數</param>
    public SqlDataReader Select_Manager(string SortColumn, int startRowIndex, int maximumRows, string mg_sid, string mg_name, string mg_unit, string btime, string etime, string mg_level, string mg_id)
    {

        string Sql = "";
        // Created before the SQL is built because GetSqlString adds its parameters to this
        // command.
        SqlCommand objCommand = new SqlCommand();
        Sql = "With Manager4 as  (";
        Sql += "Select c.mg_sid,c.mg_name,c.mg_nike,c.mg_unit,c.mg_fl_name,c.mg_agent1,c.mg_agent2,c.mg_agent3,c.mg_id,c.mg_boss2,c.mg_boss3,c.OnJobDate,c.mg_school,c.last_date,c.init_time,c.mg_level";
        
        Sql += ", Row_Number() Over (Order by ";
        // A blank sort, or anything other than one word with an optional c. prefix and optional
        // ASC or DESC, falls back to c.mg_sid; "c.mg_name DESC" is kept, but "mg_name, mg_id" is
        // replaced.
        if (SortColumn.Trim() == "" || !Regex.IsMatch(SortColumn, @"^\s*(c\.)?\w+(\s+(ASC|DESC))?\s*$", RegexOptions.IgnoreCase))
            Sql += "c.mg_sid";
        else
            Sql += SortColumn;
        Sql += ") as 'rownum'  From Manager as c ";

        // Convert.ToInt32 throws on non-numeric text. A level of 4 or more lists managers with any
        // lower level, so 5 matches levels below 5, while lower values match only that exact
        // level.
        if (Convert.ToInt32(mg_level) >= 4)
        {
            Sql += " where (  c.mg_level < @mg_level ) ";
        }
        else
            Sql += " where (  c.mg_level = @mg_level ) ";

        Sql += GetSqlString(objCommand, mg_sid, mg_name, mg_unit, btime, etime, mg_id);

        Sql += ") ";
        // Row numbers start at 1 and startRowIndex at 0, so startRowIndex 20 with maximumRows 10
        // selects rownum 21 to 30.
        Sql += " Select * from Manager4 as cc where cc.rownum Between " + (startRowIndex + 1).ToString() + " And " + (startRowIndex + maximumRows).ToString();

        SqlConnection objConnection = new SqlConnection(Sql_ConnString);

        objCommand.Connection = objConnection;
        objCommand.CommandText = Sql;
        objCommand.Parameters.AddWithValue("mg_level", mg_level);


        objConnection.Open();
        // CloseConnection ties the connection to the reader, so the caller must close the reader
        // to release it. If the query fails, the connection is closed here.
        try
        {
            return objCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }
        catch
        {
            objConnection.Close();
            throw;
        }
    }

    /// <summary>
    /// 取得共有幾筆記錄，For 分頁使用
    /// </summary>
    public int GetCount_Manager(string SortColumn, int startRowIndex, int maximumRows, string mg_sid, string mg_name, string mg_unit, string btime, string etime, string mg_level, string mg_id)
    {
        int iCount = 0;
        string Sql = "";

        HttpContext context = HttpContext.Current;

        SqlConnection objConnection = new SqlConnection(Sql_ConnString);
        SqlCommand objCommand = new SqlCommand();

        // Applies the same level rule and filter as Select_Manager, so the total matches the rows
        // that query numbers; the sort and paging arguments do not change it.
        Sql = "Select Count(*) as Cnt From Manager as c ";

        if (Convert.ToInt32(mg_level) >= 4)
        {
            Sql += " where (  c.mg_level < @mg_level ) ";
        }
        else
            Sql += " where (  c.mg_level = @mg_level ) ";

        Sql += GetSqlString(objCommand, mg_sid, mg_name, mg_unit, btime, etime, mg_id);

        using (objConnection)
        {
            objCommand.Connection = objConnection;
            objCommand.CommandText = Sql;
            objCommand.Parameters.AddWithValue("mg_level", mg_level);

            objConnection.Open();
            iCount = (int) objCommand.ExecuteScalar();
        }

        objCommand.Dispose();

        // The count is stored under one fixed key, so each call replaces the previous value. The
        // caller gets this call's own count, since another request may replace the cached one.
        context.Cache["GetCount_Manager"] = iCount;

        return iCount;

    }

    /// <summary>
    /// Returns clauses that each start with " And", or an empty string when no input is usable, and
    /// registers their parameters on objCommand, so the text runs only with that command.
    /// </summary>
    private string GetSqlString(SqlCommand objCommand, string mg_sid, string mg_name, string mg_unit, string btime, string etime, string mg_id)
    {

        //建立類別模組物件
        PersonalLibrary.Common_Func lib = new PersonalLibrary.Common_Func();

        //定義變數
        string Sql = "";
        string ss = "";
        int ii = 0;
        DateTime tt;

        //取得Sql語法
        if (int.TryParse(mg_sid, out ii)) Sql = Sql + " And c.mg_sid = " + ii.ToString();

        // An empty CleanSQL result skips the filter; otherwise the name matches anywhere in
        // mg_name.
        ss = lib.CleanSQL(mg_name);
        if (ss != "")
        {
            Sql = Sql + " And c.mg_name Like '%' + @mg_name + '%'";
            objCommand.Parameters.AddWithValue("@mg_name", ss);
        }

        ss = lib.CleanSQL(mg_unit);
        if (ss != "")
        {
            Sql = Sql + " And c.mg_unit Like '%' + @mg_unit + '%'";
            objCommand.Parameters.AddWithValue("@mg_unit", ss);
        }

        // Dates parse with the current culture, and each bound on last_date is inclusive; either
        // bound can be given alone.
        if (DateTime.TryParse(btime, out tt)) Sql = Sql + " And c.last_date >= '" + tt.ToString("yyyy/MM/dd HH:mm:ss") + "'";

        if (DateTime.TryParse(etime, out tt)) Sql = Sql + " And c.last_date <= '" + tt.ToString("yyyy/MM/dd HH:mm:ss") + "'";

        ss = lib.CleanSQL(mg_id);
        if (ss != "")
        {
            Sql = Sql + " And c.mg_id Like '%' + @mg_id + '%'";
            objCommand.Parameters.AddWithValue("@mg_id", ss);
        }

        //修改去除And 所在位置
        if (Sql != "") Sql = " And" + Sql.Substring(4);

        // The leading And joins this fragment to the level clause that precedes it in both
        // callers.
        return Sql;
    }

}
