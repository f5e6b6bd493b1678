/*
 * Turns a serializable panorama record into a runtime object: the constructor copies the scalar
 * fields, keeps the given texture and builds a 4x4 matrix from the record's flat float array.
 */
using System;
using UnityEngine;

namespace PeldaRia.AR
{
    public class ARPanorama
    {
        public string Name { get; private set; }

        /// <summary>
        /// Unlike the other properties, Frame stays writable after construction.
        /// </summary>
        public float Frame { get; set; }
        
        public Matrix4x4 Matrix { get; private set; }

        public int VisibilityFramesRear { get; private set; }

        public int VisibilityFramesFront { get; private set; }

        public Texture2D Texture { get; private set; }

        public ARPanorama(ARPanoramaData data, Texture2D texture)
        {
            Name = data.name;
            Frame = data.frame;
            VisibilityFramesRear = data.visibilityRear;
            VisibilityFramesFront = data.visibilityFront;
            
            var mat = Matrix4x4.identity;
            
            //ParseMatrix data
            Texture = texture;
            // The array is read row by row, so element rowNum*4+c goes to row rowNum, column c;
            // for example, index 6 becomes row 1, column 2. The array needs at least 16 entries,
            // and only the first 16 are used.
            for (var rowNum = 0; rowNum < 4; rowNum ++)
            {
                var f1 = data.matrix[rowNum * 4];
                var f2 = data.matrix[rowNum * 4 + 1];
                var f3 = data.matrix[rowNum * 4 + 2];
                var f4 = data.matrix[rowNum * 4 + 3];
                mat.SetRow(rowNum, new Vector4(f1, f2, f3, f4));
            }
            Matrix = mat;
        }
    }
    
    /// <summary>
    /// The ARPanorama constructor reads every field here except url.
    /// </summary>
    [Serializable]
    public class ARPanoramaData
    {
        public string name;
        public string url;
        public float frame;
        public int visibilityRear;
        public int visibilityFront;
        public float[] matrix;
    }
}
