namespace Sydenor.Backend.Device;

/// <summary>
/// Класс-обертка над устройствами, содержащий обработку каденса при беге,
/// для определения повтора ноги (SPM) и корректного значения каденса, X2 (ppl).
/// </summary>
public class RunningCadenceHelper
{
    /// <summary>
    /// Threshold on the doubled value; a raw reading of 125 or more counts as exceeded.
    /// </summary>
    private const int CadenceThreshold = 250;

    // Каденс SPM должен превысить среднее значение для PPM больше чем 10 раз подряд, чтобы считать данный датчик SPM как SPM.
    // Статистически SPM >> PPM (SPM всегда больше, чем PPM).
    const int exceededCounterThreshold = 10;
    
    private int exceededCounter;
    
    /// <summary>
    ///     Есть подозрение, что устройство отдает SPM.
    ///     В данном случае не нужно прибавлять x2, чтобы получить из ppl - spm.
    /// </summary>
    private bool isSpm;

    public double GetCadence(double rawCadence)
    {
        if (isSpm)
        {
            return rawCadence;
        }

        // Readings are taken as per-leg cadence and doubled to steps per minute until the sensor
        // is judged to report steps already.
        var cadence = 2 * rawCadence;

        if (cadence >= CadenceThreshold)
        {
            exceededCounter++;
        }
        else
        {
            // The run must be consecutive; one reading below the threshold starts the count again.
            exceededCounter = 0;
        }

        if (exceededCounter >= exceededCounterThreshold)
        {
            // Once set, isSpm is never cleared for this instance, so every later reading is
            // returned raw, including the one that triggered the switch.
            isSpm = true;
            return rawCadence;
        }

        return cadence;
    }
}
