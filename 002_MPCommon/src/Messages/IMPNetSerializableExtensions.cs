/*
 * Writes and reads length-prefixed sequences on LiteNetLib writers and readers: an int count, then
 * each element, either through the element's own Serialize/Deserialize with the protocol version
 * or as raw ints. The Put methods write a count of 0 for a null input, so it reads back as an
 * empty array or an emptied collection. Each Get call must match its Put in order, element type
 * and version, because nothing in the stream marks where elements end.
 */
using System;
using System.Collections.Generic;
using LiteNetLib.Utils;

namespace MPCommon.Messages
{
    public static class IMPNetSerializableExtensions
    {
        public static void PutArray<T>(this NetDataWriter w, uint version, T[] arr)
            where T : IMPNetSerializable
        {
            var len = arr?.Length ?? 0; // allow to serialize null arr
            w.Put(len);
            if (len > 0)
                foreach (var item in arr) item.Serialize(w, version);
        }

        public static T[] GetArray<T>(this NetDataReader r, uint version)
            where T : IMPNetSerializable, new()
        {
            var len = r.GetInt();
            // A count above the remaining byte count cannot be real if each element takes at least
            // one byte, so it is rejected before allocating; for example, a count of 1000 with 12
            // bytes left throws.
            if (len < 0 || len > r.AvailableBytes)
                throw new ArgumentOutOfRangeException(nameof(len), len, "Array length exceeds packet data.");
            var arr = new T[len];
            for (var i = 0; i < len; ++i)
            {
                var item = new T();
                item.Deserialize(r, version);
                arr[i] = item;
            }

            return arr;
        }

        public static void PutCollection<T>(this NetDataWriter w, uint version, ICollection<T> list)
            where T : IMPNetSerializable
        {
            var count = list?.Count ?? 0; // allow to serialize null list
            w.Put(count);

            if (count > 0)
                foreach (var item in list)
                    item.Serialize(w, version);
        }

        /// <summary>
        /// Writes each value as a plain 4-byte int with no version, to be read back by the int
        /// overload of GetCollection.
        /// </summary>
        public static void PutCollection(this NetDataWriter w, ICollection<int> list)
        {
            var count = list?.Count ?? 0; // allow to serialize null list
            w.Put(count);

            if (count > 0)
                foreach (var item in list)
                    w.Put(item);
        }

        public static void GetCollection<T>(this NetDataReader r, uint version, ICollection<T> dst)
            where T : IMPNetSerializable, new()
        {
            var count = r.GetInt();
            // The destination is emptied first, so it ends up holding only the decoded items; a
            // zero or negative count leaves it empty.
            dst.Clear();
            for (var i = 0; i < count; ++i)
            {
                var item = new T();
                item.Deserialize(r, version);
                dst.Add(item);
            }
        }

        public static void GetCollection(this NetDataReader r, ICollection<int> dst)
        {
            var count = r.GetInt();
            dst.Clear();
            for (var i = 0; i < count; ++i)
            {
                var item = r.GetInt();
                dst.Add(item);
            }
        }
    }
}
