using UnityEngine;

public class CommanderTalent
{
	public int id;
	public int name;
	public int info;
	/// <summary>Id of the talent that reveals the whole battle map on arrival.</summary>
	public const int Loanshark = 62;
	public CommanderTalent()
	{
		// Every field defaults to 1 until filled from data.
		id = 1;
		name = 1;
		info = 1;
	}
}
