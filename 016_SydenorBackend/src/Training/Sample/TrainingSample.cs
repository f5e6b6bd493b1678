namespace Sydenor.Backend.Training.Sample
{
	/// <summary>
	/// Represents a training sample value for <see cref="SydenorAttribute"/>
	/// </summary>
	public class TrainingSample
	{
		/// <summary>
		/// Represents the identifier of the attribute.
		/// </summary>
		public SydenorAttribute Type { get; }

		/// <summary>
		/// Value of the attribute.
		/// </summary>
		public double Value { get; }

		/// <summary>
		/// Time of the stored sample.
		/// </summary>
		public global::System.TimeSpan Timestamp { get; }

		/// <summary>
		/// C-tor for the sample value.
		/// </summary>
		/// <param name="type">Indicates for which attribute the sample holds value.</param>
		/// <param name="value">Holds the recorded value. </param>
		/// <param name="timestamp">Time of the sample value</param>
		public TrainingSample(SydenorAttribute type, double value, global::System.TimeSpan timestamp)
		{
			// Immutable once built; the timestamp is an offset from the start of the training, not
			// a wall-clock time.
			Type = type;
			Value = value;
			Timestamp = timestamp;
		}
	}
}
