/*
 * Status codes and severities tagged with Protobuf wire names via OriginalName.
 */
using pbr = global::Google.Protobuf.Reflection;

public enum StatusCodeEnum {
    [pbr::OriginalName("SUCCESS")] Success = 0,
    /// <summary>
    /// Error codes start at 128, leaving 1 to 127 unnamed. A cast from any int still fits the enum
    /// type but matches no member.
    /// </summary>
    [pbr::OriginalName("UNSPECIFIED_ERROR")] UnspecifiedError = 128,
    [pbr::OriginalName("NOT_FOUND")] NotFound = 129,
    [pbr::OriginalName("ACCESS_DENIED")] AccessDenied = 130,
    [pbr::OriginalName("SIZE_MISMATCH")] SizeMismatch = 131,
    [pbr::OriginalName("PERMISSION_DENIED")] PermissionDenied = 132,
}

public enum StatusSeverityEnum {
    [pbr::OriginalName("SEVERITY_INFO")] SeverityInfo = 0,
    [pbr::OriginalName("SEVERITY_WARNING")] SeverityWarning = 1,
    [pbr::OriginalName("SEVERITY_ERROR")] SeverityError = 2,
}
