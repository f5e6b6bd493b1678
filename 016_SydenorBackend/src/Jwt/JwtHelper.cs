using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using Sydenor.Backend.Jwt.Encoders;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;

namespace Sydenor.Backend.Jwt {
    public static class JwtHelper {
        public static string Base64UrlEncode(byte[] input) {
            return Convert.ToBase64String(input)
                          .Split('=')[0]
                          .Replace('+', '-')
                          .Replace('/', '_');
        }

        public static byte[] Base64UrlDecode(string input) {
            if (string.IsNullOrEmpty(input)) {
                throw new ArgumentException("Input null or empty");
            }

            var base64 = input;
            base64 = base64.Replace('-', '+');
            base64 = base64.Replace('_', '/');

            switch (base64.Length % 4) {
                case 2:
                    base64 += "==";
                    break;

                case 3:
                    base64 += "=";
                    break;

                case 0:
                    return Convert.FromBase64String(base64);

                default:
                    throw new Exception("Illegal base64url string!");
            }

            return Convert.FromBase64String(base64);
        }

        public static IDictionary<string, object> ToDictionary(object source) {
            if (source == null) {
                throw new ArgumentNullException(nameof(source));
            }

            var result = new Dictionary<string, object>();

            var t = source.GetType();
            var properties = t.GetProperties();
            foreach (var p in properties) {
                if (!p.CanRead) {
                    continue;
                }

                var dataMemberAttributes = p.GetCustomAttributes(typeof(DataMemberAttribute), false)
                                            .OfType<DataMemberAttribute>()
                                            .ToList();
                if (dataMemberAttributes.Any()) {
                    result.Add(dataMemberAttributes.First()
                                                   .Name ?? p.Name,
                        p.GetValue(source));
                } else {
                    result.Add(p.Name,
                        p.GetValue(source));
                }
            }

            var fields = t.GetFields();
            foreach (var f in fields) {
                if (!f.IsPublic || f.IsNotSerialized) {
                    continue;
                }

                var dataMemberAttributes = f.GetCustomAttributes(typeof(DataMemberAttribute), false)
                                            .OfType<DataMemberAttribute>()
                                            .ToList();
                if (dataMemberAttributes.Any()) {
                    result.Add(dataMemberAttributes.First()
                                                   .Name ?? f.Name,
                        f.GetValue(source));
                } else {
                    result.Add(f.Name,
                        f.GetValue(source));
                }
            }

            return result;
        }
    }

    public class JwtTokenDataProvider : IJwtTokenDataProvider {
         public Model.JwtToken Decode(string token) {
            var parts = token.Split('.');

            if (parts.Length != 3) {
                throw new ArgumentException("Token must consist from 3 delimited by dot parts");
            }

            var header               = parts[0];
            var payload              = parts[1];
            var crypto               = JwtHelper.Base64UrlDecode(parts[2]);
            var headerData           = Encoding.UTF8.GetString(JwtHelper.Base64UrlDecode(header));
            var payloadData          = Encoding.UTF8.GetString(JwtHelper.Base64UrlDecode(payload));
            var headerDictionary     = JsonUtils.ToDictionary(headerData);
            var payloadDictionary    = JsonUtils.ToDictionary(payloadData);
            var signData = Encoding.UTF8.GetBytes(header + "." + payload);

            return new Model.JwtToken(token, headerDictionary, payloadDictionary, crypto, signData);
         }

        public Model.JwtTokenVerified Verify(Model.JwtToken token, object key, Model.JwtTokenVerificationSetup verificationSetup) {
            var encoder = JwtTokenEncoderFactory.GetEncoder(key is byte[] ? Model.JwtHashAlgorithm.HS256 : Model.JwtHashAlgorithm.RS256);
            if ((string) token.Header["alg"] != encoder.EncoderAlgorithmId || !encoder.Verify(key, token.RawData, token.SignData)) {
                throw new System.Security.SecurityException("Invalid signature..");
            }

            return VerifyPayload(token, verificationSetup);
        }

