using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Banner naming the commander tactic being used.
/// </summary>
public class TacticsShow : MonoBehaviour
{
    /// <summary>
    /// Shows the tactic with the given id (Commander.tactics).
    /// </summary>
    public void Show(int tactics)
    {
        throw new System.NotImplementedException();
    }
}
