/*
 * Collects OAuth2 form field names, grant type values and the token type value, plus two nested
 * sets of error code strings. The first set holds authorization service codes and the second holds
 * Firebase Auth codes. Several field names share their text with grant type values, so the
 * constant that is chosen, not the text, shows whether a string is a key or a value.
 */
namespace Sydenor.Backend.Auth.OAuth2
{
    /// <summary>
    /// Every member is const, so C# copies the text into each caller at compile time; after a value
    /// changes, any assembly that uses it must be rebuilt.
    /// </summary>
    public static class OAuth2Constants
    {
        public const string ClientId = "client_id"; //application ID given in configuration
        public const string ClientSecret = "client_secret";// application secret given in configuration
        public const string Username = "username"; //username to get access for
        public const string Password = "password"; //password
		/// <summary>
		/// This is the parameter name; GrantTypeCustomToken holds the same text as the grant type
		/// value.
		/// </summary>
		public const string CustomToken = "custom_token";
        /// <summary>
        /// These three share the "subject_" prefix and are parameter names only; their value
        /// formats are not set here.
        /// </summary>
        public const string SubjectToken = "subject_token";
        public const string SubjectTokenType = "subject_token_type";
        public const string SubjectNonce = "subject_nonce";
        public const string Resource = "resource";

		/// <summary>
		/// This is the key whose value is one of the three GrantType constants that follow.
		/// </summary>
		public const string GrantType = "grant_type";
        /// <summary>
        /// The text matches the Password field name, but this constant is the value sent under
        /// grant_type, not a key.
        /// </summary>
        public const string GrantTypePassword = "password";
        /// <summary>
        /// The text is the same as RefreshToken below: this one is the grant_type value, and
        /// RefreshToken is the field name that carries the token.
        /// </summary>
        public const string GrantTypeRefreshToken = "refresh_token";
		public const string GrantTypeCustomToken = "custom_token";

        public const string TokenType = "token_type";
        /// <summary>
        /// Written capitalised; a plain == comparison against a lowercase "bearer" does not match.
        /// </summary>
        public const string TokenTypeBearer = "Bearer";

        /// <summary>
        /// Parameter name for the refresh token itself, and distinct in role from
        /// GrantTypeRefreshToken.
        /// </summary>
        public const string RefreshToken = "refresh_token";

        /// <summary>
        /// These codes are in lowercase snake case, except InvalidRefreshToken, so a lookup cannot
        /// assume a single casing.
        /// </summary>
        public static class AuthorizationServiceErrorCode
        {
            public const string UnrecognizedClient = "unrecognized_client";
            public const string InvalidGrant = "invalid_grant";
            public const string UnknownGrantType = "unknown_grant_type";
            public const string UnknownPersistenceToken = "unknown_persistence_token";
            public const string ResourceNotFound = "resource_not_found";
            public const string InvalidPayload = "invalid_payload";
            /// <summary>
            /// Shares its name with FirebaseAuthErrorCodes.InternalError but has different casing,
            /// so always qualify it with the nested class to get the intended text.
            /// </summary>
            public const string InternalError = "internal_error";
            public const string InvalidFirebaseToken = "invalid_firebase_token";
            public const string JwtTokenExpired = "jwt_token_expired";
            public const string JwtVerificationFailed = "jwt_verification_failed";
            /// <summary>
            /// Uppercase, unlike its neighbours; with ordinal string equality
            /// "invalid_refresh_token" would not match it.
            /// </summary>
            public const string InvalidRefreshToken = "INVALID_REFRESH_TOKEN";
        }

