using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;

namespace SoldeTia.Bff.Client
{
	/// <summary>
	/// Fluent builder for one request; each With method returns an operation so calls can be
	/// chained before CreateRequest builds the message.
	/// </summary>
	public interface IBffOperation
	{
		public string Id { get; }

		public HttpMethod HttpMethod { get; }

		public CancellationToken CancellationToken { get; }

		/// <summary>
		/// Returns an operation carrying the given token, which CancellationToken then reports.
		/// </summary>
		public IBffOperation WithCancellationToken(CancellationToken ct);

		public HttpRequestMessage CreateRequest();

		public IBffOperation WithAuthToken(string authToken);

		public IBffOperation WithQuery(string name, string value);

		public IBffOperation WithQuery(string name, int? value);

		public IBffOperation WithQuery(string name, bool? value);

		public IBffOperation WithQuery(string name, double? value);

		/// <summary>
		/// The default format writes the value with a literal Z suffix; the format string does not
		/// itself convert to UTC, but a local-kind value is converted to UTC first.
		/// </summary>
		public IBffOperation WithQuery(string name, DateTime value, string format = "yyyy-MM-ddTHH:mm:ssZ");

		/// <summary>
		/// Enum arrays are restricted to struct enums, so a null value cannot be passed as an
		/// element.
		/// </summary>
		public IBffOperation WithQuery<TEnum>(string name, TEnum[] values) where TEnum : struct, Enum;

		public IBffOperation WithBody(object body);

		public IBffOperation WithFile(string fieldName, Stream fileStream, string fileName, string contentType);

		public IBffOperation WithLangHeader(string lang);

		public IBffOperation WithUtcOffsetHoursHeader(int? utcOffsetHours);

		public IBffOperation WithCacheControlHeader(CacheControlHeaderValue controlHeaderValue);

		public IBffOperation WithRequestTimeout(TimeSpan timeout);

		public IBffOperation WithFirebaseUidHeader(string firebaseUid);
	}
}
