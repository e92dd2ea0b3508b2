/*
 * Carries one category of a dashboard graph with two integer values, a rank and a rank indicator
 * text.
 */
namespace TalsaTix.Fleet.Common.Models
{
    public class DashboardGraphEntity
    {
        public long Id { get; set; }
        public string Category { get; set; }
        public int Value1 { get; set; }
        public int Value2 { get; set; }
        public int Rank { get; set; }
        public string RankIndicator { get; set; }
    }
}
