using System;
using System.Collections.Generic;
using LiteNetLib.Utils;

namespace MPCommon.Messages
{
    /// <summary>
    /// Keeps one instance per type. Get always hands back that same object after recycling it, so
    /// data from the previous Get of that type is lost.
    /// </summary>
    public class MessageObjectPool
    {
        private Dictionary<Type, object> pool = new Dictionary<Type, object>();
        
        
        public T Get<T>() where T: new()
        {
            var type = typeof(T);
            if (!pool.TryGetValue(type, out var instance))
            {
                instance = new T();
                pool[type] = instance;
            }

            ResetObject(instance);
            return (T)instance;
        }

        private static void ResetObject(object obj)
        {
            // Only IRecyclable types are reset. Other pooled objects keep whatever state the last
            // user left in them.
            if (obj is IRecyclable recyclable)
                recyclable.Recycle();
        }
    }
    
    public class MPNetSerializer
    {
        public MessageObjectPool MessagePool { get; } = new MessageObjectPool();
        
        /// <summary>
        /// One writer is shared by every call. Serialize and SerializeType reset it and return it,
        /// so a returned writer is only valid until the next call.
        /// </summary>
        private NetDataWriter Writer { get; } = new NetDataWriter();

        /// <summary>
        /// Serializes and returns MessageType and body.
        /// </summary>
        /// <param name="msgType">message type</param>
        /// <param name="body">object to serialize</param>
        /// <param name="protocolVersion">protocol version</param>
        /// <returns>NetDataWriter with serialized body</returns>
        /// <exception cref="MPNetSerializerException"/>
        public NetDataWriter Serialize(MessageType msgType, IMPNetSerializable body, uint protocolVersion)
        {
            if (body == null)
                throw new MPNetSerializerException("Cannot serialize null body.");

            // The type is written first and the body after it, matching the receiver's order:
            // DeserializeType, then DeserializeBody.
            var writer = SerializeType(msgType);
            try
            {
                body.Serialize(writer, protocolVersion);
            }
            catch (Exception e)
            {
                // Wraps every failure so callers only need to catch MPNetSerializerException.
                throw new MPNetSerializerException(
                    $"Error during serializing message body: {body.GetType()}", e);
            }

            return writer;
        }

        /// <summary>
        /// Serializes and returns MessageType.
        /// </summary>
        /// <param name="msgType">message type</param>
        /// <returns>NetDataWriter with serialized msg type</returns>
        /// <exception cref="MPNetSerializerException"/>
        public NetDataWriter SerializeType(MessageType msgType)
        {
            var writer = Writer;
            writer.Reset();
            try
            {
                MessageTypeSerializer.Put(writer, msgType);
            }
            catch (Exception e)
            {
                throw new MPNetSerializerException(
                    $"Error during serializing message type: {msgType}", e);
            }
            return writer;
        }

        /// <summary>
        /// Deserializes the object of type <typeparamref name="T"/> from passed reader.
        /// Requires empty ctor.
        /// </summary>
        /// <param name="reader">buffered reader positioned on message body</param>
        /// <param name="protocolVersion">payload version; the client's own version when left out</param>
        /// <param name="usePool">if true, object pooling will be used</param>
        /// <typeparam name="T">deserialized type, Requires empty ctor</typeparam>
        /// <returns>deserialized object </returns>
        /// <exception cref="MPNetSerializerException"/>
        public T DeserializeBody<T>(NetDataReader reader, uint protocolVersion = Config.ProtocolVersion, bool usePool = false) 
            where T : IMPNetSerializable, new()
        {
            // With usePool, the returned object is the shared pooled instance, and the next pooled
            // call for T overwrites it.
            var body = usePool ? MessagePool.Get<T>() : new T();
            DeserializeBody(reader, body, protocolVersion);
            return body;
        }

        /// <summary>
        /// Deserializes message body from provided reader into passed object.
        /// </summary>
        /// <param name="reader">net buffer containing payload</param>
        /// <param name="body">object to deserialize body into</param>
        /// <param name="protocolVersion">protocol version</param>
        /// <typeparam name="T">deserialized type</typeparam>
        /// <returns>passed object</returns>
        /// <exception cref="MPNetSerializerException"/>
        public T DeserializeBody<T>(NetDataReader reader, T body, uint protocolVersion) 
            where T : IMPNetSerializable
        {
            try
            {
                body.Deserialize(reader, protocolVersion);
                return body;
            }
            catch (Exception e)
            {
                // The body may already be partially filled when this is thrown.
                throw new MPNetSerializerException(
                    $"Error during deserializing message type: {typeof(T)}", e);
            }
        }

        /// <summary>
        /// Gets message type from provided reader.
        /// </summary>
        /// <param name="reader">net buffer starting with message type</param>
        /// <returns>message type</returns>
        /// <exception cref="MPNetSerializerException"/>
        public MessageType DeserializeType(NetDataReader reader)
        {
            try
            {
                return MessageTypeSerializer.Get(reader);
            }
            catch (Exception e)
            {
                throw new MPNetSerializerException("Error during reading message type.", e);
            }
        }
    }
    
    
    public class MPNetSerializerException : Exception
    {
        public MPNetSerializerException() { }
        public MPNetSerializerException(string message) : base(message) { }
        public MPNetSerializerException(string message, Exception innerException) : base(message, innerException) { }
    }
}