        /// <summary>
        /// These codes are in upper snake case. Most member names mirror their values, but some do
        /// not, so match codes by value and not by the member name.
        /// </summary>
        public static class FirebaseAuthErrorCodes
		{
			public const string AdminOnlyOperation = "ADMIN_ONLY_OPERATION";
			public const string ArgumentError = "ARGUMENT_ERROR";
			public const string AppNotAuthorized = "APP_NOT_AUTHORIZED";
			public const string AppNotInstalled = "APP_NOT_INSTALLED";
			public const string CaptchaCheckFailed = "CAPTCHA_CHECK_FAILED";
			public const string CodeExpired = "CODE_EXPIRED";
			public const string CordovaNotReady = "CORDOVA_NOT_READY";
			public const string CorsUnsupported = "CORS_UNSUPPORTED";
			public const string CredentialAlreadyInUse = "CREDENTIAL_ALREADY_IN_USE";
			public const string CredentialMismatch = "CREDENTIAL_MISMATCH";
			public const string CredentialTooOldLoginAgain = "CREDENTIAL_TOO_OLD_LOGIN_AGAIN";
			/// <summary>
			/// The name abbreviates; the value spells out INITIALIZED.
			/// </summary>
			public const string DependentSdkInitBeforeAuth = "DEPENDENT_SDK_INITIALIZED_BEFORE_AUTH";
			public const string DynamicLinkNotActivated = "DYNAMIC_LINK_NOT_ACTIVATED";
			public const string EmailChangeNeedsVerification = "EMAIL_CHANGE_NEEDS_VERIFICATION";
			public const string EmailExists = "EMAIL_EXISTS";
			public const string EmulatorConfigFailed = "EMULATOR_CONFIG_FAILED";
			public const string ExpiredOobCode = "EXPIRED_OOB_CODE";
			public const string ExpiredPopupRequest = "EXPIRED_POPUP_REQUEST";
			public const string InternalError = "INTERNAL_ERROR";
			public const string InvalidApiKey = "INVALID_API_KEY";
			public const string InvalidAppCredential = "INVALID_APP_CREDENTIAL";
			public const string InvalidAppId = "INVALID_APP_ID";
			/// <summary>
			/// The name says InvalidAuth, but the value is INVALID_USER_TOKEN.
			/// </summary>
			public const string InvalidAuth = "INVALID_USER_TOKEN";
			public const string InvalidAuthEvent = "INVALID_AUTH_EVENT";
			public const string InvalidCertHash = "INVALID_CERT_HASH";
			public const string InvalidCode = "INVALID_CODE";
			public const string InvalidContinueUri = "INVALID_CONTINUE_URI";
			public const string InvalidCordovaConfiguration = "INVALID_CORDOVA_CONFIGURATION";
			public const string InvalidCustomToken = "INVALID_CUSTOM_TOKEN";
			public const string InvalidDynamicLinkDomain = "INVALID_DYNAMIC_LINK_DOMAIN";
			public const string InvalidEmail = "INVALID_EMAIL";
			public const string InvalidEmulatorScheme = "INVALID_EMULATOR_SCHEME";
			public const string InvalidIdpResponse = "INVALID_IDP_RESPONSE";
			public const string InvalidLoginCredentials = "INVALID_LOGIN_CREDENTIALS";
			public const string InvalidMessagePayload = "INVALID_MESSAGE_PAYLOAD";
			public const string InvalidMfaSession = "INVALID_MFA_SESSION";
			public const string InvalidOAuthClientId = "INVALID_OAUTH_CLIENT_ID";
			public const string InvalidOAuthProvider = "INVALID_OAUTH_PROVIDER";
			public const string InvalidOobCode = "INVALID_OOB_CODE";
			public const string InvalidOrigin = "INVALID_ORIGIN";
			public const string InvalidPassword = "INVALID_PASSWORD";
			public const string InvalidPersistence = "INVALID_PERSISTENCE";
			public const string InvalidPhoneNumber = "INVALID_PHONE_NUMBER";
			public const string InvalidProviderId = "INVALID_PROVIDER_ID";
			public const string InvalidRecipientEmail = "INVALID_RECIPIENT_EMAIL";
			public const string InvalidSender = "INVALID_SENDER";
			public const string InvalidSessionInfo = "INVALID_SESSION_INFO";
			public const string InvalidTenantId = "INVALID_TENANT_ID";
			public const string MfaInfoNotFound = "MFA_INFO_NOT_FOUND";
			public const string MfaRequired = "MFA_REQUIRED";
			public const string MissingAndroidPackageName = "MISSING_ANDROID_PACKAGE_NAME";
			public const string MissingAppCredential = "MISSING_APP_CREDENTIAL";
			public const string MissingAuthDomain = "MISSING_AUTH_DOMAIN";
			public const string MissingCode = "MISSING_CODE";
			public const string MissingContinueUri = "MISSING_CONTINUE_URI";
			public const string MissingIframeStart = "MISSING_IFRAME_START";
			public const string MissingIosBundleId = "MISSING_IOS_BUNDLE_ID";
			public const string MissingOrInvalidNonce = "MISSING_OR_INVALID_NONCE";
			public const string MissingMfaInfo = "MISSING_MFA_INFO";
			public const string MissingMfaSession = "MISSING_MFA_SESSION";
			public const string MissingPhoneNumber = "MISSING_PHONE_NUMBER";
			public const string MissingSessionInfo = "MISSING_SESSION_INFO";
			public const string ModuleDestroyed = "MODULE_DESTROYED";
			public const string NeedConfirmation = "NEED_CONFIRMATION";
			public const string NetworkRequestFailed = "NETWORK_REQUEST_FAILED";
			public const string NullUser = "NULL_USER";
			public const string NoAuthEvent = "NO_AUTH_EVENT";
			public const string NoSuchProvider = "NO_SUCH_PROVIDER";
			public const string OperationNotAllowed = "OPERATION_NOT_ALLOWED";
			public const string OperationNotSupported = "OPERATION_NOT_SUPPORTED";
			public const string PopupBlocked = "POPUP_BLOCKED";
			public const string PopupClosedByUser = "POPUP_CLOSED_BY_USER";
			public const string ProviderAlreadyLinked = "PROVIDER_ALREADY_LINKED";
			public const string QuotaExceeded = "QUOTA_EXCEEDED";
			public const string RedirectCancelledByUser = "REDIRECT_CANCELLED_BY_USER";
			public const string RedirectOperationPending = "REDIRECT_OPERATION_PENDING";
			public const string RejectedCredential = "REJECTED_CREDENTIAL";
			/// <summary>
			/// The name says AlreadyEnrolled, but the value ends in ALREADY_IN_USE.
			/// </summary>
			public const string SecondFactorAlreadyEnrolled = "SECOND_FACTOR_ALREADY_IN_USE";
			public const string SecondFactorLimitExceeded = "SECOND_FACTOR_LIMIT_EXCEEDED";
			public const string TenantIdMismatch = "TENANT_ID_MISMATCH";
			public const string Timeout = "TIMEOUT";
			public const string TokenExpired = "TOKEN_EXPIRED";
			/// <summary>
			/// The name differs from the value, which is TOO_MANY_REQUESTS.
			/// </summary>
			public const string TooManyAttemptsTryLater = "TOO_MANY_REQUESTS";
			public const string UnauthorizedDomain = "UNAUTHORIZED_DOMAIN";
			public const string UnsupportedFirstFactor = "UNSUPPORTED_FIRST_FACTOR";
			public const string UnsupportedPersistence = "UNSUPPORTED_PERSISTENCE";
			public const string UnsupportedTenantOperation = "UNSUPPORTED_TENANT_OPERATION";
			public const string UnverifiedEmail = "UNVERIFIED_EMAIL";
			public const string UserCancelled = "USER_CANCELLED";
			public const string UserDeleted = "USER_DELETED";
			public const string UserDisabled = "USER_DISABLED";
			public const string UserMismatch = "USER_MISMATCH";
			public const string UserSignedOut = "USER_SIGNED_OUT";
			public const string WeakPassword = "WEAK_PASSWORD";
			public const string WebStorageUnsupported = "WEB_STORAGE_UNSUPPORTED";
			/// <summary>
			/// From here on the list no longer follows alphabetical order, so search it by name.
			/// </summary>
			public const string AlreadyInitialized = "ALREADY_INITIALIZED";
			public const string RecaptchaNotEnabled = "RECAPTCHA_NOT_ENABLED";
			public const string MissingRecaptchaToken = "MISSING_RECAPTCHA_TOKEN";
			public const string InvalidRecaptchaToken = "INVALID_RECAPTCHA_TOKEN";
			public const string InvalidRecaptchaAction = "INVALID_RECAPTCHA_ACTION";
			public const string MissingClientType = "MISSING_CLIENT_TYPE";
			public const string MissingRecaptchaVersion = "MISSING_RECAPTCHA_VERSION";
			public const string InvalidRecaptchaVersion = "INVALID_RECAPTCHA_VERSION";
			public const string InvalidReqType = "INVALID_REQ_TYPE";
        }
    }
}
