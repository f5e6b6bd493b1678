/*
 * Base MonoBehaviour whose log property creates a logger on first use and then caches it.
 */
using NLog;
using PeldaRia.Logging;
using UnityEngine;

namespace PeldaRia.UI.Controller
{
    public class MonoBehaviourWithLog : MonoBehaviour
    {
        private ILogger _log;
        protected ILogger log => _log ?? (_log = SydenorLogger.GetLogger(this));
    }
}
