// Stand-in for the game's servers: one player's state as the game server keeps it (in memory only).
using System;
using System.Collections.Generic;

namespace StandIn.Server
{
    public class StoryState
    {
        public int Id = 1;                      // current chapter
        public bool Unlock;                     // the story has been started
        public bool Com;                        // the current chapter has been finished
        public int MaxUnlocked;                 // highest chapter paid for
        public HashSet<int> Completed = new HashSet<int>();
        public Dictionary<string, string> Vars = new Dictionary<string, string>();
        public List<string> PaidChoices = new List<string>();
        public List<string> Cards = new List<string>();

        // A story the player never started (or reset) is left out of lvData.lv, as for a new player.
        public bool Touched { get { return Unlock || Com || Id != 1; } }
    }

    public class Player
    {
        public string Uid;
        public string Tok;
        public string Ttp;
        public string Udid;
        public string FacebookId;

        public int Energy;
        public DateTime RegenFrom;              // when the current coffee recovery period started
        public int Cash;                        // all diamonds
        public int CashFree;                    // the part of Cash that was not bought

        public Dictionary<string, StoryState> Stories = new Dictionary<string, StoryState>();

        public DateTime MonthCardEnd = DateTime.MinValue;   // first day the card no longer pays
        public DateTime MonthCardLastClaim = DateTime.MinValue;
        public string MonthCardId;

        public DateTime AdDay = DateTime.MinValue;
        public int AdViews;

        public string InviteCode;
        public string InvitedBy;                // uid of the friend whose code this player entered
        public int InvitedCount;                // friends who entered this player's code
        public List<int> ClaimedTiers = new List<int>();

        public Dictionary<string, string> PushTokens = new Dictionary<string, string>();

        public StoryState Story(string id)
        {
            StoryState s;
            if (!Stories.TryGetValue(id, out s))
            {
                s = new StoryState();
                Stories[id] = s;
            }
            return s;
        }

        public void AddCash(int n, bool free)
        {
            Cash += n;
            if (free)
                CashFree += n;
        }

        // Free diamonds are spent first.
        public void SpendCash(int n)
        {
            Cash -= n;
            CashFree = Math.Max(0, Math.Min(CashFree - n, Cash));
        }
    }
}
