/*
 * A data container that GameData.LoadData fills, in list order, once every table has parsed.
 */
public interface DataLoder
{
	void Load();
}
