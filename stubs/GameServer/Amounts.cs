// Stand-in for the game's server: the amounts that src does not give (listed in the README).
namespace GameServer
{
    public static class Amounts
    {
        public const int AdRewardDiamond = 10;
        public const int AdTimesPerDay = 5;
        public const int BuyFatigueCost = 10;
        public const int DailyClaimDiamond = 20;
        public const int StartScorePvp = 0;
        public const int BountyHours = 24;
        public const int BountyRoundSlackSeconds = 30;
        public const int FirstBountyId = 1001;
        public const int BountyBoardSize = 10;
        public const int MapSlotCount = 1;
        public const int NickMaxLength = 16;
        public const int ChatMaxLength = 140;
        public const int RandomSeed = 1;
        public const string Announcement = "Welcome to the stand-in server.";

        // Figures the client code holds (not in GameConst); the server mirrors them.
        public const int StageCap = 100;                  // GridManager: MaxStage = min(100, stage + 1)
        public const int BountyRoundSeconds = 120;        // GameView: GoTimeDown(2 * 60)
        public const int BountyEntryDivisor = 10;         // WantedItem: entry fee TotalReward / 10
        public const int BountyPrizeDivisor = 5;          // WantedItem: prize TotalReward / 5
        public static readonly int[] BountyAmounts = { 50, 100, 200, 300, 400, 500 }; // PanelWanted slider
        public const int MinWinPathCount = 10;            // EditorView/PanelCraft: fewer is "no map"
        public const int WalkableSlots4X4 = 145;          // GridManager: 17x17 cells minus 16 blanks of 9
        public const int Blanks4X4 = 16;
        public const int TierBase = 1500;                 // ResManager: RankName1 below 1500, then
        public const int TierStep = 500;                  // one tier per 500 points,
        public const int TierTop = 7;                     // RankName7 from 4000
    }
}
