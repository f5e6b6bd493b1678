/*
 * Lets the user pick an optional lower and upper bound with a two-handle slider and two text
 * inputs, and keeps all three in step. storedValues holds the current bounds. Dragging, typing and
 * the Values setter each validate into it, then move the other controls to match and invoke
 * ValueChanged. A null bound means that side is open, and a handle pushed to its end of the range
 * yields null. SetRange, SetDiscreteValues or SetSegmentedRangeValues choose how handle positions
 * turn into values and set the range or mapping that validation reads.
 */
using System;
using System.Linq;
using UnityEngine;
using Sydenor.UI.Common.Navigation;
using PeldaRia.UI;
using PeldaRia.Utils;

namespace Sydenor.UI.Common.Search.FilterPanel
{
	public class RangeSliderView : UIRect, IFilterSection
	{
		//Segmented range uses all of the mapping array for slider value range, so we can have a nice transition between values
		private enum SliderMode
		{
			/// <summary>
			/// Linear maps handle position straight to a value. Discrete snaps the handle to whole
			/// indices into the mapping array.
			/// </summary>
			Linear,
			Discrete,
			SegmentedRange,
		}

		private UIRangeSlider slider;

		private RangeSliderInputView minInput, maxInput;

		//Used in calculations with inputs
		private SliderMode mode;

		private int decimalPlaces;

		//Decimal places for value display
		public int DecimalPlaces
		{
			get => decimalPlaces;
			set
			{
				decimalPlaces = value;
				// Inputs are re-rendered at once, so the new precision shows without waiting for a
				// value change.
				FormatInputs();
			}
		}

		//Gets set at the end of calculations, so we have reliable calculation of values and only need to lay it out
		private (float? lower, float? upper) storedValues;

		//Value mapping for segmented range and discrete mode
		private float[] mapping;

		public string Unit { set { minInput.SetUnit(value); maxInput.SetUnit(value); } }

		public (float? min, float? max) Values
		{
			get => storedValues;
			set
			{
				// Each bound is validated on its own. The slider is then moved without firing its
				// callback, so it cannot turn handle positions back into values and overwrite the
				// ones just stored.
				storedValues = (ValidateLowerValue(value.min), ValidateUpperValue(value.max));
				SetSliderValuesWithoutNotify(storedValues.lower, storedValues.upper);
				FormatInputs();
				TriggerValueChanged();
			}
		}

		/// <summary>
		/// Receives (lower, upper), where null means that side is open. The Values setter,
		/// SetValuesToDefault, drags and typed input fire it. The three range setup methods clear
		/// the values without firing it.
		/// </summary>
		public Action<float?, float?> ValueChanged;

		public void SetRange((float min, float max) range) => SetRange(range.min, range.max);
		public void SetRange(float min, float max)
		{
			mode = SliderMode.Linear;
			storedValues = (null, null);
			mapping = null;
			// The range is widened by 0.2 on each side so that a handle parked at an end lands
			// inside EdgeZone and validates to null, while min and max themselves stay selectable.
			// With SetRange(0, 100) the slider spans -0.2..100.2. A lower handle at -0.2 gives
			// null, but a typed 0 stays 0.
			slider.ValueRange = (min - 0.2f, max + 0.2f);
			slider.WholeNumbers = false;
			SetSliderValuesWithoutNotify(null, null);
			FormatInputs();
		}
		public void SetDiscreteValues(float[] sliderValues)
		{
			mode = SliderMode.Discrete;
			mapping = sliderValues;
			storedValues = (null, null);
			// The slider works in mapping indices, and WholeNumbers makes each stop one entry. For
			// example, [1, 2, 5] gives positions 0, 1 and 2.
			slider.ValueRange = (0, mapping.Length - 1);
			slider.WholeNumbers = true;
			SetSliderValuesWithoutNotify(null, null);
			FormatInputs();
		}
		public void SetSegmentedRangeValues(float[] sliderValues)
		{
			mode = SliderMode.SegmentedRange;
			mapping = sliderValues;
			storedValues = (null, null);
			slider.ValueRange = (0, mapping.Length - 1);
			// This uses the same index range as discrete mode, but fractional positions let the
			// handle glide between entries. The value is then interpolated within that segment.
			slider.WholeNumbers = false;
			SetSliderValuesWithoutNotify(null, null);
			FormatInputs();
		}

