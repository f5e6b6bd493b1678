using System;

namespace PeldaRia.UI.ListView
{
    /// <summary>
    /// Address of a row in a sectioned list. Paths order by section, then row, so a header (row
    /// -1) comes before row 0 of its section. MinValue and MaxValue lie before and after every
    /// real path.
    /// </summary>
    public struct ListViewPath : IEquatable<ListViewPath>, IComparable<ListViewPath>
    {
        public static readonly ListViewPath MinValue = new ListViewPath(int.MinValue, int.MinValue);
        public static readonly ListViewPath MaxValue = new ListViewPath(int.MaxValue, int.MaxValue);

        public readonly int section;
        public readonly int row;

        public ListViewPath(int section, int row)
        {
            this.section = section;
            this.row = row;
        }

        public int CompareTo(ListViewPath other)
        {
            int result = section.CompareTo(other.section);
            return result != 0 ? result : row.CompareTo(other.row);
        }

        public bool Equals(ListViewPath other) => section == other.section && row == other.row;

        public override bool Equals(object obj) => obj is ListViewPath other && Equals(other);

        public override int GetHashCode() => (section, row).GetHashCode();

        public override string ToString() => $"({section}, {row})";

        public static bool operator ==(ListViewPath lhs, ListViewPath rhs) => lhs.Equals(rhs);

        public static bool operator !=(ListViewPath lhs, ListViewPath rhs) => !lhs.Equals(rhs);

        public static bool operator <(ListViewPath lhs, ListViewPath rhs) => lhs.CompareTo(rhs) < 0;

        public static bool operator >(ListViewPath lhs, ListViewPath rhs) => lhs.CompareTo(rhs) > 0;
    }
}
