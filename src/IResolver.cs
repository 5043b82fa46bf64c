/*
 * A table row type: CsvResolver hands it each data line of a CSV file, split on ',', and keeps
 * the object it returns. The instance it is called on is only the factory and stays unchanged.
 */
public interface IResolver
{
	IResolver onLoadCsvToObject(string[] values);
}