        private static Model.JwtTokenVerified VerifyPayload(Model.JwtToken token, Model.JwtTokenVerificationSetup verificationSetup) {
            var result = new Model.JwtTokenVerified(token);

            if (verificationSetup.VerifyByExpirationDate) {
                result.IsValidExpirationDate = false;
                if (token.Payload.ContainsKey("exp") && (token.Payload["exp"] != null)) {
                    var exp = SafelyUnpackInt(token, "exp");
                    if (Utils.DateTimeUtils.UnixTime < exp) {
                        result.IsValidExpirationDate = true;
                    }
                }
            } else {
                result.IsValidExpirationDate = true;
            }

            if (verificationSetup.VerifyByNotBeforeDate) {
                result.IsValidNotBeforeDate = false;
                if (token.Payload.ContainsKey("nbf") && (token.Payload["nbf"] != null)) {
                    var nbf = SafelyUnpackInt(token, "nbf");
                    if (Utils.DateTimeUtils.UnixTime > nbf) {
                        result.IsValidNotBeforeDate = true;
                    }
                }
            } else {
                result.IsValidNotBeforeDate = true;
            }

            if (verificationSetup.VerifyByAudience) {
                result.IsValidAudience = false;
                if (token.Payload.ContainsKey("aud") && (token.Payload["aud"] != null) && (String.Compare(token.Payload["aud"].ToString(), verificationSetup.ExpectedAudience, StringComparison.InvariantCultureIgnoreCase) == 0)) {
                    result.IsValidAudience = true;
                }
            } else {
                result.IsValidAudience = true;
            }

            if (verificationSetup.VerifyByIssuer) {
                result.IsValidIssuer = false;
                if (token.Payload.ContainsKey("iss") && (token.Payload["iss"] != null) && (String.Compare(token.Payload["iss"].ToString(), verificationSetup.ExpectedIssuer, StringComparison.InvariantCultureIgnoreCase) == 0)) {
                    result.IsValidIssuer = true;
                }
            } else {
                result.IsValidIssuer = true;
            }

            return result;
        }

        private static long SafelyUnpackInt(Model.JwtToken token, string what) {
            try {
                return Convert.ToInt64(token.Payload[what]);
            } catch (Exception) {
                throw new System.Security.SecurityException("Claim '" + what + "' must be an integer.");
            }
        }

        public Model.JwtTokenVerified DecodeAndVerify(string token, object key, Model.JwtTokenVerificationSetup verificationSetup)
        {
            var jwtToken = Decode(token);
            return Verify(jwtToken, key, verificationSetup);
        }
    }
}

namespace Sydenor.Backend.Jwt {
    public static class JwtTokenEncoderFactory {
        private static readonly Dictionary<Model.JwtHashAlgorithm, IJwtTokenEncoder> Algorithms = new() {
            { Model.JwtHashAlgorithm.HS256, new Hs256JwtTokenEncoder() },
            { Model.JwtHashAlgorithm.RS256, new Rs256JwtTokenEncoder() }
        };

        public static IJwtTokenEncoder GetEncoder(Model.JwtHashAlgorithm algorithm) {
            if (Algorithms.ContainsKey(algorithm)) {
                return Algorithms[algorithm];
            } else {
                throw new ArgumentException($"Algorithm: {algorithm} is not supported", nameof(algorithm));
            }
        }

         public static IJwtTokenEncoder GetEncoder(string algorithmId) {
            var encoder = Algorithms.Values.SingleOrDefault(a => a.EncoderAlgorithmId == algorithmId);
            if (encoder is null) {
                throw new ArgumentException("Algorithm with ID: " + algorithmId + " is not supported", nameof(algorithmId));
            }
            return encoder;
        }
    }
}

