/*
 * Plain data row carrying an index, nickname, diamond count, stage and country alongside Entity's
 * Guid.
 */
using System;

namespace LineDatabase.Model
{
    public class DiamondRank : Entity
    {
        public int Index { get; set; }
        public string NickName { get; set; }
        public int DiamondCount { get; set; }
        public int MaxStage { get; set; }
        public string Country { get; set; }
    }
}
