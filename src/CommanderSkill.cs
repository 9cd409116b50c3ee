using UnityEngine;

public class CommanderSkill
{
	public int id;
	public int name;
	public int info;
	public bool interior;
	public CommanderSkill()
	{
		// Every field defaults to 1 until filled from data.
		id = 1;
		name = 1;
		info = 1;
		interior = false;
	}
}