namespace Sydenor.Backend.Jwt {
	public class JwtTokenProvider : IJwtTokenProvider {
		/// <summary>
		/// Encode payload with specified security settings and return string representation
		/// of JWT Token.
		/// </summary>
		/// <param name="extraHeaders">Additional headers to set. This is not necessary to include default headers
		/// because they will automatically injected.</param>
		/// <param name="customPayload">Payload as dictionary.</param>
		/// <param name="setup">Initial security settings.</param>
		/// <param name="key">Secret key.</param>
		/// <returns>Stringify representation of JWT token.</returns>
		public string Encode(IDictionary<string,object> extraHeaders, IDictionary<string, object> customPayload, Model.JwtTokenSetup setup, object key) {
			var encoder = JwtTokenEncoderFactory.GetEncoder(setup.HashAlgorithm);

			var segments = new List<string>();

			var headersDictionary = extraHeaders == null ? new Dictionary<string, object>() : new Dictionary<string, object>(extraHeaders);

			headersDictionary.Add("alg", encoder.EncoderAlgorithmId);
			headersDictionary.Add("typ", "JWT");
			
			var payloadDictionary = CreatePayload(setup, customPayload);

			var headerBytes  = Encoding.UTF8.GetBytes(JsonUtils.ToJSON(headersDictionary));
			var payloadBytes = Encoding.UTF8.GetBytes(JsonUtils.ToJSON(payloadDictionary));
				
			segments.Add(JwtHelper.Base64UrlEncode(headerBytes));
			segments.Add(JwtHelper.Base64UrlEncode(payloadBytes));

			var stringToSign = String.Join(".",segments.ToArray());

			var signature = encoder.Encode(key, stringToSign);

			segments.Add(JwtHelper.Base64UrlEncode(signature));

			return String.Join(".", segments.ToArray());
		}

		/// <summary>
		/// Encode payload with specified security settings and return string representation
		/// of JWT Token.
		/// </summary>
		/// <param name="customPayload">Payload as dictionary.</param>
		/// <param name="setup">Initial security settings.</param>
		/// <param name="key">Secret key.</param>
		/// <returns>Stringify representation of JWT token.</returns>
		public string Encode(IDictionary<string, object> customPayload, Model.JwtTokenSetup setup, object key) {
			return Encode(null, customPayload, setup, key);
		}

		/// <summary>
		/// Encode payload with specified security settings and return string representation
		/// of JWT Token.
		/// </summary>
		/// <param name="customPayloadObject">Payload as object.</param>
		/// <param name="setup">Initial security settings.</param>
		/// <param name="key">Secret key.</param>
		/// <returns>Stringify representation of JWT token.</returns>
		public string Encode(object customPayloadObject, Model.JwtTokenSetup setup, object key) {
			return Encode(JwtHelper.ToDictionary(customPayloadObject), setup, key);
		}

		private static Dictionary<string, object> CreatePayload(Model.JwtTokenSetup setup, IDictionary<string, object> data) {
			var newPayload = data == null
				                 ? new Dictionary<string, object>()
				                 : new Dictionary<string, object>(data);
			if (setup != null) {
				if (!string.IsNullOrEmpty(setup.Audience)) {
					newPayload.Add("aud", setup.Audience);
				}

				if (!string.IsNullOrEmpty(setup.Issuer)) {
					newPayload.Add("iss", setup.Issuer);
				}

				if (setup.Expired != null) {
					newPayload.Add("exp", Utils.DateTimeUtils.ToUnixTimestamp(setup.Expired.Value));
				}

				if (setup.NotBefore != null) {
					newPayload.Add("nbf", Utils.DateTimeUtils.ToUnixTimestamp(setup.NotBefore.Value));
				}
			}

			return newPayload;
		}
	}
}

namespace Sydenor.Backend.Jwt.Model {
    public class JwtToken {
        public JwtToken(string token, IDictionary<string, object> header, IDictionary<string, object> payload, byte[] signData, byte[] rawData) {
            Token = token;
            Header = new ReadOnlyDictionary<string, object>(header);
            Payload = new ReadOnlyDictionary<string, object>(payload);
            SignData = signData;
            RawData = rawData;
        }

