/*
 * Base UIBehaviour whose log property creates a logger on first use and then caches it.
 */
using NLog;
using PeldaRia.Logging;
using UnityEngine.EventSystems;

namespace PeldaRia.UI.Controller
{
    public class UIBehaviourWithLog : UIBehaviour
    {
        private ILogger _log;
        protected ILogger log => _log ?? (_log = SydenorLogger.GetLogger(this));
    }
}
