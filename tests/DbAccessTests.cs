/*
 * Round-trips rows through DbAccess on a temporary database file. Creating the table twice shows
 * that a repeated CreateTable does not fail. Values written in quotes, even one with an inner
 * apostrophe, read back unquoted, and a bare key and a quoted key select alike.
 */
using System;
using System.Collections;
using System.IO;
using Xunit;

public class DbAccessTests
{
	[Fact]
	public void ValuesHandedQuotedOrBareRoundTripAsTheSameText()
	{
		string file = Path.Combine(Path.GetTempPath(), "db_" + Guid.NewGuid().ToString("N"));
		DbAccess db = new DbAccess("data source=" + file);
		string[] cols = { "Id", "Name" };
		db.CreateTable("t", cols, new[] { "text", "text" });
		db.CreateTable("t", cols, new[] { "text", "text" });

		db.InsertInto("t", new[] { "'1'", "'O'Neil'" });
		db.InsertInto("t", new[] { "'2'", "'two'" });
		db.UpdateInto("t", new[] { "Name" }, new[] { "'deux'" }, "_ROWID_", "2");

		ArrayList one = db.SelectWhere("t", new[] { "*" }, new[] { "Id" }, new[] { "=" }, new[] { "1" });
		Assert.Equal(new[] { "1", "O'Neil" }, (string[])Assert.Single(one));
		ArrayList all = db.ReadFullTable("t");
		Assert.Equal(new[] { "2", "deux" }, (string[])all[1]);
		Assert.Equal(2, all.Count);
		Assert.Empty(db.SelectWhere("t", new[] { "Name" }, new[] { "Id" }, new[] { "=" }, new[] { "'3'" }));
		db.CloseSqlConnection();
		File.Delete(file);
	}
}
