/*
 * Identifies one nearby rider for upload by an id written under the key firebaseUID.
 */
using System;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Activity.Model.Upload
{
    [Serializable]
    public class ActivityNearbyRiderUploadData
    {
        [JsonPropertyName("firebaseUID")]
        public string FirebaseUid { get; set; }
    }
}
