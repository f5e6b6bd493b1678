using LiteNetLib.Utils;
using System.Text;

namespace MPCommon.Messages
{
    /// <summary>
    /// Represents reason for server when refusing connection from a given client.
    /// </summary>
    public class ConnectRefusedMessage : IMPNetSerializable, IRecyclable
    {
        /// <summary>
        /// The refusing reason.
        /// </summary>
        public ConnectRefusedReason Reason { get; set; }

        /// <summary>
        /// The data for the refusing reason.
        /// </summary>
        /// <remarks>
        /// For redirect refusing reason the data must be cast to string, which contains a new endpoint.
        /// </remarks>
        public object Data { get; set; }

        /// <summary>
        /// Convenience method to cast the refusing reason based on Refused Redirect value.
        /// </summary>
        /// <returns>The new redirect endpoint if refusing reason is Redirect.</returns>
        public string GetRedirectEndPoint()
        {
            // Returns null when Data is null, and throws if Data holds anything other than a
            // string.
            return (string)Data;
        }

        public void Recycle()
        {
            // Clears the payload so a reused instance does not carry over an earlier redirect
            // endpoint.
            Data = null;
        }

        public void Serialize(NetDataWriter w, uint version)
        {
            w.Put((ushort)Reason);

            // Only Redirect writes a payload. Deserialize must test the same condition, or the
            // next read starts at the wrong byte.
            if (Reason == ConnectRefusedReason.Redirect)
            {
                w.Put((string)Data);
            }
        }

        public void Deserialize(NetDataReader r, uint version)
        {
            Reason = (ConnectRefusedReason)r.GetUShort();

            if (Reason == ConnectRefusedReason.Redirect)
            {
                // The redirect endpoint is read with a 2048-character cap.
                Data = r.GetString(2048);
            }
        }
    }
}
