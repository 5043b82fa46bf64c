// NGUI stand-in: UILabel keeps its text and font size; nothing is drawn.
public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 20;
}
