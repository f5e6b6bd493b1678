#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
/// <summary>
/// Static holder for the descriptor with no instances. The CLR runs its static constructor exactly
/// once, before the first access to any static member. That run is thread-safe, so callers need no
/// locking and no explicit initialization call. If the constructor throws, the type stays unusable
/// and every later access to Descriptor throws TypeInitializationException wrapping the first
/// failure, rather than retrying.
/// </summary>
public static class NorratorApiCsharpReflection {

  #region Descriptor
  /// <summary>
  /// Entry point for reflection over the API schema, such as looking up message or enum descriptors
  /// by name. Reading it is what triggers the static constructor the first time. Once that
  /// constructor has completed normally, it returns a fully built descriptor and never null.
  /// </summary>
  public static pbr::FileDescriptor Descriptor {
    // Returns the cached instance, so every caller in the process shares the same FileDescriptor
    // object and repeated reads cost nothing beyond a field load.
    get { return descriptor; }
  }
  /// <summary>
  /// Assigned only by the static constructor and never reassigned. There is no setter, so the
  /// descriptor cannot be swapped after startup. Code that needs a different schema must change the
  /// embedded bytes and the type table in the constructor together.
  /// </summary>
  private static pbr::FileDescriptor descriptor;

  /// <summary>
  /// Runs two steps in a fixed order: decode the embedded bytes, then build the descriptor from
  /// them. The second step needs the complete byte array, and nothing is assigned to the field
  /// until both succeed. A failure in either step leaves the class permanently unusable, as
  /// described on the class.
  /// </summary>
  static NorratorApiCsharpReflection() {
    // The literal is split into many short chunks joined by string.Concat, and only the joined
    // whole is valid base64. Editing, reordering or dropping any chunk changes the decoded bytes
    // or makes Convert.FromBase64String throw FormatException during type initialization. The
    // decoded array is the serialized schema that FromGeneratedCode parses. It must stay
    // consistent with the type table passed in the next statement.
    byte[] descriptorData = global::System.Convert.FromBase64String(
        string.Concat(
          "ChVtdW92X2FwaV9jc2hhcnAucHJvdG8isQkKB01lc3NhZ2USJAoMaW5mb19y",
          "ZXF1ZXN0GBQgASgLMgwuSW5mb1JlcXVlc3RIABImCg1pbmZvX3Jlc3BvbnNl",
          "GBUgASgLMg0uSW5mb1Jlc3BvbnNlSAASKgoPc3RhdHVzX3Jlc3BvbnNlGBkg",
          "ASgLMg8uU3RhdHVzUmVzcG9uc2VIABIiCgtzZXRfcmVxdWVzdBgBIAEoCzIL",
          "LlNldFJlcXVlc3RIABI3ChZzZXRfcmVxdWVzdF9jb2xsZWN0aW9uGAIgASgL",
          "MhUuU2V0UmVxdWVzdENvbGxlY3Rpb25IABIiCgtnZXRfcmVxdWVzdBgDIAEo",
          "CzILLkdldFJlcXVlc3RIABI3ChZnZXRfcmVxdWVzdF9jb2xsZWN0aW9uGAQg",
          "ASgLMhUuR2V0UmVxdWVzdENvbGxlY3Rpb25IABIkCgxnZXRfcmVzcG9uc2UY",
          "BSABKAsyDC5HZXRSZXNwb25zZUgAEjkKF2dldF9yZXNwb25zZV9jb2xsZWN0",
          "aW9uGAYgASgLMhYuR2V0UmVzcG9uc2VDb2xsZWN0aW9uSAASOQoTY2FsaWJy",
          "YXRpb25fY29tbWFuZBgHIAEoCzIaLkNhbGlicmF0aW9uQ29tbWFuZE1lc3Nh",
          "Z2VIABI3ChJjYWxpYnJhdGlvbl9zdGF0dXMYCCABKAsyGS5DYWxpYnJhdGlv",
          "blN0YXR1c01lc3NhZ2VIABItChFiaWtlX2RhdGFfbWVzc2FnZRgKIAEoCzIQ",
          "LkJpa2VEYXRhTWVzc2FnZUgAEi0KEWJpa2VfZGF0YV9yZXF1ZXN0GAsgASgL",
          "MhAuQmlrZURhdGFSZXF1ZXN0SAASLQoRYmlrZV9tb2RlX3JlcXVlc3QYESAB",
          "KAsyEC5CaWtlTW9kZVJlcXVlc3RIABI/Chpjb250cm9sX3Blcm1pc3Npb25f",
          "cmVxdWVzdBgWIAEoCzIZLkNvbnRyb2xQZXJtaXNzaW9uUmVxdWVzdEgAEkEK",
          "G2NvbnRyb2xfcGVybWlzc2lvbl9yZXNwb25zZRgXIAEoCzIaLkNvbnRyb2xQ",
          "ZXJtaXNzaW9uUmVzcG9uc2VIABI9Chl3aWZpX3Byb3Zpc2lvbmluZ19yZXF1",
          "ZXN0GAwgASgLMhguV2lmaVByb3Zpc2lvbmluZ1JlcXVlc3RIABIxChN3aWZp",
          "X3N0YXR1c19tZXNzYWdlGA0gASgLMhIuV2lmaVN0YXR1c01lc3NhZ2VIABIt",
          "ChF3aWZpX3NjYW5fcmVxdWVzdBgOIAEoCzIQLldpZmlTY2FuUmVxdWVzdEgA",
          "Ei8KEndpZmlfc2Nhbl9yZXNwb25zZRgPIAEoCzIRLldpZmlTY2FuUmVzcG9u",
          "c2VIABIxChN3aWZpX3N0YXR1c19yZXF1ZXN0GBAgASgLMhIuV2lmaVN0YXR1",
          "c1JlcXVlc3RIABI9ChluZXR3b3JraW5nX3N0YXR1c19yZXF1ZXN0GBMgASgL",
          "MhguTmV0d29ya2luZ1N0YXR1c1JlcXVlc3RIABI9ChluZXR3b3JraW5nX3N0",
          "YXR1c19tZXNzYWdlGBIgASgLMhguTmV0d29ya2luZ1N0YXR1c01lc3NhZ2VI",
          "AEIJCgdjb250ZW50Ig0KC0luZm9SZXF1ZXN0IkMKDEluZm9SZXNwb25zZRIN",
          "CgVtYWpvchgCIAIoDRINCgVtaW5vchgDIAIoDRIVCg1jb21tc192ZXJzaW9u",
          "GAQgAigJIkAKDlN0YXR1c1Jlc3BvbnNlEh0KBGNvZGUYASACKA4yDy5TdGF0",
          "dXNDb2RlRW51bRIPCgdtZXNzYWdlGAIgASgJIjQKDVN0YXR1c1JlcXVlc3QS",
          "IwoGZmlsdGVyGAEgASgOMhMuU3RhdHVzU2V2ZXJpdHlFbnVtIlwKDVN0YXR1",
          "c01lc3NhZ2USIwoGZmlsdGVyGAEgASgOMhMuU3RhdHVzU2V2ZXJpdHlFbnVt",
          "EiYKDGFjdGl2ZV9jb2RlcxgCIAMoCzIQLkJyaWVmU3RhdHVzQ29kZSJGCg9C",
          "cmllZlN0YXR1c0NvZGUSDAoEY29kZRgBIAIoDRIlCghzZXZlcml0eRgEIAIo",
          "DjITLlN0YXR1c1NldmVyaXR5RW51bSIsChxTdGF0dXNDb2RlRGVzY3JpcHRp",
          "b25SZXF1ZXN0EgwKBGNvZGUYASACKA0idwocU3RhdHVzQ29kZURlc2NyaXB0",
          "aW9uTWVzc2FnZRIMCgRjb2RlGAEgAigNEg0KBXRpdGxlGAIgAigJEhMKC2Rl",
          "c2NyaXB0aW9uGAMgAigJEiUKCHNldmVyaXR5GAQgAigOMhMuU3RhdHVzU2V2",
          "ZXJpdHlFbnVtIhoKGENvbnRyb2xQZXJtaXNzaW9uUmVxdWVzdCJHChlDb250",
          "cm9sUGVybWlzc2lvblJlc3BvbnNlEioKCnBlcm1pc3Npb24YASACKA4yFi5D",
          "b250cm9sUGVybWlzc2lvbkVudW0iKgoMS2V5VmFsdWVQYWlyEgsKA2tleRgB",
          "IAIoDRINCgV2YWx1ZRgCIAIoDCIpCgpTZXRSZXF1ZXN0EhsKBGRhdGEYASAC",
          "KAsyDS5LZXlWYWx1ZVBhaXIiMwoUU2V0UmVxdWVzdENvbGxlY3Rpb24SGwoE",
          "ZGF0YRgBIAMoCzINLktleVZhbHVlUGFpciIZCgpHZXRSZXF1ZXN0EgsKA2tl",
          "eRgBIAIoDSIkChRHZXRSZXF1ZXN0Q29sbGVjdGlvbhIMCgRrZXlzGAEgAygN",
          "IioKC0dldFJlc3BvbnNlEhsKBGRhdGEYASACKAsyDS5LZXlWYWx1ZVBhaXIi",
          "NAoVR2V0UmVzcG9uc2VDb2xsZWN0aW9uEhsKBGRhdGEYASADKAsyDS5LZXlW",
          "YWx1ZVBhaXIiEQoPQmlrZURhdGFSZXF1ZXN0Iq8CCg9CaWtlRGF0YU1lc3Nh",
          "Z2USGwoGc3RhdHVzGAEgASgOMgsuQmlrZVN0YXR1cxISCgp0aWx0X2FuZ2xl",
          "GAIgASgREhMKC3N0ZWVyX2FuZ2xlGAMgASgREhIKCmxlZnRfYnJha2UYBCAB",
          "KAUSEwoLcmlnaHRfYnJha2UYBSABKAUSDQoFcG93ZXIYBiABKAUSDQoFc3Bl",
          "ZWQYByABKAUSDwoHY2FkZW5jZRgIIAEoBRIiChpmcm9udF9jcmFuY2tzZXRf",
          "Z2Vhcl9pbmRleBgJIAEoBRIhChlyZWFyX2NyYW5ja3NldF9nZWFyX2luZGV4",
          "GAogASgFEhoKEmxlZnRfYnV0dG9uX3N0YXR1cxgLIAEoBRIbChNyaWdodF9i",
          "dXR0b25fc3RhdHVzGAwgASgFIi4KD0Jpa2VNb2RlUmVxdWVzdBIbCgRtb2Rl",
          "GAEgAigOMg0uQmlrZU1vZGVFbnVtImgKGUNhbGlicmF0aW9uQ29tbWFuZE1l",
          "c3NhZ2USJAoHY29tbWFuZBgBIAIoDjITLkNhbGlicmF0aW9uQ29tbWFuZBIl",
          "Cgljb21wb25lbnQYAiACKA4yEi5DYWxpYnJhdGlvbkRldmljZSLzAQoYQ2Fs",
          "aWJyYXRpb25TdGF0dXNNZXNzYWdlEiUKCWNvbXBvbmVudBgBIAIoDjISLkNh",
          "bGlicmF0aW9uRGV2aWNlEiIKBnN0YXR1cxgCIAIoDjISLkNhbGlicmF0aW9u",
          "U3RhdHVzEigKBHRpbHQYAyABKAsyGC5UaWx0Q2FsaWJyYXRpb25Qcm9ncmVz",
          "c0gAEioKBXN0ZWVyGAQgASgLMhkuU3RlZXJDYWxpYnJhdGlvblByb2dyZXNz",
          "SAASKgoFYnJha2UYBSABKAsyGS5CcmFrZUNhbGlicmF0aW9uUHJvZ3Jlc3NI",
          "AEIKCghwcm9ncmVzcyIrChdUaWx0Q2FsaWJyYXRpb25Qcm9ncmVzcxIQCghw",
          "cm9ncmVzcxgBIAIoDSJ2ChhTdGVlckNhbGlicmF0aW9uUHJvZ3Jlc3MSEAoI",
          "cHJvZ3Jlc3MYASACKA0SEwoLbGVmdF9jeWNsZXMYCiACKA0SFAoMcmlnaHRf",
          "Y3ljbGVzGAsgAigNEh0KFXRvdGFsX3JlcXVpcmVkX2N5Y2xlcxgMIAIoDSJb",
          "ChhCcmFrZUNhbGlicmF0aW9uUHJvZ3Jlc3MSEAoIcHJvZ3Jlc3MYASACKA0S",
          "DgoGY3ljbGVzGAogAigNEh0KFXRvdGFsX3JlcXVpcmVkX2N5Y2xlcxgLIAIo",
          "DSJ0ChdXaWZpUHJvdmlzaW9uaW5nUmVxdWVzdBIMCgRzc2lkGAEgAigJEhAK",
          "CHBhc3N3b3JkGAIgAigJEigKDXNlY3VyaXR5X3R5cGUYAyABKA4yES5XaWZp",
          "U2VjdXJpdHlUeXBlEg8KB2FkZHJlc3MYBCABKAwiRwoRV2lmaVN0YXR1c01l",
          "c3NhZ2USGwoGc3RhdHVzGAEgAigOMgsuV2lmaVN0YXR1cxIVCg1lcnJvcl9t",
          "ZXNzYWdlGAIgASgJIhMKEVdpZmlTdGF0dXNSZXF1ZXN0IhEKD1dpZmlTY2Fu",
          "UmVxdWVzdCJlChBXaWZpU2NhblJlc3BvbnNlEhYKDnRvdGFsX2FwX2NvdW50",
          "GAMgAigNEhYKDmZpcnN0X2FwX2luZGV4GAIgAigNEiEKCG5ldHdvcmtzGAEg",
          "AygLMg8uV2lmaVNjYW5EZXZpY2UiZQoOV2lmaVNjYW5EZXZpY2USDAoEc3Np",
          "ZBgBIAIoCRIMCgRyc3NpGAIgAigREigKDXNlY3VyaXR5X3R5cGUYAyACKA4y",
          "ES5XaWZpU2VjdXJpdHlUeXBlEg0KBWJzc2lkGAQgAigMIkIKF05ldHdvcmtp",
          "bmdTdGF0dXNSZXF1ZXN0EicKCWludGVyZmFjZRgBIAEoDjIULk5ldHdvcmtp",
          "bmdJbnRlcmZhY2UiVgoGSVBJbmZvEhIKCmlwX2FkZHJlc3MYASACKAkSEwoL",
          "c3VibmV0X21hc2sYAiACKAkSDwoHZ2F0ZXdheRgDIAIoCRISCgpkbnNfc2Vy",
          "dmVyGAQgAigJInwKF05ldHdvcmtpbmdTdGF0dXNNZXNzYWdlEicKCWludGVy",
          "ZmFjZRgBIAIoDjIULk5ldHdvcmtpbmdJbnRlcmZhY2USIQoGc3RhdHVzGAIg",
          "AigOMhEuTmV0d29ya2luZ1N0YXR1cxIVCgRpbmZvGAMgASgLMgcuSVBJbmZv",
          "KoUBCg5TdGF0dXNDb2RlRW51bRILCgdTVUNDRVNTEAASFgoRVU5TUEVDSUZJ",
          "RURfRVJST1IQgAESDgoJTk9UX0ZPVU5EEIEBEhIKDUFDQ0VTU19ERU5JRUQQ",
          "ggESEgoNU0laRV9NSVNNQVRDSBCDARIWChFQRVJNSVNTSU9OX0RFTklFRBCE",
          "ASpRChJTdGF0dXNTZXZlcml0eUVudW0SEQoNU0VWRVJJVFlfSU5GTxAAEhQK",
          "EFNFVkVSSVRZX1dBUk5JTkcQARISCg5TRVZFUklUWV9FUlJPUhACKosBChVD",
          "b250cm9sUGVybWlzc2lvbkVudW0SJQohQ09OVFJPTF9QRVJNSVNTSU9OX1JF",
          "UVVFU1RfREVOSUVEEAASJgoiQ09OVFJPTF9QRVJNSVNTSU9OX1JFUVVFU1Rf",
          "R1JBTlRFRBABEiMKH0NPTlRST0xfUEVSTUlTU0lPTl9SRVFVRVNUX0xPU1QQ",
          "AiqEAQoKQmlrZVN0YXR1cxIVChFCSUtFX1NUQVRVU19FUlJPUhAAEhUKEUJJ",
          "S0VfU1RBVFVTX1NMRUVQEAESEwoPQklLRV9TVEFUVVNfREZVEAUSGAoUT1BF",
          "UkFUSU9OQUxfRVJHX01PREUQAhIZChVPUEVSQVRJT05BTF9CSUtFX01PREUQ",
          "AypsCgxCdXR0b25TdGF0dXMSCwoHQlVUVE9OMRABEgsKB0JVVFRPTjIQAhIL",
          "CgdCVVRUT04zEAQSCwoHQlVUVE9ONBAIEgwKCFNISUZURVIxEBASDAoIU0hJ",
          "RlRFUjIQIBIMCghTSElGVEVSMxBAKjUKDEJpa2VNb2RlRW51bRIRCg1CSUtF",
          "X01PREVfRVJHEAASEgoOQklLRV9NT0RFX0JJS0UQASpdChJDYWxpYnJhdGlv",
          "bkNvbW1hbmQSFQoRQ0FMSUJSQVRJT05fU1RBUlQQABIUChBDQUxJQlJBVElP",
          "Tl9TVE9QEAESGgoWQ0FMSUJSQVRJT05fR0VUX1NUQVRVUxACKkcKEUNhbGli",
          "cmF0aW9uRGV2aWNlEggKBFRpbHQQABIJCgVTdGVlchABEg0KCUxlZnRCcmFr",
          "ZRACEg4KClJpZ2h0QnJha2UQAyp3ChFDYWxpYnJhdGlvblN0YXR1cxIUChBD",
          "QUxJQlJBVElPTl9JRExFEAASGwoXQ0FMSUJSQVRJT05fSU5fUFJPR1JFU1MQ",
          "ARIYChRDQUxJQlJBVElPTl9GSU5JU0hFRBACEhUKEUNBTElCUkFUSU9OX0VS",
          "Uk9SEAMqpQEKEFdpZmlTZWN1cml0eVR5cGUSGwoXV0lGSV9TRUNVUklUWV9U",
          "WVBFX09QRU4QABIaChZXSUZJX1NFQ1VSSVRZX1RZUEVfV0VQEAESGgoWV0lG",
          "SV9TRUNVUklUWV9UWVBFX1dQQRACEhsKF1dJRklfU0VDVVJJVFlfVFlQRV9X",
          "UEEyEAMSHwobV0lGSV9TRUNVUklUWV9UWVBFX1dQQV9XUEEyEAQqcAoKV2lm",
          "aVN0YXR1cxIUChBXSUZJX1NUQVRVU19JRExFEAASGgoWV0lGSV9TVEFUVVNf",
          "Q09OTkVDVElORxABEhkKFVdJRklfU1RBVFVTX0NPTk5FQ1RFRBACEhUKEVdJ",
          "RklfU1RBVFVTX0VSUk9SEAMqVQoTTmV0d29ya2luZ0ludGVyZmFjZRIcChhO",
          "RVRXT1JLSU5HX0VORFBPSU5UX1dJRkkQABIgChxORVRXT1JLSU5HX0VORFBP",
          "SU5UX0VUSEVSTkVUEAEqcQoQTmV0d29ya2luZ1N0YXR1cxIaChZORVRXT1JL",
          "SU5HX1NUQVRVU19JRExFEAASIAocTkVUV09SS0lOR19TVEFUVVNfQ09OTkVD",
          "VElORxABEh8KG05FVFdPUktJTkdfU1RBVFVTX0NPTk5FQ1RFRBAC"));
    // Builds the descriptor from the decoded bytes. The empty FileDescriptor array means the
    // schema declares no imports. The top-level GeneratedClrTypeInfo first lists the enum CLR
    // types and passes null for extensions. It then lists one entry per message class, giving its
    // parser, its property names and its oneof names. Entries are matched by position against the
    // declarations in the byte data, so enum and message order here must follow that data; a
    // mismatch fails at build time or binds the wrong type. Inside each property-name array, order
    // likewise matches field declaration order within that message.
    descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
        new pbr::FileDescriptor[] { },
        new pbr::GeneratedClrTypeInfo(new[] {typeof(global::StatusCodeEnum), typeof(global::StatusSeverityEnum), typeof(global::ControlPermissionEnum), typeof(global::BikeStatus), typeof(global::ButtonStatus), typeof(global::BikeModeEnum), typeof(global::CalibrationCommand), typeof(global::CalibrationDevice), typeof(global::CalibrationStatus), typeof(global::WifiSecurityType), typeof(global::WifiStatus), typeof(global::NetworkingInterface), typeof(global::NetworkingStatus), }, null, new pbr::GeneratedClrTypeInfo[] {
          new pbr::GeneratedClrTypeInfo(typeof(global::Message), global::Message.Parser, new[]{ "InfoRequest", "InfoResponse", "StatusResponse", "SetRequest", "SetRequestCollection", "GetRequest", "GetRequestCollection", "GetResponse", "GetResponseCollection", "CalibrationCommand", "CalibrationStatus", "BikeDataMessage", "BikeDataRequest", "BikeModeRequest", "ControlPermissionRequest", "ControlPermissionResponse", "WifiProvisioningRequest", "WifiStatusMessage", "WifiScanRequest", "WifiScanResponse", "WifiStatusRequest", "NetworkingStatusRequest", "NetworkingStatusMessage" }, new[]{ "Content" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::InfoRequest), global::InfoRequest.Parser, null, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::InfoResponse), global::InfoResponse.Parser, new[]{ "Major", "Minor", "CommsVersion" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::StatusResponse), global::StatusResponse.Parser, new[]{ "Code", "Message" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::StatusRequest), global::StatusRequest.Parser, new[]{ "Filter" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::StatusMessage), global::StatusMessage.Parser, new[]{ "Filter", "ActiveCodes" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::BriefStatusCode), global::BriefStatusCode.Parser, new[]{ "Code", "Severity" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::StatusCodeDescriptionRequest), global::StatusCodeDescriptionRequest.Parser, new[]{ "Code" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::StatusCodeDescriptionMessage), global::StatusCodeDescriptionMessage.Parser, new[]{ "Code", "Title", "Description", "Severity" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::ControlPermissionRequest), global::ControlPermissionRequest.Parser, null, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::ControlPermissionResponse), global::ControlPermissionResponse.Parser, new[]{ "Permission" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::KeyValuePair), global::KeyValuePair.Parser, new[]{ "Key", "Value" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SetRequest), global::SetRequest.Parser, new[]{ "Data" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SetRequestCollection), global::SetRequestCollection.Parser, new[]{ "Data" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::GetRequest), global::GetRequest.Parser, new[]{ "Key" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::GetRequestCollection), global::GetRequestCollection.Parser, new[]{ "Keys" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::GetResponse), global::GetResponse.Parser, new[]{ "Data" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::GetResponseCollection), global::GetResponseCollection.Parser, new[]{ "Data" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::BikeDataRequest), global::BikeDataRequest.Parser, null, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::BikeDataMessage), global::BikeDataMessage.Parser, new[]{ "Status", "TiltAngle", "SteerAngle", "LeftBrake", "RightBrake", "Power", "Speed", "Cadence", "FrontCrancksetGearIndex", "RearCrancksetGearIndex", "LeftButtonStatus", "RightButtonStatus" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::BikeModeRequest), global::BikeModeRequest.Parser, new[]{ "Mode" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::CalibrationCommandMessage), global::CalibrationCommandMessage.Parser, new[]{ "Command", "Component" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::CalibrationStatusMessage), global::CalibrationStatusMessage.Parser, new[]{ "Component", "Status", "Tilt", "Steer", "Brake" }, new[]{ "Progress" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::TiltCalibrationProgress), global::TiltCalibrationProgress.Parser, new[]{ "Progress" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SteerCalibrationProgress), global::SteerCalibrationProgress.Parser, new[]{ "Progress", "LeftCycles", "RightCycles", "TotalRequiredCycles" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::BrakeCalibrationProgress), global::BrakeCalibrationProgress.Parser, new[]{ "Progress", "Cycles", "TotalRequiredCycles" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::WifiProvisioningRequest), global::WifiProvisioningRequest.Parser, new[]{ "Ssid", "Password", "SecurityType", "Address" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::WifiStatusMessage), global::WifiStatusMessage.Parser, new[]{ "Status", "ErrorMessage" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::WifiStatusRequest), global::WifiStatusRequest.Parser, null, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::WifiScanRequest), global::WifiScanRequest.Parser, null, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::WifiScanResponse), global::WifiScanResponse.Parser, new[]{ "TotalApCount", "FirstApIndex", "Networks" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::WifiScanDevice), global::WifiScanDevice.Parser, new[]{ "Ssid", "Rssi", "SecurityType", "Bssid" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::NetworkingStatusRequest), global::NetworkingStatusRequest.Parser, new[]{ "Interface" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::IPInfo), global::IPInfo.Parser, new[]{ "IpAddress", "SubnetMask", "Gateway", "DnsServer" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::NetworkingStatusMessage), global::NetworkingStatusMessage.Parser, new[]{ "Interface", "Status", "Info" }, null, null, null, null)
        }));
  }
  #endregion

}

#endregion Designer generated code
