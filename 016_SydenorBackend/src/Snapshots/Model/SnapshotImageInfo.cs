/*
 * Wraps a captured Texture2D as shared media for upload, tagged with a training session and a
 * snapshot kind. Every public factory goes through CreateAsync, which JPEG-encodes the texture's
 * raw pixels inside a Task.Run task before construction, so the base class starts with those bytes
 * and the "image/jpeg" content type. The source texture is kept so that SetEncoding can later
 * re-encode to JPEG or PNG on the calling thread, replacing Data and ContentType together. Asking
 * for the encoding that is already current does nothing.
 */
using System;
using System.Threading.Tasks;
using Sydenor.Backend.Network.Storage.Model;
using Unity.Collections;
using UnityEngine;

namespace Sydenor.Backend.Snapshots.Model
{
    public class SnapshotImageInfo : BaseSharedMediaInfo
    {
        public Guid TrainingSessionId { get; }
        public SnapshotImageType SnapshotType { get; }

        /// <summary>
        /// Source texture kept only for re-encoding in SetEncoding; this class never disposes it.
        /// </summary>
        private readonly Texture2D imageData;

        private SnapshotImageInfo(SnapshotImageType snapshotType, Texture2D image, byte[] encodedImage, Guid trainingSessionId) :
            base("image/jpeg", encodedImage)
        {
            imageData = image;
            TrainingSessionId = trainingSessionId;
            SnapshotType = snapshotType;
        }

        /// <summary>
        /// The format, size and a pixel copy are read before Task.Run, so only the NativeArray is
        /// used inside the task. The buffer is allocated as Persistent because it must live across
        /// the await, and the using declaration frees it once the awaited encode has finished.
        /// </summary>
        private static async Task<byte[]> EncodeToJpgAsync(Texture2D image)
        {
            var format = image.graphicsFormat;
            var width = (uint)image.width;
            var height = (uint)image.height;
            using var pixels = new NativeArray<byte>(image.GetRawTextureData<byte>(), Allocator.Persistent);
            return await Task.Run(() =>
            {
                // The native JPEG result is copied into a managed byte array, and the native
                // buffer is disposed when the lambda returns.
                using var encodedImage = ImageConversion.EncodeNativeArrayToJPG(pixels, format, width, height);
                return encodedImage.ToArray();
            });
        }

        public void EncodeToJpg()
        {
            SetEncoding(ContentTypeJpeg);
        }

        public void EncodeToPng()
        {
            SetEncoding(ContentTypePng);
        }

        /// <summary>
        /// Encodes synchronously from the retained texture. An unsupported type throws before any
        /// state changes.
        /// </summary>
        private void SetEncoding(string contentType)
        {
            if (contentType == ContentType)
            {
                return;
            }

            var encodedImage = contentType switch
            {
                ContentTypeJpeg => imageData.EncodeToJPG(),
                ContentTypePng => imageData.EncodeToPNG(),
                _ => throw new InvalidOperationException("Unsupported content type")
            };

            // Data and ContentType are assigned only after encoding succeeds, so they always
            // describe the same bytes.
            Data = encodedImage;
            ContentType = contentType;
        }

        /// <summary>
        /// The public factories differ only in the SnapshotImageType tag they pass to CreateAsync.
        /// </summary>
        public static Task<SnapshotImageInfo> CreateRouteSegmentAccomplishmentImageAsync(Texture2D imageData, Guid trainingSessionId)
        {
            return CreateAsync(SnapshotImageType.RouteSegmentAccomplishment, imageData, trainingSessionId);
        }
        
        public static Task<SnapshotImageInfo> CreateLevelUpImageAsync(Texture2D imageData, Guid trainingSessionId)
        {
            return CreateAsync(SnapshotImageType.LevelUp, imageData, trainingSessionId);
        }
        
        public static Task<SnapshotImageInfo> CreatePersonalRecordImageAsync(Texture2D imageData, Guid trainingSessionId)
        {
            return CreateAsync(SnapshotImageType.PersonalRecord, imageData, trainingSessionId);
        }
        
        public static Task<SnapshotImageInfo> CreateManualSnapshotAsync(Texture2D imageData, Guid trainingSessionId)
        {
            return CreateAsync(SnapshotImageType.Snapshot, imageData, trainingSessionId);
        }

        public static Task<SnapshotImageInfo> CreateAutoSnapshotAsync(Texture2D imageData, Guid trainingSessionId)
        {
            return CreateAsync(SnapshotImageType.AutoSnapshot, imageData, trainingSessionId);
        }

        /// <summary>
        /// Construction waits for encoding, so the caller receives an instance whose Data is
        /// already filled.
        /// </summary>
        private static async Task<SnapshotImageInfo> CreateAsync(SnapshotImageType snapshotType, Texture2D imageData, Guid trainingSessionId)
        {
            var encodedImage = await EncodeToJpgAsync(imageData);
            return new SnapshotImageInfo(snapshotType, imageData, encodedImage, trainingSessionId);
        }
    }
}
