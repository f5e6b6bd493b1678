/*
 * Splits a flags CommandType into every defined value whose bits are all set in it. HasFlag is
 * true for a zero-valued member, so such a member, if defined, is always included.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sydenor.Backend.Device.Commands.Extensions
{
    public static class Extensions
    {
        public static IEnumerable<CommandType> ToEnumerable(this CommandType commandTypes)
        {
            return Enum.GetValues(typeof(CommandType)).Cast<CommandType>().Where(flag => commandTypes.HasFlag(flag));
        }
    }
}
