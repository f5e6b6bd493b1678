/*
 * Stores named address parameters as string keys mapped to boxed values, and compares, merges and
 * matches such sets. Every constructor copies the dictionary it is given, and no shown member
 * changes the stored entries after that. Merge and the builder never edit an existing instance;
 * they fill a new dictionary and wrap it. Equals and MatchAll first compare values with Equals,
 * then fall back to comparing ToString forms when both values are strings, primitives or enums.
 * GetHashCode hashes the same ToString forms, so instances that compare equal get equal hashes.
 */
using PeldaRia.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Sydenor.Backend.ContentProvider
{
	public sealed class AddressParameters : IEquatable<AddressParameters>, IEnumerable<KeyValuePair<string, object>>, IEnumerable
	{
		/// <summary>
		/// Private to this instance: the constructors copy their input, so later changes to a
		/// caller's dictionary do not reach it.
		/// </summary>
		private readonly Dictionary<string, object> parameters;

		/// <summary>
		/// Returns a new empty instance on every read, not a shared one.
		/// </summary>
		public static AddressParameters Empty => new AddressParameters();

		public int Count => parameters.Count;

		public AddressParameters(IDictionary<string, object> parameters)
		{
			this.parameters = new Dictionary<string, object>(parameters);
		}

		private AddressParameters()
		{
			parameters = new Dictionary<string, object>();
		}

		public IReadOnlyDictionary<string, object> AsDictionary()
		{
			// Returns a copy, so callers cannot change this instance's entries through the result.
			return new Dictionary<string, object>(parameters);
		}

		public bool TryGetValue<T>(string paramName, out T value) where T : struct
		{
			if (paramName == null)
			{
				throw new ArgumentNullException("paramName");
			}
			// The boxed value must be exactly T: if the stored value is an int and T is long, the
			// method returns false and sets value to 0.
			if (parameters.TryGetValue(paramName, out var storedValue) && storedValue is T)
			{
				value = (T)storedValue;
				return true;
			}
			value = default(T);
			return false;
		}

		public bool TryGetValue(string paramName, out string value)
		{
			// A null paramName reaches Dictionary.TryGetValue, which throws ArgumentNullException.
			if (parameters.TryGetValue(paramName, out var storedValue) && storedValue is string text)
			{
				value = text;
				return true;
			}
			value = null;
			return false;
		}

		/// <summary>
		/// Returns a new instance with this instance's entries plus the entries of other, and
		/// leaves both inputs unchanged. For example, {a=1} merged with {a=2} throws, but with
		/// allowKeyValueUpdates set it gives {a=2}.
		/// </summary>
		public AddressParameters Merge(AddressParameters other, bool allowKeyValueUpdates = false)
		{
			if (other == null)
			{
				throw new ArgumentNullException("other");
			}
			Dictionary<string, object> merged = new Dictionary<string, object>(parameters);
			other.ForEach(delegate(KeyValuePair<string, object> kv)
			{
				// Keys are checked against this instance's own entries, not against merged, so a
				// clash is found only between the two inputs.
				if (parameters.ContainsKey(kv.Key) && !allowKeyValueUpdates)
				{
					throw new ArgumentException("Parameter with name [" + kv.Key + "] already exists in address parameters", "other");
				}
				merged[kv.Key] = kv.Value;
			});
			return new AddressParameters(merged);
		}

		/// <summary>
		/// Returns true when every entry of other is also found here with a matching value, so an
		/// empty other always matches. Keys found only in this instance are ignored.
		/// </summary>
		public bool MatchAll(AddressParameters other)
		{
			if (other == null)
			{
				throw new ArgumentNullException("other");
			}
			foreach (KeyValuePair<string, object> item in other)
			{
				if (!parameters.TryGetValue(item.Key, out var value) || !item.Value.Equals(value))
				{
					// A missing key leaves value null, which always fails the match.
					if (value == null)
					{
						return false;
					}
					// Fallback for values that differ in type: a stored int 5 and a requested
					// string "5" both give "5" from ToString and count as a match.
					if (value.GetType().IsPrimitive || value is string)
					{
						if ((item.Value.GetType().IsPrimitive || item.Value is string) && !(value.ToString() != item.Value.ToString()))
						{
							continue;
						}
						return false;
					}
					return false;
				}
			}
			return true;
		}

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			return parameters.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public bool Equals(AddressParameters other)
		{
			if (other == null)
			{
				return false;
			}
			if ((object)this == other)
			{
				return true;
			}
			// Keys are unique in each set, so equal counts plus a one-way check of this instance's
			// entries covers both directions.
			if (parameters.Count != other.Count)
			{
				return false;
			}
			foreach (KeyValuePair<string, object> item in parameters)
			{
				if (!other.parameters.TryGetValue(item.Key, out var value) || !item.Value.Equals(value))
				{
					if (value == null)
					{
						return false;
					}
					// Lets an enum match its name in a string form, for example an enum member Red
					// and the string "Red".
					if ((value.GetType().IsEnum || value is string) && (item.Value.GetType().IsEnum || item.Value is string) && !(value.ToString() != item.Value.ToString()))
					{
						continue;
					}
					if ((value.GetType().IsPrimitive || value is string) && (item.Value.GetType().IsPrimitive || item.Value is string) && !(value.ToString() != item.Value.ToString()))
					{
						continue;
					}
					return false;
				}
			}
			return true;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			// obj has static type object, so this is a plain reference comparison, not the
			// overloaded operator.
			if (this == obj)
			{
				return true;
			}
			if (obj.GetType() != GetType())
			{
				return false;
			}
			return Equals((AddressParameters)obj);
		}

		/// <summary>
		/// Entries are combined with XOR so the result does not depend on enumeration order.
		/// Values are hashed by their ToString() form, as Equals also accepts ToString matches.
		/// </summary>
		public override int GetHashCode()
		{
			int hashCode = 0;
			foreach (KeyValuePair<string, object> parameter in parameters)
			{
				int entryHash = 17;
				entryHash = entryHash * 31 + parameter.Key.GetHashCode();
				// Each entry's hash is (17 * 31 + keyHash) * 31 + valueTextHash. An empty set
				// hashes to 0.
				entryHash = entryHash * 31 + parameter.Value.ToString().GetHashCode();
				hashCode ^= entryHash;
			}
			return hashCode;
		}

		public override string ToString()
		{
			if (!parameters.Any())
			{
				return string.Empty;
			}
			// Gives text such as "a=1|b=x", with entries in the dictionary's enumeration order.
			return string.Join("|", parameters.Select((KeyValuePair<string, object> kv) => $"{kv.Key}={kv.Value}"));
		}

		public static bool operator ==(AddressParameters x, AddressParameters y)
		{
			if ((object)x == null && (object)y == null)
			{
				return true;
			}
			// A null x with a non-null y gives false. A non-null x passes y to Equals, which
			// returns false for null.
			return x?.Equals(y) ?? false;
		}

		public static bool operator !=(AddressParameters x, AddressParameters y)
		{
			return !(x == y);
		}

		public static AddressParametersBuilder Builder()
		{
			return new AddressParametersBuilder();
		}

		public static AddressParametersBuilder Builder(AddressParameters initParameters)
		{
			return new AddressParametersBuilder(initParameters);
		}

		/// <summary>
		/// Collects entries in a mutable dictionary before Build wraps them in a new
		/// AddressParameters.
		/// </summary>
		public class AddressParametersBuilder
		{
			private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

			public AddressParametersBuilder(AddressParameters initParameters = null)
			{
				if (initParameters != null)
				{
					initParameters.ForEach(delegate(KeyValuePair<string, object> kv)
					{
						parameters.Add(kv.Key, kv.Value);
					});
				}
			}

			public AddressParametersBuilder Add(string key, string value)
			{
				if (key == null)
				{
					throw new ArgumentNullException("key");
				}
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				// Dictionary.Add throws ArgumentException when the key is already present, which
				// includes keys copied from initParameters.
				parameters.Add(key, value);
				return this;
			}

			public AddressParametersBuilder AddIfNotNull(string key, string value)
			{
				if (key == null)
				{
					throw new ArgumentNullException("key");
				}
				if (value == null)
				{
					return this;
				}
				parameters.Add(key, value);
				return this;
			}

			public AddressParametersBuilder Add<T>(string key, T value) where T : struct
			{
				if (key == null)
				{
					throw new ArgumentNullException("key");
				}
				parameters.Add(key, value);
				return this;
			}

			public AddressParametersBuilder Remove(string key)
			{
				if (key == null)
				{
					throw new ArgumentNullException("key");
				}
				// Removing a key that is not present does nothing.
				parameters.Remove(key);
				return this;
			}

			public AddressParametersBuilder RemoveAll(IEnumerable<string> keys)
			{
				if (keys == null)
				{
					throw new ArgumentNullException("keys");
				}
				keys.ForEach(delegate(string s)
				{
					Remove(s);
				});
				return this;
			}

			public AddressParameters Build()
			{
				// The constructor copies the dictionary, so changes made to the builder afterwards
				// do not affect instances already built.
				return new AddressParameters(parameters);
			}
		}
	}
}
