/*
 * Decodes a variable-length button payload into sixteen button states. A flags value says which
 * buttons are present. For each present button, in the fixed order leftBrake through tt4, the
 * constructor consumes one byte and stores the result of IsBit7Set on it. Present buttons are
 * packed back to back, so a button's byte index equals the number of present buttons before it in
 * that order. Buttons whose flag is clear stay false. The read-only C0 to C15 properties expose
 * the states, and equality, hashing, copying and ToString all cover the same sixteen fields plus
 * the exact runtime type.
 */
namespace Sydenor.Backend.Device.Ble.Wahoo
{
	public record ButtonsInfo
	{
		/// <summary>
		/// Each state field is readonly and is written only by the constructors; a field whose flag
		/// is absent keeps the bool default, false.
		/// </summary>
		private readonly bool leftBrake;

		private readonly bool leftTiltForward;

		private readonly bool leftTiltBack;

		private readonly bool leftShift2;

		private readonly bool leftShift1;

		private readonly bool leftFunction;

		private readonly bool rightBrake;

		private readonly bool rightMinus;

		private readonly bool rightPlus;

		private readonly bool rightShift2;

		private readonly bool rightShift1;

		private readonly bool rightFunction;

		/// <summary>
		/// tt1 to tt4 are the last four reads, so their bytes sit at the tail of the packed
		/// payload.
		/// </summary>
		private readonly bool tt1;

		private readonly bool tt2;

		private readonly bool tt3;

		private readonly bool tt4;

