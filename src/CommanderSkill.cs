using UnityEngine;

public class CommanderSkill
{
	public int id;
	public int name;
	public int info;
	public bool interior;
	/// <summary>Id of the skill that raises the flagship's tactics point gain by 30%.</summary>
	public const int FlagshipImprove = 31;
	public CommanderSkill()
	{
		// Every field defaults to 1 until filled from data.
		id = 1;
		name = 1;
		info = 1;
		interior = false;
	}
}
