/*
 * Holds serializable AR route, object, panorama and in-ride message data and stores it as
 * gzip-compressed JSON. Byte data is written with JsonUtils and read back with Unity's
 * JsonUtility. Files go through System.Text.Json, with a VectorDataConverter on both the write and
 * read side.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text.Json;
using JetBrains.Annotations;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;
using PeldaRia.Utils;
using UnityEngine;

namespace PeldaRia.AR
{
    [PublicAPI]
    [Serializable]
    public class ARData
    {
        public int Version = 1;
        public ARRouteData Route;
        public ARObjectData[] Objects;
        public ARPanoramaData[] Panoramas;
        public ARPanoramaData[] Panoramas20;
        public ARInRideMessageData[] InRideMessages;

        public byte[] SaveToByteData()
        {
            var jsonString = JsonUtils.ToJSON(this);
            return EncoderUtils.ToGzipBytes(jsonString);
        }

        public static ARData LoadFromByteData(byte[] data)
        {
            var jsonString = EncoderUtils.UncompressGzipToString(data);
            return JsonUtility.FromJson<ARData>(jsonString);
        }

        public void SaveToFile(string path)
        {
            // IncludeFields is needed because every member is a public field, and System.Text.Json
            // skips fields by default.
            var opt = new JsonSerializerOptions() {IncludeFields = true};
            opt.Converters.Add(new VectorDataConverter());
            using (var fs = File.Open(path, FileMode.Create))
            {
                using (var z = new GZipStream(fs, CompressionMode.Compress))
                    JsonSerializer.Serialize(z, this, opt);
            }
        }

        public static ARData LoadFromFile(string path)
        {
            // Reading also matches property names case-insensitively, which writing does not need.
            var opt = new JsonSerializerOptions() {PropertyNameCaseInsensitive = true, IncludeFields = true};
            opt.Converters.Add(new VectorDataConverter());
            using (var fs = File.Open(path, FileMode.Open))
            {
                using (var z = new GZipStream(fs, CompressionMode.Decompress))
                {
                    // Deserializes straight from the decompressing stream, without buffering the
                    // whole JSON text.
                    return JsonSerializer.Deserialize<ARData>(z, opt);
                }
            }
        }
    }

    [PublicAPI]
    [Serializable]
    public class ARInRideMessageData
    {
        public float Frame;
        public string Text;
        public double Duration;
    }
}
