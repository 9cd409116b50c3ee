// Stand-in for the Rewired input plug-in: ReInput.players.GetPlayer(id) with button and axis actions,
// set by the console player for one frame each.
using System.Collections.Generic;

namespace Rewired
{
    public static class ReInput
    {
        public static readonly PlayerHelper players = new PlayerHelper();
    }

    public sealed class PlayerHelper
    {
        private readonly Dictionary<int, Player> list = new Dictionary<int, Player>();

        public Player GetPlayer(int playerId)
        {
            if (!list.TryGetValue(playerId, out Player p)) list[playerId] = p = new Player();
            return p;
        }
    }

    public sealed class Player
    {
        /// <summary>Actions pressed this frame and axis values this frame.</summary>
        public readonly HashSet<string> buttonsDown = new HashSet<string>();
        public readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public bool GetButtonDown(string actionName) { return buttonsDown.Contains(actionName); }

        public float GetAxis(string actionName) { return axes.TryGetValue(actionName, out float v) ? v : 0f; }
    }
}
