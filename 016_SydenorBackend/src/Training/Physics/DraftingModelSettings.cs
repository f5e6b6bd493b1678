using PeldaRia.Maths.Spline;

namespace Sydenor.Backend.Training.Physics
{
    /// <summary>
    /// The following settings are used to calculate the drafting factor.
    /// </summary>
    public class DraftingModelSettings
    {
        /// <summary>
        /// The singleton instance of the drafting model settings.
        /// </summary>
        public static DraftingModelSettings Instance { get; }

        /// <summary>
        /// The spline model defining the CdA reduction percentage based on drafting factor.
        /// </summary>
        public LinearSpline CdaReductionModel { get; }

        /// <summary>
        /// A spline model defining the lateral distance factor based on riders drafting factors.
        /// </summary>
        public LinearSpline LateralDistanceModel { get; }

        /// <summary>
        /// A spline model defining the linear distance factor based on riders drafting factors.
        /// </summary>
        public LinearSpline LinearDistanceModel { get; }

        /// <summary>
        /// The weights for left/right and in-front/behind units respectively.
        /// </summary>
        public (float LeftRight, float InFrontBehind) GroupWeights { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DraftingModelSettings"/> class.
        /// </summary>
        private DraftingModelSettings(LinearSpline cdaReductionModel, LinearSpline lateralDistanceModel, LinearSpline linearDistanceModel, (float LeftRight, float InFrontBehind) groupWeights)
        {
            CdaReductionModel = cdaReductionModel;
            LateralDistanceModel = lateralDistanceModel;
            LinearDistanceModel = linearDistanceModel;
            GroupWeights = groupWeights;
        }

        static DraftingModelSettings()
        {
            // Knots map drafting factor to CdA reduction: 0 gives 10%, 1 gives 55%;
            // RiderPhysics.GetCdA multiplies CdA by one minus this value.
            LinearSpline cdaReductionModel = new LinearSpline();
            cdaReductionModel.AddPoint(1, 0.55);
            cdaReductionModel.AddPoint(0.9, 0.40);
            cdaReductionModel.AddPoint(0.6, 0.30);
            cdaReductionModel.AddPoint(0.3, 0.20);
            cdaReductionModel.AddPoint(0, 0.10);

            // Full lateral factor up to 0.9 apart, falling linearly to zero at 2; at 1.45 it is
            // 0.5.
            LinearSpline lateralDistanceModel = new LinearSpline();
            lateralDistanceModel.AddPoint(0.9, 1);
            lateralDistanceModel.AddPoint(2, 0);
            
            // Linear factor rises from 0 to 1 over the first unit, stays at 1 until 3, then fades
            // to zero at 15; at 9 it is 0.5.
            LinearSpline linearDistanceModel = new LinearSpline();
            linearDistanceModel.AddPoint(0, 0);
            linearDistanceModel.AddPoint(1, 1);
            linearDistanceModel.AddPoint(3, 1);
            linearDistanceModel.AddPoint(15, 0);
                        
            (float LeftRight, float InFrontBehind) groupWeights = (0.7f, 0.3f);

            // Built once in the static constructor, so every reader shares the same spline
            // objects.
            Instance = new DraftingModelSettings(cdaReductionModel, lateralDistanceModel, linearDistanceModel, groupWeights);
        }
    }
}
