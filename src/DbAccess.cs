/*
 * Wraps the one SQLite connection that DbMgr opens for the local store. Callers hand values the way
 * they would splice them into SQL text (inserts wrap each value in single quotes, updates and
 * selects pass bare numbers); here every value is bound as a parameter instead, with one pair of
 * surrounding quotes taken off, so 'v' and v store the same text.
 */
using System.Collections;
using Mono.Data.Sqlite;

public class DbAccess
{
	private SqliteConnection dbConnection;

	public DbAccess(string connectionString)
	{
		OpenDB(connectionString);
	}

	public void OpenDB(string connectionString)
	{
		dbConnection = new SqliteConnection(connectionString);
		dbConnection.Open();
	}

	public void CloseSqlConnection()
	{
		if (dbConnection != null)
		{
			dbConnection.Close();
			dbConnection = null;
		}
	}

	/// <summary>
	/// Runs at every launch, so a table that already exists is kept as it is.
	/// </summary>
	public void CreateTable(string name, string[] col, string[] colType)
	{
		string query = "CREATE TABLE IF NOT EXISTS " + name + " (" + col[0] + " " + colType[0];
		for (int i = 1; i < col.Length; ++i)
		{
			query += ", " + col[i] + " " + colType[i];
		}
		query += ")";
		ExecuteNonQuery(query, new string[0]);
	}

	public void InsertInto(string tableName, string[] values)
	{
		string query = "INSERT INTO " + tableName + " VALUES (" + Params(0, values.Length, ", ") + ")";
		ExecuteNonQuery(query, values);
	}

	public void UpdateInto(string tableName, string[] cols, string[] colsvalues, string selectkey, string selectvalue)
	{
		string query = "UPDATE " + tableName + " SET ";
		for (int i = 0; i < cols.Length; ++i)
		{
			query += (i > 0 ? ", " : "") + cols[i] + " = @p" + i;
		}
		query += " WHERE " + selectkey + " = @p" + cols.Length;
		string[] values = new string[cols.Length + 1];
		colsvalues.CopyTo(values, 0);
		values[cols.Length] = selectvalue;
		ExecuteNonQuery(query, values);
	}

	/// <summary>
	/// SELECT items FROM table WHERE col[0] operation[0] values[0] AND ...; rows are string[].
	/// </summary>
	public ArrayList SelectWhere(string tableName, string[] items, string[] col, string[] operation, string[] values)
	{
		string query = "SELECT " + string.Join(", ", items) + " FROM " + tableName + " WHERE ";
		for (int i = 0; i < col.Length; ++i)
		{
			query += (i > 0 ? " AND " : "") + col[i] + " " + operation[i] + " @p" + i;
		}
		return ExecuteQuery(query, values);
	}

	public ArrayList ReadFullTable(string tableName)
	{
		return ExecuteQuery("SELECT * FROM " + tableName, new string[0]);
	}

	private static string Params(int start, int count, string separator)
	{
		string s = "";
		for (int i = 0; i < count; ++i)
		{
			s += (i > 0 ? separator : "") + "@p" + (start + i);
		}
		return s;
	}

	private SqliteCommand CreateCommand(string query, string[] values)
	{
		SqliteCommand cmd = dbConnection.CreateCommand();
		cmd.CommandText = query;
		for (int i = 0; i < values.Length; ++i)
		{
			string v = values[i];
			if (v != null && v.Length >= 2 && v[0] == '\'' && v[v.Length - 1] == '\'')
			{
				v = v.Substring(1, v.Length - 2);
			}
			cmd.Parameters.AddWithValue("@p" + i, v);
		}
		return cmd;
	}

	private void ExecuteNonQuery(string query, string[] values)
	{
		using (SqliteCommand cmd = CreateCommand(query, values))
		{
			cmd.ExecuteNonQuery();
		}
	}

	private ArrayList ExecuteQuery(string query, string[] values)
	{
		ArrayList rows = new ArrayList();
		using (SqliteCommand cmd = CreateCommand(query, values))
		using (SqliteDataReader reader = cmd.ExecuteReader())
		{
			while (reader.Read())
			{
				string[] row = new string[reader.FieldCount];
				for (int i = 0; i < row.Length; ++i)
				{
					row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i).ToString();
				}
				rows.Add(row);
			}
		}
		return rows;
	}
}
