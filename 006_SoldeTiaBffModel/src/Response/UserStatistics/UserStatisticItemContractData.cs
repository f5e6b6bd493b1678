/*
 * One statistic: its type, a float value, and the title and icon shown with it.
 */
namespace SoldeTia.Bff.Model.Response.UserStatistics
{
    public class UserStatisticItemContractData
    {
        public StatisticType Type { get; set; }
        public float Value { get; set; }
        public string Title { get; set; }
        public string IconUrl { get; set; }
    }
}
