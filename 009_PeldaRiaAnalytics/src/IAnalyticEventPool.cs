using PeldaRia.Analytics.Model;

namespace PeldaRia.Analytics
{
    /// <summary>
    /// Reuses event instances: Get gives an empty one, Return takes one back.
    /// </summary>
    public interface IAnalyticEventPool
    {
        AnalyticEvent Get();

        void Return(AnalyticEvent ae);
    }
}
