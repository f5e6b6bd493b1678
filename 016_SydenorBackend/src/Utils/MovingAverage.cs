/*
 * Averages recent double samples, limited by entry count, by age against a clock, or both. Add
 * appends samples and marks the cached average dirty. Reading Value first trims entries past the
 * count or age limits, then recomputes the mean only when something changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeldaRia.Utils.Clocks;

namespace Sydenor.Backend.Utils
{
	public class MovingAverage
	{
		private class Entry
		{
			public double Value { get; }
			public TimeSpan? TimeStamp { get; }

			public Entry(double value)
			{
				Value = value;
			}

			public Entry(double value, TimeSpan timeStamp)
			{
				Value = value;
				TimeStamp = timeStamp;
			}

			public override string ToString()
			{
				return $"Entry[{Value}, {TimeStamp}]";
			}
		}

		private readonly IClock clock;

		private readonly List<Entry> entries = new List<Entry>();
		/// <summary>
		/// When set, every sample needs a timestamp, and samples older than this relative to
		/// clock.Now are dropped.
		/// </summary>
		public TimeSpan? ValidTime { get; }
		public int? ValidCount { get; }
		private double avg;
		private bool changed;
		/// <summary>
		/// Earliest timestamp held, letting RemoveOld skip the full scan until it falls out of the
		/// window.
		/// </summary>
		private TimeSpan? oldestEntry;

		public double Value
		{
			get
			{
				RemoveOld();
				if (changed)
				{
					// An empty window averages to 0.
					avg = entries.Count == 0 ? 0 : entries.Average(entry => entry.Value);
				}

				changed = false;
				return avg;
			}
		}

		public MovingAverage(int validCount)
		{
			if (validCount <= 1)
			{
				throw new ArgumentException("Count must be greater then one");
			}

			ValidCount = validCount;
		}

		public MovingAverage(TimeSpan validTime, IClock clock = null)
		{
			if (validTime <= TimeSpan.Zero)
			{
				throw new ArgumentException("Time must be greater then zero");
			}

			this.clock = clock ?? Clock.ClockInstance;
			ValidTime = validTime;
		}

		public MovingAverage(int validCount, TimeSpan validTime, IClock clock = null)
		{
			if (validCount <= 1)
			{
				throw new ArgumentException("Count must be greater then one");
			}

			if (validTime <= TimeSpan.Zero)
			{
				throw new ArgumentException("Time must be greater then zero");
			}

			this.clock = clock ?? Clock.ClockInstance;
			ValidTime = validTime;
			ValidCount = validCount;
		}

		public void Add(double value)
		{
			if (ValidTime != null)
			{
				throw new ArgumentException("Cannot add value without timestamp");
			}

			entries.Add(new Entry(value));
			changed = true;
		}

		public void Add(double value, TimeSpan timeStamp)
		{
			if (ValidTime != null)
			{
				// older entries are ignored
				if (clock.Now - timeStamp > ValidTime || clock.Now < timeStamp)
				{
					return;
				}
			}


			entries.Add(new Entry(value, timeStamp));
			if (oldestEntry == null || oldestEntry > timeStamp)
			{
				oldestEntry = timeStamp;
			}

			changed = true;
		}

		private void RemoveOld()
		{
			if (changed)
			{
				// Runs only after an Add and removes in insertion order; with no ValidCount the
				// lifted comparison is false and nothing is removed.
				while (entries.Count > ValidCount)
				{
					entries.RemoveAt(0);
				}
			}

			if (ValidTime != null)
			{
				var now = clock.Now;
				if (oldestEntry != null && oldestEntry < now - ValidTime)
				{
					entries.RemoveAll(entry => entry.TimeStamp == null || entry.TimeStamp < now - ValidTime);
					// Min over nullable stamps yields null when the list is empty, resetting the
					// tracker.
					oldestEntry = entries.Min(entry => entry.TimeStamp);
					changed = true;
				}
			}
		}
	}
}