        public string Token {get; }
        public IReadOnlyDictionary<string, object> Header { get; }
        public IReadOnlyDictionary<string, object> Payload { get; }
        public byte[] SignData { get; }
        public byte[] RawData { get; }
    }
}

namespace Sydenor.Backend.Jwt.Model {
	/// <summary>
	/// This is standard JWT Token settings.
	/// </summary>
	public class JwtTokenSetup {
		/// <summary>
		/// Optional 'nbf' key value in the token payload. Will be empty if not specified.
		/// </summary>
		public DateTime? NotBefore { get; set; }

		/// <summary>
		/// Optional 'exp' key value in the token payload. Will be empty if not specified.
		/// </summary>
		public DateTime? Expired { get; set; }

		/// <summary>
		/// Optional 'iss' key value in the token payload. Will be empty if not specified.
		/// </summary>
		public string Issuer { get; set; }

		/// <summary>
		/// Optional 'aud' key value in the token payload. Will be empty if not specified.
		/// </summary>
		public string Audience { get; set; }

		/// <summary>
		/// Signature verification algorithm.
		/// </summary>
		public JwtHashAlgorithm HashAlgorithm { get; set; }
	}
}

namespace Sydenor.Backend.Jwt.Model {
	/// <summary>
	/// This is standard JWT Token verification settings.
	/// </summary>
	public class JwtTokenVerificationSetup {

		public JwtTokenVerificationSetup() {
			VerifyByExpirationDate = true;
			VerifyByNotBeforeDate = true;
		}

		/// <summary>
		/// Enable or disable verification by 'exp' key value in the token payload.
		/// </summary>
		public bool VerifyByExpirationDate { get; set; }

		/// <summary>
		/// Enable or disable verification by 'nbf' key value in the token payload.
		/// </summary>
		public bool VerifyByNotBeforeDate { get; set; }

		/// <summary>
		/// Expected token 'aud' key value verification.
		/// </summary>
		public string ExpectedAudience { get; set; }

		/// <summary>
		/// Is verification by 'aud' key value enabled.
		/// </summary>
		public bool VerifyByAudience {
			get { return !string.IsNullOrEmpty(ExpectedAudience); }
		}

		/// <summary>
		/// Expected token 'iss' key value verification.
		/// </summary>
		public string ExpectedIssuer { get; set; }

		/// <summary>
		/// Is verification by 'iss' key value enabled.
		/// </summary>
		public bool VerifyByIssuer {
			get { return !string.IsNullOrEmpty(ExpectedIssuer); }
		}
	}
}

namespace Sydenor.Backend.Jwt.Model {
	/// <summary>
	/// Class represents result of token signature and payload claims verification.
	/// </summary>
	public class JwtTokenVerified {
		/// <summary>
		/// Initialize verification result instance with desired token.
		/// </summary>
		/// <param name="jwtToken">Parsed JWT Token.</param>
		public JwtTokenVerified(JwtToken jwtToken) {
			JwtToken = jwtToken;
		}

		/// <summary>
		/// Verified JWT token instance.
		/// </summary>
		public JwtToken JwtToken { get; }
		/// <summary>
		/// Is verification passed for token 'exp' claim.
		/// </summary>
		public bool IsValidExpirationDate { get; set; }
		/// <summary>
		/// Is verification passed for token 'nbf' claim.
		/// </summary>
		public bool IsValidNotBeforeDate { get; set; }
		/// <summary>
		/// Is verification passed for token 'iss' claim.
		/// </summary>
		public bool IsValidIssuer { get; set; }
		/// <summary>
		/// Is verification passed for token 'aud' claim.
		/// </summary>
		public bool IsValidAudience { get; set; }
		/// <summary>
		/// Returns true if token has verified for all claims, that have been setup as verifiable.
		/// </summary>
		public bool IsValid { get { return IsValidIssuer && IsValidAudience && IsValidExpirationDate && IsValidNotBeforeDate; } }
	}
}