		/// <summary>
		/// Returns the exact declared type; Equals requires both sides to report the same contract,
		/// so an instance of a derived record never equals a plain ButtonsInfo with identical
		/// fields.
		/// </summary>
		protected virtual global::System.Type EqualityContract
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return typeof(global::Sydenor.Backend.Device.Ble.Wahoo.ButtonsInfo);
			}
		}

		/// <summary>
		/// Takes the flags that say which buttons are in data, plus the packed per-button bytes; it
		/// throws ArgumentOutOfRangeException when bytes are missing rather than reading part of
		/// the payload.
		/// </summary>
		public ButtonsInfo(global::Sydenor.Backend.Device.Ble.Wahoo.WahooBikeShifterButtonFlags flag, global::System.Byte[] data)
		{
			// With no flags nothing is read, so null or empty data is accepted and every button
			// stays false.
			if (flag == global::Sydenor.Backend.Device.Ble.Wahoo.WahooBikeShifterButtonFlags.None)
			{
				return;
			}
			// Reached only with at least one flag set, where at least one byte must exist; the
			// exact requirement is checked next.
			if (data == null || data.Length <= 0)
			{
				throw new global::System.ArgumentOutOfRangeException("data", "ButtonsInfo data length must be at least 1 bytes");
			}
			// The required byte count is the number of set bits in the whole flags value, which
			// matches the reads below when each Included member occupies its own single bit.
			int enabledFlagsCount = global::Sydenor.Backend.Device.Ble.Wahoo.ButtonsInfo.GetEnabledFlagsCount(flag);
			// Checking the length up front keeps the sequential reads in bounds, and bytes beyond
			// the count are ignored. Example: three flags set with a 2-byte array throws here, and
			// the message names 3 and the flags.
			if (data.Length < enabledFlagsCount)
			{
				throw new global::System.ArgumentOutOfRangeException("data", string.Format("ButtonsInfo data length must be at least {0} bytes for flags {1}", enabledFlagsCount, flag));
			}
			// dataIndex advances only for present buttons. Example: with only LeftBrakeIncluded
			// and RightPlusIncluded set, leftBrake reads data[0] and rightPlus reads data[1];
			// reordering these blocks would shift every later button to a different byte.
			int dataIndex = 0;
			if (flag.HasFlag(global::Sydenor.Backend.Device.Ble.Wahoo.WahooBikeShifterButtonFlags.LeftBrakeIncluded))
			{
				leftBrake = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[dataIndex++]);
			}
			if (flag.HasFlag(global::Sydenor.Backend.Device.Ble.Wahoo.WahooBikeShifterButtonFlags.LeftTiltForwardIncluded))
			{
				leftTiltForward = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[dataIndex++]);
			}
			if (flag.HasFlag(global::Sydenor.Backend.Device.Ble.Wahoo.WahooBikeShifterButtonFlags.LeftTiltBackIncluded))
			{
				leftTiltBack = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[dataIndex++]);
			}
			if (flag.HasFlag(global::Sydenor.Backend.Device.Ble.Wahoo.WahooBikeShifterButtonFlags.LeftShift2Included))
			{
				leftShift2 = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[dataIndex++]);
			}
			if (flag.HasFlag(global::Sydenor.Backend.Device.Ble.Wahoo.WahooBikeShifterButtonFlags.LeftShift1Included))
			{
				leftShift1 = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[dataIndex++]);
			}
			if (flag.HasFlag(global::Sydenor.Backend.Device.Ble.Wahoo.WahooBikeShifterButtonFlags.LeftFunctionIncluded))
			{
				leftFunction = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[dataIndex++]);
			}
			if (flag.HasFlag(global::Sydenor.Backend.Device.Ble.Wahoo.WahooBikeShifterButtonFlags.RightBrakeIncluded))
			{
				rightBrake = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[dataIndex++]);
			}
			if (flag.HasFlag(global::Sydenor.Backend.Device.Ble.Wahoo.WahooBikeShifterButtonFlags.RightMinusIncluded))
			{
				rightMinus = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[dataIndex++]);
			}
			if (flag.HasFlag(global::Sydenor.Backend.Device.Ble.Wahoo.WahooBikeShifterButtonFlags.RightPlusIncluded))
			{
				rightPlus = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[dataIndex++]);
			}
			if (flag.HasFlag(global::Sydenor.Backend.Device.Ble.Wahoo.WahooBikeShifterButtonFlags.RightShift2Included))
			{
				rightShift2 = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[dataIndex++]);
			}
			if (flag.HasFlag(global::Sydenor.Backend.Device.Ble.Wahoo.WahooBikeShifterButtonFlags.RightShift1Included))
			{
				rightShift1 = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[dataIndex++]);
			}
			if (flag.HasFlag(global::Sydenor.Backend.Device.Ble.Wahoo.WahooBikeShifterButtonFlags.RightFunctionIncluded))
			{
				rightFunction = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[dataIndex++]);
			}
			if (flag.HasFlag(global::Sydenor.Backend.Device.Ble.Wahoo.WahooBikeShifterButtonFlags.TT1Included))
			{
				tt1 = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[dataIndex++]);
			}
			if (flag.HasFlag(global::Sydenor.Backend.Device.Ble.Wahoo.WahooBikeShifterButtonFlags.TT2Included))
			{
				tt2 = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[dataIndex++]);
			}
			if (flag.HasFlag(global::Sydenor.Backend.Device.Ble.Wahoo.WahooBikeShifterButtonFlags.TT3Included))
			{
				tt3 = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[dataIndex++]);
			}
			if (flag.HasFlag(global::Sydenor.Backend.Device.Ble.Wahoo.WahooBikeShifterButtonFlags.TT4Included))
			{
				// This is the last read in the sequence, so the index is not advanced afterwards.
				tt4 = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[dataIndex]);
			}
		}

		/// <summary>
		/// Counts set bits one at a time: it adds the lowest bit, then shifts right, until no bits
		/// remain.
		/// </summary>
		private static int GetEnabledFlagsCount(global::Sydenor.Backend.Device.Ble.Wahoo.WahooBikeShifterButtonFlags flag)
		{
			int remainingBits = (int)flag;
			int setBitsCount = 0;
			while (remainingBits != 0)
			{
				// Example: flags value 11 (binary 1011) adds 1, 1, 0, 1 over four passes, giving
				// 3.
				setBitsCount += remainingBits & 0x1;
				remainingBits >>= 1;
			}
			return setBitsCount;
		}

		/// <summary>
		/// C0 through C15 return the fields in read order: C0 is leftBrake, C6 is rightBrake, C11
		/// is rightFunction, and C12 to C15 are tt1 to tt4.
		/// </summary>
		public bool C0
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return leftBrake;
			}
		}

		public bool C1
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return leftTiltForward;
			}
		}

		public bool C2
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return leftTiltBack;
			}
		}

		public bool C3
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return leftShift2;
			}
		}

		public bool C4
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return leftShift1;
			}
		}

		public bool C5
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return leftFunction;
			}
		}

		public bool C6
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return rightBrake;
			}
		}

		public bool C7
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return rightMinus;
			}
		}

		public bool C8
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return rightPlus;
			}
		}

		public bool C9
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return rightShift2;
			}
		}

		public bool C10
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return rightShift1;
			}
		}

		public bool C11
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return rightFunction;
			}
		}

		public bool C12
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return tt1;
			}
		}

		public bool C13
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return tt2;
			}
		}

		public bool C14
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return tt3;
			}
		}

		public bool C15
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return tt4;
			}
		}

		/// <summary>
		/// Produces text such as "ButtonsInfo { C0 = False, C1 = True, and so on up to C15 = False
		/// }". The space before the closing brace is added because PrintMembers returns true after
		/// writing the members.
		/// </summary>
		public override string ToString()
		{
			global::System.Text.StringBuilder stringBuilder = new global::System.Text.StringBuilder();
			stringBuilder.Append("ButtonsInfo");
			stringBuilder.Append(" { ");
			if (PrintMembers(stringBuilder))
			{
				stringBuilder.Append(' ');
			}
			stringBuilder.Append('}');
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Writes every C property as "Name = True" or "Name = False", separated by commas.
		/// EnsureSufficientExecutionStack throws InsufficientExecutionStackException when the stack
		/// is nearly exhausted, which guards deeply nested formatting. The method is virtual so a
		/// derived record can append its own members.
		/// </summary>
		protected virtual bool PrintMembers(global::System.Text.StringBuilder builder)
		{
			global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			builder.Append("C0 = ");
			builder.Append(C0.ToString());
			builder.Append(", C1 = ");
			builder.Append(C1.ToString());
			builder.Append(", C2 = ");
			builder.Append(C2.ToString());
			builder.Append(", C3 = ");
			builder.Append(C3.ToString());
			builder.Append(", C4 = ");
			builder.Append(C4.ToString());
			builder.Append(", C5 = ");
			builder.Append(C5.ToString());
			builder.Append(", C6 = ");
			builder.Append(C6.ToString());
			builder.Append(", C7 = ");
			builder.Append(C7.ToString());
			builder.Append(", C8 = ");
			builder.Append(C8.ToString());
			builder.Append(", C9 = ");
			builder.Append(C9.ToString());
			builder.Append(", C10 = ");
			builder.Append(C10.ToString());
			builder.Append(", C11 = ");
			builder.Append(C11.ToString());
			builder.Append(", C12 = ");
			builder.Append(C12.ToString());
			builder.Append(", C13 = ");
			builder.Append(C13.ToString());
			builder.Append(", C14 = ");
			builder.Append(C14.ToString());
			builder.Append(", C15 = ");
			builder.Append(C15.ToString());
			return true;
		}

		/// <summary>
		/// Folds the contract type and all sixteen fields in declaration order. The running value
		/// is multiplied by -1521134295 before each field's hash is added, and overflow wraps in
		/// the default unchecked context. Instances that are equal under Equals hash the same
		/// because both methods use the same fields and contract.
		/// </summary>
		public override int GetHashCode()
		{
			return (((((((((((((((global::System.Collections.Generic.EqualityComparer<global::System.Type>.Default.GetHashCode(EqualityContract) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(leftBrake)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(leftTiltForward)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(leftTiltBack)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(leftShift2)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(leftShift1)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(leftFunction)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(rightBrake)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(rightMinus)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(rightPlus)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(rightShift2)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(rightShift1)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(rightFunction)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(tt1)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(tt2)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(tt3)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(tt4);
		}

		/// <summary>
		/// Returns true at once for the same reference, and false for null or a different contract.
		/// Otherwise it returns true only when all sixteen fields match. Changing the fields
		/// compared here without also changing GetHashCode would break hash-based collections.
		/// </summary>
		public virtual bool Equals(global::Sydenor.Backend.Device.Ble.Wahoo.ButtonsInfo other)
		{
			return ((object)this == other || (object)other != null && EqualityContract == other.EqualityContract && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(leftBrake, other.leftBrake) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(leftTiltForward, other.leftTiltForward) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(leftTiltBack, other.leftTiltBack) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(leftShift2, other.leftShift2) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(leftShift1, other.leftShift1) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(leftFunction, other.leftFunction) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(rightBrake, other.rightBrake) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(rightMinus, other.rightMinus) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(rightPlus, other.rightPlus) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(rightShift2, other.rightShift2) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(rightShift1, other.rightShift1) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(rightFunction, other.rightFunction) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(tt1, other.tt1) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(tt2, other.tt2) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(tt3, other.tt3) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(tt4, other.tt4));
		}

		/// <summary>
		/// Copy constructor used by with expressions: it duplicates all sixteen states without
		/// reparsing bytes, so any new field must be copied here too.
		/// </summary>
		protected ButtonsInfo(global::Sydenor.Backend.Device.Ble.Wahoo.ButtonsInfo original)
		{
			leftBrake = original.leftBrake;
			leftTiltForward = original.leftTiltForward;
			leftTiltBack = original.leftTiltBack;
			leftShift2 = original.leftShift2;
			leftShift1 = original.leftShift1;
			leftFunction = original.leftFunction;
			rightBrake = original.rightBrake;
			rightMinus = original.rightMinus;
			rightPlus = original.rightPlus;
			rightShift2 = original.rightShift2;
			rightShift1 = original.rightShift1;
			rightFunction = original.rightFunction;
			tt1 = original.tt1;
			tt2 = original.tt2;
			tt3 = original.tt3;
			tt4 = original.tt4;
		}
	}
}
