/*
 * Holds metric minimum, maximum and default values and converts them to the English unit system on
 * demand through the supplied conversion function. The getters and IsValid convert the stored
 * metric limits only when English is asked for, and Convert maps a value between the two systems'
 * units.
 */
using System;
using PeldaRia.Utils.Units;

namespace Sydenor.Backend.Utils
{
    public class ConvertibleMinMaxDefault<T> : MinMaxDefault<T> where T : IComparable<T>
    {
        private readonly Unit metricUnit;
        private readonly Unit englishUnit;

        private readonly Func<T, Unit, Unit, T> convertFunction;

        public ConvertibleMinMaxDefault(T min, T max, T def, Func<T, Unit, Unit, T> convertFunction, Unit metricUnit, Unit englishUnit) : base(min, max, def)
        {
            this.convertFunction = convertFunction;
            this.metricUnit = metricUnit;
            this.englishUnit = englishUnit;
        }

        public bool IsValid(T value, UnitSystem unitSystem = UnitSystem.Metric)
        {
            // The bounds are inclusive and are compared in the caller's unit system, so value must
            // already be in that system.
            return value.CompareTo(Value(Min, unitSystem)) >= 0 && value.CompareTo(Value(Max, unitSystem)) <= 0;
        }

        public T Convert(T value, UnitSystem fromSystem, UnitSystem toSystem = UnitSystem.Metric)
        {
            return convertFunction(value, GetUnit(fromSystem), GetUnit(toSystem));
        }

        public virtual T GetMin(UnitSystem unitSystem = UnitSystem.Metric)
        {
            return Value(Min, unitSystem);
        }

        public virtual T GetMax(UnitSystem unitSystem = UnitSystem.Metric)
        {
            return Value(Max, unitSystem);
        }

        public virtual T GetDefault(UnitSystem unitSystem = UnitSystem.Metric)
        {
            return Value(Default, unitSystem);
        }

        private T Value(T value, UnitSystem unitSystem)
        {
            // Stored limits are metric, so only the English case converts, from metricUnit to
            // englishUnit.
            return unitSystem == UnitSystem.Metric ? value : convertFunction(value, metricUnit, englishUnit);
        }

        private Unit GetUnit(UnitSystem unitSystem)
        {
            return unitSystem == UnitSystem.Metric ? metricUnit : englishUnit;
        }
    }
}
