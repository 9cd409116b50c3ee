/// <summary>
/// Dialogue node linked through nextId; the constructor resets roomData to five zeros.
/// </summary>
public class Dialogue
{
	public int id;
	public int speaker;//speaker为0表示旁白
	public int dialogue;
	public int nextId;//对话结束时为0
	public int type;
	public int[] roomData = new int[] { 0, 0, 0, 0, 0 };

	public Dialogue()
	{
		id = 1;
		speaker = 0;
		dialogue = 1;
		nextId = 0;
		type = 0;
		roomData = new int[5];
	}
}
