/*
 * Layout renderer registered as "unityapp" that resolves a named Unity application value once at
 * initialization and appends it on each render.
 */
using System;
using System.Text;
using NLog;
using NLog.Config;
using NLog.LayoutRenderers;
using NLog.Layouts;
using UnityEngine;
using UnityEngine.Scripting;

namespace PeldaRia.Logging
{
    [LayoutRenderer("unityapp")]
    [Preserve]
    public class UnityApplicationLayoutRenderer : LayoutRenderer
    {
        private SimpleLayout simpleLayout;

        [RequiredParameter]
        [DefaultParameter]
        public string Variable { get; set; }

        protected override void InitializeLayoutRenderer()
        {
            base.InitializeLayoutRenderer();

            string path;
            // Only persistentDataPath is recognized; any other Variable value, including null,
            // makes initialization throw.
            switch (Variable)
            {
                case "persistentDataPath":
                    path = Application.persistentDataPath;
                    break;
                default:
                    throw new InvalidOperationException("Unknown variable name: " + Variable);
            }
            
            simpleLayout = new SimpleLayout(path);
        }

        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            // Appends nothing if initialization has not set the layout.
            if (simpleLayout == null)
                return;

            builder.Append(simpleLayout.Render(logEvent));
        }
    }
}