		//Reset state
		public void SetValuesToDefault()
		{
			storedValues = (null, null);
			SetSliderValuesWithoutNotify(null, null);
			FormatInputs();
			TriggerValueChanged();
		}

		protected override void Initialize()
		{
			base.Initialize();
			LayoutChildrenMode = LayoutChildrenModeType.CustomLayout;

			slider = UIRect.Create<UIRangeSlider>(transform, "slider");
			slider.Background.BackgroundColor = Consts.Colors.Design3.Background.Canvas;
			slider.BackgroundThickness = 12;
			// A radius of half the thickness fully rounds the track ends.
			slider.Background.CornerRadius = Vector4.one * (slider.BackgroundThickness * 0.5f);
			slider.Fill.BackgroundColor = Consts.Colors.Design3.NonContextual.ElectricIndigo.Default;
			slider.HandleLower.BackgroundColor = slider.HandleUpper.BackgroundColor = Consts.Colors.Design3.NonContextual.ElectricIndigo.Default;
			slider.ValueChanged = OnSliderValueChange;
			slider.BackgroundInset = 0;

			//Add icons to handles
			AddHandleIcon(slider.HandleLower);
			AddHandleIcon(slider.HandleUpper);

			minInput = CreateInput("minInput",
				Sydenor.Backend.Translation.I18n.Get("SearchFilterSliderMin"), OnMinInputValueChanged);

			maxInput = CreateInput("maxInput",
				Sydenor.Backend.Translation.I18n.Get("SearchFilterSliderMax"), OnMaxInputValueChanged);
		}

		protected override void LayoutChildren()
		{
			base.LayoutChildren();

			slider.Size = new Vector2(Width, 56);
			// A radius of half the slider height fully rounds the handles.
			slider.HandleLower.CornerRadius = slider.HandleUpper.CornerRadius = Vector4.one * (slider.Height * 0.5f);

			maxInput.Right = Width;

			// Both inputs share one row 24 units under the slider, with max aligned to the right
			// edge. The view's height ends at that row.
			minInput.Top = maxInput.Top = slider.Bottom + 24;

			Height = minInput.Bottom;
		}

		private RangeSliderInputView CreateInput(string goName, string titleText, UnityEngine.Events.UnityAction<string> onValueChanged)
		{
			const float width = 360f;
			var Input = UIRect.Create<RangeSliderInputView>(transform, goName);
			Input.Size = new Vector2(width, 80);
			Input.SetTitle(titleText);
			Input.ValueChanged = onValueChanged;
			return Input;
		}

		private static void AddHandleIcon(UIView handle)
		{
			UIImage icon = UIRect.Create<UIImage>(handle.transform, $"{handle.name}_icon");
			icon.Sprite = Resources.Load<Sprite>("Images/Design3/icon-drag");
			icon.Color = Consts.Colors.Design3.Icon.Active;
			icon.RectTransform.anchorMin = icon.RectTransform.anchorMax = icon.RectTransform.pivot = Vector2.one * 0.5f;
			icon.RectTransform.sizeDelta = Vector2.one * 32f;
		}

		/// <summary>Set handle values and reset validation for input values.</summary>
		private void SetSliderValuesWithoutNotify(float? lower, float? upper)
		{
			// The callback is detached while the handles move. Otherwise OnSliderValueChange would
			// run and rebuild storedValues from the handle positions. In discrete mode that would
			// swap a typed value for the nearest mapping entry.
			slider.ValueChanged = null;
			//If we cleared the value, reset to default
			if (mode == SliderMode.Linear)
			{
				//Validation is done outside, we can directly use values
				slider.Value = (lower ?? slider.ValueRange.min, upper ?? slider.ValueRange.max);
			}
			else if (mode == SliderMode.Discrete)
			{
				var minValue = ClosestGranularityIndex(lower);
				var maxValue = ClosestGranularityIndex(upper);

				// A null bound parks its handle at that end of the index range.
				slider.Value = (minValue ?? 0, maxValue ?? mapping.Length - 1);
			}
			else //Segmented Range - Set handle to the right mapping index
			{
				var minValue = ValueToSliderSegmented(lower);
				var maxValue = ValueToSliderSegmented(upper);

				slider.Value = (minValue ?? 0, maxValue ?? mapping.Length - 1);
			}

			slider.ValueChanged = OnSliderValueChange;
		}

