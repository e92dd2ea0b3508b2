namespace ValroLio.Mobile.Controls.Trip.Models;

/// <summary>A driving score on a scale of 0 to 10.</summary>
public class ScoreModel
{
    public decimal Score { get; set; }
}
