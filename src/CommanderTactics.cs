/*
 * Plain data record for a tactic; every field defaults to 1.
 */
using UnityEngine;

public class CommanderTactics
{
	public int id;
	public int name;
	public int info;
	public int speaking;
	public CommanderTactics()
	{
		id = 1;
		name = 1;
		info = 1;
		speaking = 1;
	}
}
