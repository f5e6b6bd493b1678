/*
 * Builds outgoing request payloads. Each method sets one request field on a new Message and
 * serializes it with protobuf's ToByteArray. The bike-data, control-permission and info requests
 * carry empty sub-messages, so the field being set is the whole request. Get and set requests
 * carry a numeric key. Set requests also wrap the value bytes in a key/value pair. The collection
 * variant packs several pairs into one message.
 */
using System.Collections.Generic;
using Google.Protobuf;
using NLog;

namespace Sydenor.Backend.Device.Ble.Norrator
{
  public static class NorratorPacketFactory
  {
    private static readonly ILogger Log = LogManager.GetCurrentClassLogger();
    private static bool Debug => Log.IsDebugEnabled;

    public static byte[] CreateBikeDataRequest()
    {
      var message = new Message()
      {
        BikeDataRequest = new BikeDataRequest()
      };
      return message.ToByteArray();
    }

    public static byte[] CreateBikeModeRequest(BikeModeEnum mode)
    {
      var message = new Message()
      {
        BikeModeRequest = new BikeModeRequest()
        {
          Mode = mode
        }
      };
      return message.ToByteArray();
    }

    public static byte[] CreateControlPermissionRequest()
    {
      var message = new Message()
      {
        ControlPermissionRequest = new ControlPermissionRequest()
      };
      return message.ToByteArray();
    }

    public static byte[] CreateInfoRequest()
    {
      var message = new Message()
      {
        InfoRequest = new InfoRequest()
      };
      return message.ToByteArray();
    }

    /// <summary>
    /// The key is sent as given. This method does not check it against NorratorOdinKey.
    /// </summary>
    public static byte[] CreateGetRequest(uint key)
    {
      var message = new Message()
      {
        GetRequest = new GetRequest()
        {
          Key = key
        }
      };

      return message.ToByteArray();
    }

    /// <summary>
    /// ByteString.CopyFrom copies the array, so changing the caller's array after this call does
    /// not alter the serialized request.
    /// </summary>
    public static byte[] CreateSetRequest(uint key, byte[] value)
    {
      var message = new Message()
      {
        SetRequest = new SetRequest()
        {
          Data = new KeyValuePair()
          {
            Key = key,
            Value = ByteString.CopyFrom(value)
          }
        }
      };

      return message.ToByteArray();
    }

    /// <summary>
    /// Convenience overload that sends the enum's numeric value as the key.
    /// </summary>
    public static byte[] CreateSetRequest(NorratorOdinKey key, byte[] value)
    {
      return CreateSetRequest((uint)key, value);
    }

    /// <summary>
    /// Pairs are added in the order the dictionary enumerates them. An empty dictionary produces a
    /// collection with no entries, and a null dictionary throws when the foreach starts.
    /// </summary>
    public static byte[] CreateSetRequestCollection(Dictionary<NorratorOdinKey, byte[]> keyValues)
    {
      var message = new Message()
      {
        SetRequestCollection = new SetRequestCollection()
      };

      foreach (var item in keyValues)
      {
        message.SetRequestCollection.Data.Add(new KeyValuePair()
        {
          Key = (uint)item.Key,
          Value = ByteString.CopyFrom(item.Value)
        });
      }

      return message.ToByteArray();
    }
  }
}
