using UnityEngine;

public class CommanderTalent
{
	public int id;
	public int name;
	public int info;
	public CommanderTalent()
	{
		// Every field defaults to 1 until filled from data.
		id = 1;
		name = 1;
		info = 1;
	}
}
