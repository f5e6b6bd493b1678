namespace Sydenor.Backend.Training.Riders {

    public static class RiderNameFormatter {

        private const int MinFirstNameLength = 2;
        private const int MinLastNameLength = 2;

        /// <summary>
        /// Uses the real name only when both parts have at least 2 characters; otherwise it falls
        /// back to the username. NameShort produces the first initial, a dot and the last name,
        /// for example "J.Smith".
        /// </summary>
        public static string FormatName(RiderDisplayStyle style, string username, string firstName = default, string lastName = default) {
            return FirstnameValid(firstName) && LastnameValid(lastName) ? style switch {
                RiderDisplayStyle.NameShort => $"{firstName[0]}.{lastName}",
                _ => $"{firstName} {lastName}",
            } : username;
        }

        private static bool FirstnameValid(string firstname) => firstname?.Length >= MinFirstNameLength;

        private static bool LastnameValid(string lastname) => lastname?.Length >= MinLastNameLength;
    }
}
