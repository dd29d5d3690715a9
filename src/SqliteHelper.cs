using UnityEngine;
using Mono.Data.Sqlite;
using System;

public class SqliteHelper : MonoBehaviour {
    //檔案路徑
    public static string dbPath;
    public static string filePath;
    //宣告全域變數
    private SqliteConnection connection;
    private SqliteDataReader dataReader;
    /// <summary>
    /// 開啟資料庫
    /// 並指定至我們目標的檔案夾裡
    /// </summary>
    /// <param name="filePath"></param>
    public void OpenDB(string filePath) {
        try {
            //東西放到連線前   
            dbPath = "URI=file:" + filePath;
            connection = new SqliteConnection(dbPath);
            connection.Open();
        } catch (Exception e) {
            // Logged and thrown on, so the caller stops here rather than at its first query.
            Debug.LogError(e.Message);
            throw;
        }
    }



    /// <summary>
    /// 語法操作 (注意資料庫權限不是在CMD操作)
    /// </summary>
    /// <param name="queryString"></param>
    /// <returns></returns>
    public SqliteDataReader ExecuteQuery(string queryString) {
        SqliteCommand cmd = connection.CreateCommand();
        cmd.CommandText = queryString;
        // Only the latest reader is kept; earlier readers are not closed until CloseDataBase runs.
        dataReader = cmd.ExecuteReader();               
        return dataReader;
    }
    /// <summary>
    /// 讀取資料表
    /// </summary>
    /// <param name="tableName"></param>
    /// <returns></returns>
    public SqliteDataReader ReadFullTableData(string tableName) {
        // Double quotes in the table name are doubled so the name stays one quoted identifier; a
        // null name becomes an empty identifier.
        string queryString = "SELECT * FROM \"" + (tableName ?? "").Replace("\"", "\"\"") + "\"";
        return ExecuteQuery(queryString);
    }
    /// <summary>
    /// 關閉資料庫
    /// </summary>
    public void CloseDataBase() {
        if (dataReader != null) dataReader.Close();
        dataReader = null;
        if (connection != null)
            connection.Close();
        connection = null;
    }
}
