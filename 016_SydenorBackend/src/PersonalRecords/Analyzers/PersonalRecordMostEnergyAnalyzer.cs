/*
 * Scores an activity by the rider's total work, converted from joules to kilojoules, so the stored
 * record and MinThreshold for this analyzer are compared in kilojoules.
 */
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Training.Riders;
using PeldaRia.Utils.Units;

namespace Sydenor.Backend.PersonalRecords.Analyzers
{
    public class PersonalRecordMostEnergyAnalyzer : PersonalRecordAnalyzer
    {
        protected override double AchievedValue(ITrainingActivity trainingActivity, IRealRider realRider)
        {
            return UnitConverter.ConvertEnergy(realRider.Work, Unit.Joule, Unit.Kilojoule);
        }
    }
}
