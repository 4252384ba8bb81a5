/*
 * Reads Sheet1 of a spreadsheet under the game's data folder through ODBC into a DataTable, then
 * copies it into a float, int or string grid. The unused second argument only selects the
 * overload. Every overload skips the first column and the first data row.
 */
using UnityEngine;
using System.Data;
using System.Data.Odbc;

public class ExcelReader : MonoBehaviour { 


	public static float[,] ReadXLS(string fileToRead, float floatVal=1.0f){
		DataTable Sheet = GetDataTable(fileToRead);
		float[,] val = new float[0,0];
		if (Sheet.Rows.Count > 0)
		{
			// Five columns and four data rows give a [4,3] array, and row 2 of column 3 lands at
			// val[2,1]. An empty sheet gives [0,0]. A cell that does not parse throws from Parse.
			val = new float[Sheet.Columns.Count-1,Sheet.Rows.Count-1];
			for (int c = 1; c < Sheet.Columns.Count; c++)
			{
				for (int r = 1; r < Sheet.Rows.Count; r++)
				{
					val[c-1,r-1] = float.Parse(Sheet.Rows[r][Sheet.Columns[c].ColumnName].ToString());
				}
			}
		}
		
		if(val != null){
			return val;
		}
		else{
			return null;
		}
		
	}

	public static int[,] ReadXLS(string fileToRead, int intVal){
		DataTable Sheet = GetDataTable(fileToRead);
		int[,] val = new int[0,0];
		if (Sheet.Rows.Count > 0)
		{
			val = new int[Sheet.Columns.Count-1,Sheet.Rows.Count-1];
			for (int c = 1; c < Sheet.Columns.Count; c++)
			{
				for (int r = 1; r < Sheet.Rows.Count; r++)
				{
					val[c-1,r-1] = int.Parse(Sheet.Rows[r][Sheet.Columns[c].ColumnName].ToString());
				}
			}
		}
		
		if(val != null){
			return val;
		}
		else{
			return null;
		}
		
	}
	public static string[,] ReadXLS(string fileToRead, string stringVal){
		DataTable Sheet = GetDataTable(fileToRead);
		string[,] val = new string[0,0];
		if (Sheet.Rows.Count > 0)
		{
			val = new string[Sheet.Columns.Count-1,Sheet.Rows.Count-1];
			for (int c = 1; c < Sheet.Columns.Count; c++)
			{
				for (int r = 1; r < Sheet.Rows.Count; r++)
				{
					val[c-1,r-1] = Sheet.Rows[r][Sheet.Columns[c].ColumnName].ToString();
				}
			}
		}
		
		if(val != null){
			return val;
		}
		else{
			return null;
		}
		
	}

	private static DataTable GetDataTable(string fileToRead){
		string filePath = Application.dataPath + fileToRead;
		// fileToRead is appended with no separator, so it supplies its own leading slash, as the
		// ThrowableSettings paths do.
		string connectionString = @"Driver={Microsoft Excel Driver (*.xls)}; DriverId=790; Dbq=" + filePath + ";";
		string query = "SELECT * FROM [Sheet1$]";
		OdbcConnection con = new OdbcConnection(connectionString);
		OdbcCommand cmd = new OdbcCommand(query, con);
		DataTable dataTable = new DataTable("YourData");
		try
		{
			con.Open();
			OdbcDataReader reader = cmd.ExecuteReader();
			// Load copies every row into the table before the reader and the connection close.
			dataTable.Load(reader);
			reader.Close();
		}
		finally
		{
			con.Close();
		}
		return dataTable;
	}
}
