/*
 * Address of a content container, made of an ordered list of path components, a parameter set and
 * an address type. It can be built from one component, from a remote ContentAddress, or by
 * extending another address. The With… methods return new instances, except WithCacheOmit, which
 * flips a flag on the same object. Addresses can be compared in three ways: exactly, ignoring
 * parameters, or ignoring a chosen set of parameter keys. Helpers test sub-address and screen
 * membership and produce formatted text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PeldaRia.Utils;
using SoldeTia.Bff.Model.Content;
using JetBrains.Annotations;

namespace Sydenor.Backend.ContentProvider
{
    public class ContentContainerAddress :
        IAddressable,
        IEquatable<IAddressable>,
        IFormattable
    {
        /// <summary>
        /// Shared comparer that matches addresses by components and Type only, for lookups where
        /// parameters must not matter.
        /// </summary>
        public static ParameterLessEqualityComparer ParameterLessComparer { get; } = new ParameterLessEqualityComparer();

        // Use if additional parameters are added, that should NOT influence container lookup in UI (e.g. sorting order, scroll attributes...)
        public static readonly IReadOnlyList<string> NonIdentifyingParameters = Array.AsReadOnly(new[]
        {
            "sort-settings-sort-key",
            "sort-settings-sort-order",
            "training-plan-block-workout-ids",
            "friends-only",
            TrainingPlanNoProgressParam
        });

        /// <summary>
        /// Because this is a const, its value is already available when the static list above is
        /// built, even though it is declared after it.
        /// </summary>
        private const string TrainingPlanNoProgressParam = "training-plan-no-progress";

        /// <summary>
        /// Single-component convenience constructor; parameters default to the empty set and the
        /// type defaults to relative.
        /// </summary>
        public ContentContainerAddress(
            [NotNull] string component,
            AddressParameters parameters = null,
            AddressType type = AddressType.RelativeAddress)
            : this(new[] { component }, parameters, type) { }

        /// <summary>
        /// All component-based construction ends here. The sequence is copied into a new list, so
        /// later changes to the source don't reach the address.
        /// </summary>
        private ContentContainerAddress(
            [NotNull] IEnumerable<string> components,
            AddressParameters parameters,
            AddressType type = AddressType.RelativeAddress)
        {
            // A null sequence, or any null or empty component, is rejected with
            // ArgumentNullException.
            if (components == null || components.Any(string.IsNullOrEmpty))
            {
                throw new ArgumentNullException(nameof(components));
            }

            Components = new List<string>(components);
            Parameters = parameters ?? AddressParameters.Empty;
            Type = type;
        }

        /// <summary>
        /// Builds an absolute address from a remote one by splitting its path on '/'. For " a /
        /// /b/" the split gives " a ", " " and "b"; trimming empties the middle entry, which is
        /// then dropped, leaving components a and b.
        /// </summary>
        public ContentContainerAddress(ContentAddress contentAddress)
        {
            if (string.IsNullOrEmpty(contentAddress.Path))
            {
                throw new ArgumentNullException(nameof(contentAddress.Path));
            }

            Components = contentAddress.Path
                                       .Split('/', StringSplitOptions.RemoveEmptyEntries)
                                       .Select(s => s.Trim())
                                       .Where(s => !string.IsNullOrEmpty(s))
                                       .ToList();

            // Remote parameter values are boxed into an object dictionary; a missing parameter map
            // gives the empty set.
            Parameters = contentAddress.Parameters != null
                             ? new AddressParameters(
                                 contentAddress.Parameters.ToDictionary(kv => kv.Key, kv => (object)kv.Value))
                             : AddressParameters.Empty;

            Type = AddressType.AbsoluteAddress;
        }

        /// <summary>
        /// Components are joined with '/', so a and b give "a/b", and an address with no components
        /// gives the empty string.
        /// </summary>
        public string Path => string.Join("/", Components);
        /// <summary>
        /// Takes no part in equality or hashing. New instances made by the other With… methods
        /// start with it false again.
        /// </summary>
        public bool ShouldSkipCache { get; private set; } = false;

        /// <summary>
        /// Unlike the other With… methods, this sets the flag on this instance and returns the same
        /// object, so every holder of the reference sees the change.
        /// </summary>
        public IAddressable WithCacheOmit(bool shouldSkipCache = true)
        {
            ShouldSkipCache = shouldSkipCache;
            return this;
        }

        public IAddressable WithComponent(params string[] components)
        {
            if (components == null || components.Any(string.IsNullOrEmpty))
            {
                throw new ArgumentNullException(nameof(components));
            }

            // Appends to a copy of the components; the parameters and Type carry over unchanged.
            return new ContentContainerAddress(Components.Concat(components), Parameters, this.Type);
        }

        /// <summary>
        /// Appends another address's components after this one's and merges its parameters in; the
        /// result keeps this address's Type. Root-type addresses cannot be appended.
        /// </summary>
        public IAddressable WithRelativePart(IAddressable address)
        {
            if (address == null)
            {
                throw new ArgumentNullException(nameof(address));
            }

            if (address.Type == AddressType.RootAddress)
            {
                throw new ArgumentException("Cannot compose root address with relative address!", nameof(address));
            }

            return new ContentContainerAddress(
                Components.Concat(address.Components),
                Parameters.Merge(address.Parameters, false),
                Type);
        }

        /// <summary>
        /// Checks whether this address is the tail of the given one, starting at the first
        /// occurrence of this address's first component. Example: for b/c against a/b/c, 'b' is at
        /// index 1 and 3 - 1 = 2 matches this count, and the remaining b/c is equal, so the result
        /// is true. Against a/b/c/d the length test 4 - 1 = 3 fails. Root-type addresses instead
        /// require equality of the whole address.
        /// </summary>
        public bool IsSubAddressOf(IAddressable address, bool includeParameters = false)
        {
            if (address == null)
            {
                throw new ArgumentNullException(nameof(address));
            }

            if (this.Type == AddressType.RootAddress)
            {
                return includeParameters ? this.Equals(address) : ParameterLessComparer.Equals(this, address);
            }

            // When includeParameters is set, the parameter check runs before any component
            // comparison.
            if (includeParameters && !this.Parameters.MatchAll(address.Parameters))
            {
                return false;
            }

            var targetScrollId = this.Components.First();

            var thisIndex = address.Components.IndexOf(targetScrollId);
            if (thisIndex == -1)
            {
                return false;
            }

            // The length check makes the match run to the end of the other address, so a match
            // that stops short of its end is rejected.
            if (address.Components.Count - thisIndex != this.Components.Count)
            {
                return false;
            }

            var otherComponents = address.Components.Skip(thisIndex).ToList();
            return this.Components.SequenceEqual(otherComponents);
        }

        /// <summary>
        /// True for a root-type address whose first component equals the screen's first component,
        /// even when this address has more components, e.g. dashboard/x against dashboard.
        /// </summary>
        public bool IsOfScreen(IScreenAddress address)
        {
            if (address == null)
            {
                throw new ArgumentNullException(nameof(address));
            }

            if (this.Type != AddressType.RootAddress)
            {
                return false;
            }

            var screenComponent = address.Components.First();
            var thisComponent = this.Components.First();

            return screenComponent == thisComponent;
        }

        /// <summary>
        /// Stricter than IsOfScreen: both addresses must consist of exactly one component, and this
        /// one must be root-type.
        /// </summary>
        public bool IsScreen(IScreenAddress address)
        {
            if (address == null)
            {
                throw new ArgumentNullException(nameof(address));
            }

            if (this.Type != AddressType.RootAddress)
            {
                return false;
            }

            // !!! WARNING !!!
            // Very limited usage - Only root screen addresses qualify
            if (this.Components.Count != 1 || address.Components.Count != 1)
            {
                return false;
            }

            var screenComponent = address.Components.First();
            var thisComponent = Components.First();

            return screenComponent == thisComponent;
        }

        public AddressType Type { get; }
        public AddressParameters Parameters { get; }
        public IReadOnlyList<string> Components { get; }

        /// <summary>
        /// Returns a new address with the given parameters merged in; Merge receives true here,
        /// whereas WithRelativePart passes false.
        /// </summary>
        public IAddressable WithUpdatedParameters(AddressParameters parameters)
        {
            return new ContentContainerAddress(
                Components,
                Parameters.Merge(parameters, true),
                Type);
        }

        /// <summary>
        /// A null key or value throws. The pair is wrapped in a one-entry parameter set and merged
        /// the same way as in WithUpdatedParameters.
        /// </summary>
        public IAddressable WithUpdatedParameter(string key, string value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            return new ContentContainerAddress(
                Components,
                Parameters.Merge(
                    AddressParameters.Builder().Add(key, value).Build(), true),
                Type);
        }

        /// <summary>
        /// In this struct overload the value cannot be null, so only the key is checked.
        /// </summary>
        public IAddressable WithUpdatedParameter<T>(string key, T value)
            where T : struct
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            return new ContentContainerAddress(
                Components,
                Parameters.Merge(
                    AddressParameters.Builder().Add(key, value).Build(), true),
                Type);
        }

        /// <summary>
        /// Copies the parameters into a builder, removes the key, and builds a new address with the
        /// same components and Type.
        /// </summary>
        public IAddressable WithoutParameter(string key)
        {
            var parameters = AddressParameters.Builder(Parameters).Remove(key).Build();
            return new ContentContainerAddress(Components, parameters, Type);
        }

        /// <summary>
        /// Throws ArgumentException when TryGetValue fails for this key and type; TryGetParameter
        /// is the non-throwing variant.
        /// </summary>
        public T GetParameter<T>(string paramId)
            where T : struct
        {
            if (!Parameters.TryGetValue<T>(paramId, out var value))
            {
                throw new ArgumentException(
                    nameof(Parameters),
                    $"Parameter not found in address [Param: '{paramId}', Addr: {this}].");
            }

            return value;
        }

        public string GetParameter(string paramId)
        {
            if (!Parameters.TryGetValue(paramId, out var value))
            {
                throw new ArgumentException(
                    nameof(Parameters),
                    $"Parameter not found in address [Param: '{paramId}', Addr: {this}].");
            }

            return value;
        }

        public bool TryGetParameter<T>(string paramId, out T value)
            where T : struct
        {
            return Parameters.TryGetValue(paramId, out value);
        }

        public bool TryGetParameter(string paramId, out string value)
        {
            return Parameters.TryGetValue(paramId, out value);
        }

        #region Equality

        /// <summary>
        /// Compares Type, then parameters, then components, without checking runtime type. Through
        /// this overload a screen address can therefore equal a plain address with the same
        /// content.
        /// </summary>
        public bool Equals(IAddressable other)
        {
            if (other == null)
            {
                return false;
            }

            return Type == other.Type
                && Parameters.Equals(other.Parameters)
                && Components.SequenceEqual(other.Components);
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The object overload also requires identical runtime types before delegating to the
            // IAddressable comparison.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return Equals((IAddressable)obj);
        }


        /// <summary>
        /// Components are folded left to right as result * 31 + hash, starting from 1. For a then b
        /// this gives (31 + h(a)) * 31 + h(b), so component order matters.
        /// </summary>
        public override int GetHashCode()
        {
            // hash only Type, components & parameters
            var cmpsHash = Components.Aggregate(1, (result, component) => result * 31 + component.GetHashCode());
            return HashCode.Combine((int)Type, Parameters.GetHashCode(), cmpsHash);
        }

        /// <summary>
        /// Parameter-less.
        /// </summary>
        public class ParameterLessEqualityComparer : IEqualityComparer<IAddressable>
        {
            /// <summary>
            /// Two nulls are equal and a single null is not; otherwise components and Type must
            /// match.
            /// </summary>
            public virtual bool Equals(IAddressable x, IAddressable y)
            {
                if (x == null && y == null)
                {
                    return true;
                }

                if (x == null || y == null)
                {
                    return false;
                }

                return x.Components.SequenceEqual(y.Components)
                    && x.Type == y.Type; // parameters are IGNORED in this comparison !!
            }

            /// <summary>
            /// Hashes components only. This stays consistent because addresses equal under this
            /// comparer always share their components.
            /// </summary>
            public virtual int GetHashCode(IAddressable obj)
            {
                return obj.Components.Aggregate(1, (result, component) => result * 31 + component.GetHashCode());
            }
        }

        /// <summary>
        /// Equality that ignores a chosen set of parameter keys. Components and Type must match
        /// first; then both parameter sets are rebuilt without the excluded keys and compared.
        /// </summary>
        public class CustomParameterEqualityComparer : IEqualityComparer<IAddressable>
        {
            private readonly HashSet<string> excludedParams;

            public CustomParameterEqualityComparer(params string[] excludedParams)
            {
                // A null key array is treated as empty, in which case every parameter is compared.
                this.excludedParams = new HashSet<string>(excludedParams ?? Array.Empty<string>());
            }

            public bool Equals(IAddressable x, IAddressable y)
            {
                if (x == null && y == null)
                {
                    return true;
                }

                if (x == null || y == null)
                {
                    return false;
                }

                var pathsEqual = x.Components.SequenceEqual(y.Components) && x.Type == y.Type;
                if (!pathsEqual)
                {
                    return false;
                }

                var xParams = AddressParameters.Builder(x.Parameters).RemoveAll(excludedParams).Build();
                var yParams = AddressParameters.Builder(y.Parameters).RemoveAll(excludedParams).Build();

                return xParams == yParams;
            }

            /// <summary>
            /// Folds the components as elsewhere, then XORs in a hash of the key and value text for
            /// each parameter that is not excluded. XOR makes the result independent of the order
            /// in which parameters are enumerated.
            /// </summary>
            public int GetHashCode(IAddressable obj)
            {
                var cmpsHash = obj.Components.Aggregate(1,
                    (result, component) =>
                        result * 31 + component.GetHashCode());

                foreach (var kv in obj.Parameters)
                {
                    if (excludedParams.Contains(kv.Key))
                    {
                        continue;
                    }

                    var hash = 17;
                    hash = hash * 31 + kv.Key.GetHashCode();
                    hash = hash * 31 + kv.Value.ToString().GetHashCode();

                    cmpsHash ^= hash;
                }

                return cmpsHash;
            }
        }

        /// <summary>
        /// Static initializers run in declaration order, so NonIdentifyingParameters is already set
        /// here; moving this above it would make it read null.
        /// </summary>
        public static CustomParameterEqualityComparer CommonExcludedParametersComparer { get; } =
            new CustomParameterEqualityComparer(NonIdentifyingParameters.ToArray());

        /// <summary>
        /// Both null gives true and a single null gives false. Otherwise x.Equals(y) binds to the
        /// IAddressable overload, so runtime types are not compared.
        /// </summary>
        public static bool operator ==(ContentContainerAddress x, ContentContainerAddress y)
        {
            if (x is null && y is null)
            {
                return true;
            }

            return x?.Equals(y) ?? false;
        }

        public static bool operator !=(ContentContainerAddress x, ContentContainerAddress y)
        {
            return !(x == y);
        }

        #endregion

        #region Stringify

        public override string ToString()
        {
            return $"{Path} ({Type}) Params: [{Parameters}]";
        }

        /// <summary>
        /// Explicit interface implementation, reached through IFormattable, for example from an
        /// interpolation hole with a format specifier. Only the first character of the format
        /// counts; a null or empty format, or any other letter, falls back to ToString().
        /// </summary>
        string IFormattable.ToString(string format, IFormatProvider formatProvider)
        {
            switch (format?.ElementAtOrDefault(0))
            {
                // basically just to check stringify on one line
                case 'A':
                {
                    var parameters = this.Parameters.AsDictionary();
                    // Format 'A' gives a query-style line, e.g.
                    // "a/b?parameters[k]=v&parameters[x]=1".
                    return this.Path + (parameters?.Count > 0
                                           ? "?" + string.Join("&",
                                                 parameters.Select(kv => $"parameters[{kv.Key}]={kv.Value}"))
                                           : string.Empty);
                }
                // Compact form: the path, a dash, then the parameters in brackets.
                case 'C':
                {
                    return $"{Path}-[{Parameters}]";
                }
            }

            return ToString();
        }

        #endregion
    }
}
