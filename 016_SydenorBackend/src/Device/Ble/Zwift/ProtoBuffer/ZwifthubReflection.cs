#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer {
  /// <summary>Holder for reflection information generated from zwifthub.proto</summary>
  public static class ZwifthubReflection {
    #region Descriptor
    /// <summary>
    /// This is the only public way to reach the schema. Reading it makes the runtime run the static
    /// constructor first, as it does for any static member, so a caller never sees the field before
    /// it is built. The returned FileDescriptor holds the 17 message types and 3 enums registered
    /// below, and its MessageTypes and EnumTypes collections are how fields are looked up by name
    /// or number at runtime.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// This field is assigned once, in the static constructor, and nothing else in the class writes
    /// to it. Keeping it private behind the read-only Descriptor property means every caller shares
    /// the same instance.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// This runs once, before the first use of any static member of the class. The runtime
    /// serializes that first run, so callers on several threads do not build two descriptors. If
    /// decoding or descriptor construction throws, the error surfaces as a
    /// TypeInitializationException. Every later access to the class then throws again, so a broken
    /// literal leaves Descriptor unusable for the rest of the process instead of failing only once.
    /// </summary>
    static ZwifthubReflection() {
      // The serialized descriptor is stored as base64 split across many short literals.
      // string.Concat joins them into one string before Convert.FromBase64String turns it back
      // into bytes. The chunks form a single stream, so changing, reordering or dropping one
      // either makes the base64 invalid, which throws a FormatException, or yields bytes that no
      // longer describe the same schema. To change the schema, replace the whole literal with the
      // serialized form of the updated schema rather than editing chunks.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Cg56d2lmdGh1Yi5wcm90bxIqUm91dnkuQmFja2VuZC5EZXZpY2UuQmxlLlp3",
            "aWZ0LlByb3RvQnVmZmVyIhwKCkh1YlJlcXVlc3QSDgoGRGF0YUlkGAEgASgN",
            "InIKDUh1YlJpZGluZ0RhdGESDQoFUG93ZXIYASABKA0SDwoHQ2FkZW5jZRgC",
            "IAEoDRIRCglTcGVlZFgxMDAYAyABKA0SCgoCSFIYBCABKA0SEAoIVW5rbm93",
            "bjEYBSABKA0SEAoIVW5rbm93bjIYBiABKA0iTgoPU2ltdWxhdGlvblBhcmFt",
            "EgwKBFdpbmQYASABKBESEwoLSW5jbGluZVgxMDAYAiABKBESCwoDQ1dhGAMg",
            "ASgNEgsKA0NychgEIAEoDSJZCg1QaHlzaWNhbFBhcmFtEhcKD0dlYXJSYXRp",
            "b1gxMDAwMBgCIAEoDRIWCg5CaWtlV2VpZ2h0eDEwMBgEIAEoDRIXCg9SaWRl",
            "cldlaWdodHgxMDAYBSABKA0ivwEKCkh1YkNvbW1hbmQSEwoLUG93ZXJUYXJn",
            "ZXQYAyABKA0STwoKU2ltdWxhdGlvbhgEIAEoCzI7LlJvdXZ5LkJhY2tlbmQu",
            "RGV2aWNlLkJsZS5ad2lmdC5Qcm90b0J1ZmZlci5TaW11bGF0aW9uUGFyYW0S",
            "SwoIUGh5c2ljYWwYBSABKAsyOS5Sb3V2eS5CYWNrZW5kLkRldmljZS5CbGUu",
            "WndpZnQuUHJvdG9CdWZmZXIuUGh5c2ljYWxQYXJhbSKABQoQUGxheUtleVBh",
            "ZFN0YXR1cxJOCghSaWdodFBhZBgBIAEoDjI8LlJvdXZ5LkJhY2tlbmQuRGV2",
            "aWNlLkJsZS5ad2lmdC5Qcm90b0J1ZmZlci5QbGF5QnV0dG9uU3RhdHVzElEK",
            "C0J1dHRvbl9ZX1VwGAIgASgOMjwuUm91dnkuQmFja2VuZC5EZXZpY2UuQmxl",
            "Llp3aWZ0LlByb3RvQnVmZmVyLlBsYXlCdXR0b25TdGF0dXMSUwoNQnV0dG9u",
            "X1pfTGVmdBgDIAEoDjI8LlJvdXZ5LkJhY2tlbmQuRGV2aWNlLkJsZS5ad2lm",
            "dC5Qcm90b0J1ZmZlci5QbGF5QnV0dG9uU3RhdHVzElQKDkJ1dHRvbl9BX1Jp",
            "Z2h0GAQgASgOMjwuUm91dnkuQmFja2VuZC5EZXZpY2UuQmxlLlp3aWZ0LlBy",
            "b3RvQnVmZmVyLlBsYXlCdXR0b25TdGF0dXMSUwoNQnV0dG9uX0JfRG93bhgF",
            "IAEoDjI8LlJvdXZ5LkJhY2tlbmQuRGV2aWNlLkJsZS5ad2lmdC5Qcm90b0J1",
            "ZmZlci5QbGF5QnV0dG9uU3RhdHVzEk8KCUJ1dHRvbl9PbhgGIAEoDjI8LlJv",
            "dXZ5LkJhY2tlbmQuRGV2aWNlLkJsZS5ad2lmdC5Qcm90b0J1ZmZlci5QbGF5",
            "QnV0dG9uU3RhdHVzElIKDEJ1dHRvbl9TaGlmdBgHIAEoDjI8LlJvdXZ5LkJh",
            "Y2tlbmQuRGV2aWNlLkJsZS5ad2lmdC5Qcm90b0J1ZmZlci5QbGF5QnV0dG9u",
            "U3RhdHVzEhEKCUFuYWxvZ19MUhgIIAEoERIRCglBbmFsb2dfVUQYCSABKBEi",
            "TgoVUGxheUNvbW1hbmRQYXJhbWV0ZXJzEg4KBnBhcmFtMRgBIAEoDRIOCgZw",
            "YXJhbTIYAiABKA0SFQoNSGFwdGljUGF0dGVybhgDIAEoDSJzChNQbGF5Q29t",
            "bWFuZENvbnRlbnRzElwKEUNvbW1hbmRQYXJhbWV0ZXJzGAEgASgLMkEuUm91",
            "dnkuQmFja2VuZC5EZXZpY2UuQmxlLlp3aWZ0LlByb3RvQnVmZmVyLlBsYXlD",
            "b21tYW5kUGFyYW1ldGVycyJnCgtQbGF5Q29tbWFuZBJYCg9Db21tYW5kQ29u",
            "dGVudHMYAiABKAsyPy5Sb3V2eS5CYWNrZW5kLkRldmljZS5CbGUuWndpZnQu",
            "UHJvdG9CdWZmZXIuUGxheUNvbW1hbmRDb250ZW50cyIYCgRJZGxlEhAKCFVu",
            "a25vd24yGAIgASgNInsKElJpZGVBbmFsb2dLZXlQcmVzcxJQCghMb2NhdGlv",
            "bhgBIAEoDjI+LlJvdXZ5LkJhY2tlbmQuRGV2aWNlLkJsZS5ad2lmdC5Qcm90",
            "b0J1ZmZlci5SaWRlQW5hbG9nTG9jYXRpb24SEwoLQW5hbG9nVmFsdWUYAiAB",
            "KBEiaQoSUmlkZUFuYWxvZ0tleUdyb3VwElMKC0dyb3VwU3RhdHVzGAEgAygL",
            "Mj4uUm91dnkuQmFja2VuZC5EZXZpY2UuQmxlLlp3aWZ0LlByb3RvQnVmZmVy",
            "LlJpZGVBbmFsb2dLZXlQcmVzcyJ8ChBSaWRlS2V5UGFkU3RhdHVzEhEKCUJ1",
            "dHRvbk1hcBgBIAEoDRJVCg1BbmFsb2dCdXR0b25zGAIgASgLMj4uUm91dnku",
            "QmFja2VuZC5EZXZpY2UuQmxlLlp3aWZ0LlByb3RvQnVmZmVyLlJpZGVBbmFs",
            "b2dLZXlHcm91cCK6AQoRQ2xpY2tLZXlQYWRTdGF0dXMSUQoLQnV0dG9uX1Bs",
            "dXMYASABKA4yPC5Sb3V2eS5CYWNrZW5kLkRldmljZS5CbGUuWndpZnQuUHJv",
            "dG9CdWZmZXIuUGxheUJ1dHRvblN0YXR1cxJSCgxCdXR0b25fTWludXMYAiAB",
            "KA4yPC5Sb3V2eS5CYWNrZW5kLkRldmljZS5CbGUuWndpZnQuUHJvdG9CdWZm",
            "ZXIuUGxheUJ1dHRvblN0YXR1cyL3AQoYRGV2aWNlSW5mb3JtYXRpb25Db250",
            "ZW50EhAKCFVua25vd24xGAEgASgNEhcKD1NvZnR3YXJlVmVyc2lvbhgCIAMo",
            "DRISCgpEZXZpY2VOYW1lGAMgASgJEhAKCFVua25vd240GAQgASgNEhAKCFVu",
            "a25vd241GAUgASgNEhQKDFNlcmlhbE51bWJlchgGIAEoCRIXCg9IYXJkd2Fy",
            "ZVZlcnNpb24YByABKAkSEQoJUmVwbHlEYXRhGAggAygNEhAKCFVua25vd245",
            "GAkgASgNEhEKCVVua25vd24xMBgKIAEoDRIRCglVbmtub3duMTMYDSABKA0i",
            "qwEKClN1YkNvbnRlbnQSVQoHQ29udGVudBgBIAEoCzJELlJvdXZ5LkJhY2tl",
            "bmQuRGV2aWNlLkJsZS5ad2lmdC5Qcm90b0J1ZmZlci5EZXZpY2VJbmZvcm1h",
            "dGlvbkNvbnRlbnQSEAoIVW5rbm93bjIYAiABKA0SEAoIVW5rbm93bjQYBCAB",
            "KA0SEAoIVW5rbm93bjUYBSABKA0SEAoIVW5rbm93bjYYBiABKA0idgoRRGV2",
            "aWNlSW5mb3JtYXRpb24SFQoNSW5mb3JtYXRpb25JZBgBIAEoDRJKCgpTdWJD",
            "b250ZW50GAIgASgLMjYuUm91dnkuQmFja2VuZC5EZXZpY2UuQmxlLlp3aWZ0",
            "LlByb3RvQnVmZmVyLlN1YkNvbnRlbnQqIwoQUGxheUJ1dHRvblN0YXR1cxIG",
            "CgJPThAAEgcKA09GRhABKpICCg5SaWRlQnV0dG9uTWFzaxIMCghMRUZUX0JU",
            "ThABEgoKBlVQX0JUThACEg0KCVJJR0hUX0JUThAEEgwKCERPV05fQlROEAgS",
            "CQoFQV9CVE4QEBIJCgVCX0JUThAgEgkKBVlfQlROEEASCgoFWl9CVE4QgAES",
            "EgoNU0hGVF9VUF9MX0JUThCAAhISCg1TSEZUX0ROX0xfQlROEIAEEhIKDVBP",
            "V0VSVVBfTF9CVE4QgAgSEAoLT05PRkZfTF9CVE4QgBASEgoNU0hGVF9VUF9S",
            "X0JUThCAIBISCg1TSEZUX0ROX1JfQlROEIBAEhMKDVBPV0VSVVBfUl9CVE4Q",
            "gIAEEhEKC09OT0ZGX1JfQlROEICACCo7ChJSaWRlQW5hbG9nTG9jYXRpb24S",
            "CAoETEVGVBAAEgkKBVJJR0hUEAESBgoCVVAQAhIICgRET1dOEAM="));
      // FromGeneratedCode parses the bytes and links them to CLR types. The empty array means the
      // schema imports no other proto files. The outer GeneratedClrTypeInfo lists the three enums
      // (PlayButtonStatus, RideButtonMask and RideAnalogLocation), passes null for extensions, and
      // then supplies one entry for each of the 17 top-level messages. Each entry pairs a message
      // type with its static Parser and the C# property names of its fields; the four nulls mean
      // no oneofs, nested enums, extensions or nested messages. Entries are matched to descriptor
      // messages by position, and names to fields by order, so a new message or field must be
      // added here in the same order.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.PlayButtonStatus), typeof(global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.RideButtonMask), typeof(global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.RideAnalogLocation), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.HubRequest), global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.HubRequest.Parser, new[]{ "DataId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.HubRidingData), global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.HubRidingData.Parser, new[]{ "Power", "Cadence", "SpeedX100", "HR", "Unknown1", "Unknown2" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.SimulationParam), global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.SimulationParam.Parser, new[]{ "Wind", "InclineX100", "CWa", "Crr" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.PhysicalParam), global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.PhysicalParam.Parser, new[]{ "GearRatioX10000", "BikeWeightx100", "RiderWeightx100" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.HubCommand), global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.HubCommand.Parser, new[]{ "PowerTarget", "Simulation", "Physical" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.PlayKeyPadStatus), global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.PlayKeyPadStatus.Parser, new[]{ "RightPad", "ButtonYUp", "ButtonZLeft", "ButtonARight", "ButtonBDown", "ButtonOn", "ButtonShift", "AnalogLR", "AnalogUD" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.PlayCommandParameters), global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.PlayCommandParameters.Parser, new[]{ "Param1", "Param2", "HapticPattern" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.PlayCommandContents), global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.PlayCommandContents.Parser, new[]{ "CommandParameters" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.PlayCommand), global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.PlayCommand.Parser, new[]{ "CommandContents" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.Idle), global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.Idle.Parser, new[]{ "Unknown2" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.RideAnalogKeyPress), global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.RideAnalogKeyPress.Parser, new[]{ "Location", "AnalogValue" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.RideAnalogKeyGroup), global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.RideAnalogKeyGroup.Parser, new[]{ "GroupStatus" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.RideKeyPadStatus), global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.RideKeyPadStatus.Parser, new[]{ "ButtonMap", "AnalogButtons" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.ClickKeyPadStatus), global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.ClickKeyPadStatus.Parser, new[]{ "ButtonPlus", "ButtonMinus" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.DeviceInformationContent), global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.DeviceInformationContent.Parser, new[]{ "Unknown1", "SoftwareVersion", "DeviceName", "Unknown4", "Unknown5", "SerialNumber", "HardwareVersion", "ReplyData", "Unknown9", "Unknown10", "Unknown13" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.SubContent), global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.SubContent.Parser, new[]{ "Content", "Unknown2", "Unknown4", "Unknown5", "Unknown6" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.DeviceInformation), global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.DeviceInformation.Parser, new[]{ "InformationId", "SubContent" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
