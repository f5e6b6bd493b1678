/*
 * Snapshot of career state: integer experience and FTP, a RifEnabled flag, an experience
 * coefficient, and a History map that stays null until assigned.
 */
namespace SoldeTia.Bff.Model.Response
{
    using System.Collections.Generic;

    [System.Serializable]
    public class CareerStatusContractData
    {
        public int Experience { get; set; }

        public int Ftp { get; set; }

        public bool RifEnabled { get; set; }

        public double ExperienceCoef { get; set; }

        public Dictionary<string, string> History { get; set; }
    }
}
