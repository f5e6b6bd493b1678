/*
 * Describes a firmware update check: whether an update exists and, if so, a release with its
 * version, flags and artifacts, each given by URL, file name, byte size and SHA-256 hash.
 */
using System.Collections.Generic;
using System;

namespace SoldeTia.Bff.Model.Response.Zwift
{
    [Serializable]
    public class ZwiftFirmwareArtifactContractData
    {
        public string DownloadUrl { get; set; }
        public string Filename { get; set; }
        public long Size { get; set; }
        public string Sha256 { get; set; }
    }

    [Serializable]
    public class ZwiftFirmwareReleaseContractData
    {
        public string Version { get; set; }

        public List<ZwiftFirmwareArtifactContractData> Artifacts { get; set; }

        public bool MustPassThrough { get; set; }

        public bool IsDelta { get; set; }
    }

    [Serializable]
    public class ZwiftFirmwareUpdateContractData
    {
        /// <summary>
        /// Release is null when nothing sets it, so read it together with UpdateAvailable.
        /// </summary>
        public bool UpdateAvailable { get; set; }
        public ZwiftFirmwareReleaseContractData Release { get; set; }
    }
}
