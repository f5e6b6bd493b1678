/*
 * Update-check result saved by the DAO; TimeStamp drives the freshness checks and CdnInstallation
 * controls installer file cleanup.
 */
using System;
using System.Collections.Generic;

namespace Sydenor.Backend.Updater
{
    public class VersionUpdateInfo
    {
        public string LatestVersion { get; set; }
        public string MinimalVersion { get; set; }
        public string? Url { get; set; }
        public Dictionary<string, List<string>> ReleaseNotes { get; set; }
        public bool CdnInstallation { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
