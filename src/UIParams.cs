/// <summary>
/// Holds an id, a callback status and an object, all set by the constructor.
/// </summary>
public class UIParams
{
	public int id;
	public UICallbackStatus us;
	public object o;

	public UIParams(int id, UICallbackStatus us, object o)
	{
		this.id = id;
		this.us = us;
		this.o = o;
	}
}
