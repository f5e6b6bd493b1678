/*
 * Supplies HTTP client settings by reading app config and the current UI language on each access,
 * with a fixed app name for the user agent.
 */
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Http;


namespace Sydenor.Backend.Http
{
	public class SydenorHttpConfig : IHttpConfig
	{
		private const string UserAgentAppName = "ROUVYAPP/1.0";

		public bool DebugHttp => AppConfig.Debug.DebugHttp;
		public bool LogHttpRequests => AppConfig.Monitoring.LogHttpRequests;

		public string AppName => UserAgentAppName;
		public string AppVersion => AppConfig.Version;
		public string Lang => I18n.Instance.Lang;
	}
}
