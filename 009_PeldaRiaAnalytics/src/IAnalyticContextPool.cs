using PeldaRia.Analytics.Model;

namespace PeldaRia.Analytics
{
    /// <summary>
    /// Reuses context instances: Get gives an empty one, Return takes one back.
    /// </summary>
    public interface IAnalyticContextPool
    {
        AnalyticContext Get();

        void Return(AnalyticContext context);
    }
}
