namespace Sydenor.Backend.Utils
{
	/// <summary>
	/// Proportional-integral-derivative controller: turns an error (target minus actual) into a
	/// correction, from the error itself, its sum over time and its rate of change.
	/// </summary>
	public class PidController
	{
		private readonly float proportionalGain;
		private readonly float integralGain;
		private readonly float derivativeGain;

		private float integral;
		private float previousError;
		private bool hasPreviousError;

		public PidController(float proportionalGain, float integralGain, float derivativeGain)
		{
			this.proportionalGain = proportionalGain;
			this.integralGain = integralGain;
			this.derivativeGain = derivativeGain;
		}

		/// <summary>
		/// The correction for this step; deltaTime in seconds. The first step after a reset has no
		/// derivative term.
		/// </summary>
		public float Update(float error, float deltaTime)
		{
			if (deltaTime <= 0)
				return proportionalGain * error + integralGain * integral;

			integral += error * deltaTime;
			var derivative = hasPreviousError ? (error - previousError) / deltaTime : 0f;
			previousError = error;
			hasPreviousError = true;
			return proportionalGain * error + integralGain * integral + derivativeGain * derivative;
		}

		public void Reset()
		{
			integral = 0;
			previousError = 0;
			hasPreviousError = false;
		}
	}
}