		//Format slider values to match stored min and max
		private void OnSliderValueChange(float minSliderValue, float maxSliderValue)
		{
			if (mode == SliderMode.Linear)
			{
				storedValues = (ValidateLowerValue(minSliderValue),
					ValidateUpperValue(maxSliderValue));
			}
			else if (mode == SliderMode.Discrete)
			{
				// Handle positions arrive as floats, so they are rounded to the index of a mapping
				// entry.
				int lowerIndex = Mathf.RoundToInt(minSliderValue), upperIndex = Mathf.RoundToInt(maxSliderValue);
				storedValues = (ValidateLowerValue(mapping[lowerIndex]), ValidateUpperValue(mapping[upperIndex]));
			}
			else
			{
				storedValues = (ValidateLowerValue(SliderValueToValueSegmented(minSliderValue)),
					ValidateUpperValue(SliderValueToValueSegmented(maxSliderValue)));
			};

			FormatInputs();
			TriggerValueChanged();
		}

		private void OnMinInputValueChanged(string input)
		{
			// Empty text clears the bound. Other text that does not parse is ignored, and the previous stored value stays as it was.
			if (!float.TryParse(input, out float number) && !string.IsNullOrWhiteSpace(input))
				return;

			storedValues = (ValidateLowerValue(string.IsNullOrWhiteSpace(input) ? (float?)null : number), storedValues.upper);
			SetSliderValuesWithoutNotify(storedValues.lower, storedValues.upper);
			FormatInputs();
			TriggerValueChanged();
		}

		private void OnMaxInputValueChanged(string input)
		{
			// The same parsing rules as the min input apply, but to the upper bound.
			if (!float.TryParse(input, out float number) && !string.IsNullOrWhiteSpace(input))
				return;

			storedValues = (storedValues.lower, ValidateUpperValue(string.IsNullOrWhiteSpace(input) ? (float?)null : number));
			SetSliderValuesWithoutNotify(storedValues.lower, storedValues.upper);
			FormatInputs();
			TriggerValueChanged();
		}

		private float? ValidateLowerValue(float? value)
		{
			if (value == null || float.IsNaN(value.Value))
				return null;

			if (mode == SliderMode.Linear)
			{
				//Below minimal we go null
				var newValue = Mathf.Clamp(value.Value, slider.ValueRange.min, slider.ValueRange.max);
				// Only values within EdgeZone of the widened minimum become null, so the real
				// minimum still counts as a bound.
				if (newValue < this.slider.ValueRange.min + EdgeZone)
					return null;
				return newValue;
			}

			// Outside linear mode the value is clamped into mapping.First()..mapping.Last(). A
			// lower bound at or below the first entry means no bound. These comparisons treat the
			// array as ascending.
			var legalValue = Mathf.Clamp(value.Value, mapping.First(), mapping.Last());

			if (legalValue <= mapping.First())
				return null;
			return legalValue;
		}

		private float? ValidateUpperValue(float? value)
		{
			if (value == null || float.IsNaN(value.Value))
				return null;

			if (mode == SliderMode.Linear)
			{
				//Above maximal we go null
				var newValue = Mathf.Clamp(value.Value, slider.ValueRange.min, slider.ValueRange.max);
				if (newValue > slider.ValueRange.max - EdgeZone)
					return null;
				return newValue;
			}

			var legalValue = Mathf.Clamp(value.Value, mapping.First(), mapping.Last());

			// An upper bound at or above the last entry means no bound.
			if (legalValue >= mapping.Last())
				return null;
			return legalValue;
		}
		/// <summary>Takes values from slider handles and assigns them to inputs.</summary>
		private void FormatInputs()
		{
			var (lowerValue, upperValue) = Values;

			// InvariantCulture keeps '.' as the decimal separator whatever the locale. A null
			// bound is sent to the input as null.
			minInput.SetValue(lowerValue != null ? RoundValue(lowerValue.Value).ToString(System.Globalization.CultureInfo.InvariantCulture) : null);
			maxInput.SetValue(upperValue != null ? RoundValue(upperValue.Value).ToString(System.Globalization.CultureInfo.InvariantCulture) : null);
		}

		private float RoundValue(float value)
		{
			if (DecimalPlaces <= 0)
			{
				return Mathf.Round(value);
			}
			else
			{
				// For example, 3.14159 with two decimal places gives round(314.159) / 100 = 3.14.
				// Zero or negative places round to whole numbers.
				return Mathf.Round(value * Mathf.Pow(10, DecimalPlaces)) / Mathf.Pow(10, DecimalPlaces);
			}
		}

