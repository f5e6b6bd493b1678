/*
 * Serializable 2D and 3D float vectors that convert to and from Unity's Vector2 and Vector3. They
 * also include a System.Text.Json converter that writes a VectorData as an object with x, y and z
 * number fields and reads that object back.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

namespace PeldaRia.AR {
    [Serializable]
    public class Vector2Data {
        public float x;
        public float y;

        public Vector2Data() {}
        
        public Vector2Data(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public Vector2Data(Vector2 unityVector) {
            x = unityVector.x;
            y = unityVector.y;
        }
        
        public Vector2 ToUnityVector() {
            return new Vector2(x, y);
        }
    }

    [Serializable]
    public class VectorData {
        public float x;
        public float y;
        public float z;

        public VectorData() {}
        
        public VectorData(Vector3 unityVector) {
            x = unityVector.x;
            y = unityVector.y;
            z = unityVector.z;
        }

        public Vector3 ToUnityVector() {
            return new Vector3(x, y, z);
        }
    }

    public class VectorDataConverter : JsonConverter<VectorData> {
        /// <summary>
        /// Reads by position and never checks property names, so the object must hold exactly x, y
        /// and z, in that order. Each pair of Read calls moves past a property name onto its
        /// number. The last Read leaves the reader on the closing brace, which a converter must do.
        /// </summary>
        public override VectorData Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) {
            var vectorData = new VectorData();
            reader.Read();
            reader.Read();
            vectorData.x = reader.GetSingle();
            reader.Read();
            reader.Read();
            vectorData.y = reader.GetSingle();
            reader.Read();
            reader.Read();
            vectorData.z = reader.GetSingle();
            reader.Read();

            return vectorData;
        }

        public override void Write(Utf8JsonWriter writer, VectorData value, JsonSerializerOptions options) {
            writer.WriteStartObject();
            writer.WriteNumber("x", value.x);
            writer.WriteNumber("y", value.y);
            writer.WriteNumber("z", value.z);
            writer.WriteEndObject();
        }
    }
}
