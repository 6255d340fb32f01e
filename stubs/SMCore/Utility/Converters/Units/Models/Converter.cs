// Stand-in for the outside library SMCore: the unit converter, written from this project's callers.

using System.Collections.Generic;

namespace SMCore.Utility.Converters.Units.Models
{
    /// <summary>
    /// Converts numbers between units of the same quantity, each unit known by its combined id.
    /// </summary>
    public class Converter
    {
        private readonly Dictionary<ulong, (string Quantity, double Factor)> units
            = new Dictionary<ulong, (string Quantity, double Factor)>();

        /// <summary>
        /// Keeps each unit with its quantity and its factor to the quantity's base unit.
        /// </summary>
        public Converter(IEnumerable<(ulong Unit, string Quantity, double Factor)> units)
        {
            if (units == null)
            {
                return;
            }
            foreach (var unit in units)
            {
                this.units[unit.Unit] = (unit.Quantity, unit.Factor);
            }
        }

        /// <summary>
        /// Converts a value from one unit to another; null when a unit is unknown or the quantities differ.
        /// </summary>
        public double? Convert(ulong fromUnitULongId, ulong toUnitULongId, double value)
        {
            if (!units.TryGetValue(fromUnitULongId, out var from)
                || !units.TryGetValue(toUnitULongId, out var to)
                || from.Quantity != to.Quantity)
            {
                return null;
            }
            return value * from.Factor / to.Factor;
        }
    }
}
