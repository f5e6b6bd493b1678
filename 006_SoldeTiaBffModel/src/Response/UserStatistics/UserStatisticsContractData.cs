/*
 * Groups statistic items into three lists for the last 7 days, the last 30 days and lifetime, and
 * each list is null until set.
 */
using System.Collections.Generic;

namespace SoldeTia.Bff.Model.Response.UserStatistics
{
    public class UserStatisticsContractData
    {
        public List<UserStatisticItemContractData> Last7Days { get; set; }
        public List<UserStatisticItemContractData> Last30Days { get; set; }
        public List<UserStatisticItemContractData> Lifetime { get; set; }
    }
}
