/*
 * Holds a rating, feedback text and a not-now flag.
 */
namespace SoldeTia.Bff.Model.Requests;

public class RateBoxRatingRequestBody
{
	public int Rating { get; set; }
	public string Feedback { get; set; }
	public bool NotNow { get; set; }
}