		/// <summary>Invokes value changed if any of values changed.</summary>
		private void TriggerValueChanged()
		{
			var (lowerValue, upperValue) = Values;
			ValueChanged?.Invoke(lowerValue, upperValue);
		}

		/// <summary>
		/// Half of the 0.2 padding that SetRange adds, so only positions in the padding strip
		/// become null.
		/// </summary>
		private const float EdgeZone = 0.1f;

		private int? ClosestGranularityIndex(float? value)
		{
			if (value == null || float.IsNaN(value.Value))
				return null;

			// Pairs each entry with its index and returns the index of the entry nearest the
			// value.
			return mapping.Select((x, i) => (x, i)).MinBy(x => Mathf.Abs(x.Item1 - value.Value)).Item2;
		}

		//Mapping value range to slider range to allow segmented increment
		private float? ValueToSliderSegmented(float? value)
		{
			if (value == null || float.IsNaN(value.Value))
				return null;

			// Values beyond either end pin to the first or last index. An exact entry maps
			// straight to its index.
			if (value <= mapping.First())
				return 0;
			if (value >= mapping.Last())
				return mapping.Length - 1;

			if (mapping.Contains(value.Value))
				return Array.IndexOf(mapping, value.Value);

			// The neighbours are the largest entry below the value and the smallest above it. With
			// [0, 10, 50, 100] and 30, floor is index 1 (10), ceil is index 2 (50), and the lerp
			// gives 1 + (30 - 10) / 40 = 1.5.
			int floorIndex = mapping.Select((x, i) => (x, i)).Where(x => x.Item1 < value).MaxBy(x => x.Item1).Item2;
			int ceilIndex = mapping.Select((x, i) => (x, i)).Where(x => x.Item1 > value).MinBy(x => x.Item1).Item2;
			float floorValue = mapping[floorIndex], ceilValue = mapping[ceilIndex];

			return Mathf.Lerp(floorIndex, ceilIndex,
				(value.Value - floorValue) / (ceilValue - floorValue));

		}

		//Mapping slider range to value range
		private float? SliderValueToValueSegmented(float? value)
		{
			if (value == null || float.IsNaN(value.Value))
				return null;

			// This is the inverse of ValueToSliderSegmented. Positions outside 0..Length-1 give
			// the end entries.
			if (value <= 0)
				return mapping.First();
			if (value >= mapping.Length - 1)
				return mapping.Last();

			var floorIndex = Mathf.FloorToInt(value.Value);
			var ceilIndex = Mathf.CeilToInt(value.Value);

			var floorValue = mapping[floorIndex];
			var ceilValue = mapping[ceilIndex];

			// Continuing the example, 1.5 lies between indices 1 and 2, so the result is Lerp(10,
			// 50, 0.5) = 30. A whole position returns its entry exactly.
			return Mathf.Lerp(floorValue, ceilValue, value.Value - floorIndex);
		}

		public Node.NavBox GetBorderNodes(UINavigation navigation)
		{
			var lower = navigation.Add(slider.SliderLowerComponent);
			var upper = navigation.Add(slider.SliderUpperComponent);
			var minInputNode = minInput.GetNode(navigation);
			var maxInputNode = maxInput.GetNode(navigation);

			// Argument order follows the (top, right, bottom, left) use in SectionView. The lower
			// handle is entered from above and from the left, the upper handle from the right, and
			// the min input is the exit downward.
			return new Node.NavBox(lower, upper, minInputNode, lower);
		}

		public void Navigation(UINavigation navigation, Node.NavBox neighbours, RectTransform panel, bool last)
		{
			var lower = navigation.Add(slider.SliderLowerComponent);
			var upper = navigation.Add(slider.SliderUpperComponent);
			var minInputNode = minInput.GetNode(navigation);
			var maxInputNode = maxInput.GetNode(navigation);

			// Navigation.
			lower.Up(neighbours.Top).Down(upper);
			upper.Up(lower).Down(minInputNode);
			minInputNode.Up(lower).Right(maxInputNode).Down(maxInputNode);
			maxInputNode.Up(minInputNode).Left(minInputNode).Down(neighbours.Bottom);
		}

		public Action NeedsNavigationUpdate { get; set; }
	}
}
