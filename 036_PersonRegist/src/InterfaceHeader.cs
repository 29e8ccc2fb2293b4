/*
 * Holds the HTTP header names the app exchanges with the server, and for each instance, the values
 * of those headers. The static KEY_ fields give the header names. Each property keeps a string
 * array, so a header with several values keeps all of them. The KEY_ fields are public and not
 * readonly, so any code can change a header name for the whole process.
 */
using System;


namespace PersonRegist
{
	/// <summary>
	/// インターフェースのヘッダ
	/// </summary>
	public class InterfaceHeader
	{
		/// <summary>プロパティ：ContentType</summary>
		public static String KEY_CONTENT_TYPE = "Content-Type";

		/// <summary>プロパティ：Connection</summary>
		public static String KEY_CONNECTION = "Connection";

		/// <summary>プロパティ：ContentLengh</summary>
		public static String KEY_CONTENT_LENGTH = "Content-Length";

		/// <summary>プロパティ：X-Mddb-Session-Id</summary>
		public static String KEY_X_MDDB_SESSION_ID = "X-Mddb-Session-Id";

		/// <summary>プロパティ：X-Status</summary>
		public static String KEY_X_STATUS = "X-Status";

		/// <summary>プロパティ：X-Error-code</summary>
		public static String KEY_X_ERROR_CODE = "X-Error-code";

		/// <summary>プロパティ：X-FaceIF-Version</summary>
		public static String KEY_X_IFVERSION = "X-FaceIF-Version";

		/// <summary>
		/// Each property stores and returns the very array it was given. The cast to String[] has
		/// no effect, and a null value is kept as null.
		/// </summary>
		private String[] contentType;
		/// <summary>プロパティ：ContentType</summary>
		public String[] ContentType
		{
			set { contentType = value; }
			get { return contentType; }
		}

		private String[] connection;
		/// <summary>プロパティ：Connection</summary>
		public String[] Connection
		{
			set { connection = value; }
			get { return connection; }
		}

		private String[] contentLength;
		/// <summary>プロパティ：ContentLengh</summary>
		public String[] ContentLength
		{
			set { contentLength = value; }
			get { return contentLength; }
		}

		private String[] xMddbSessionId;
		/// <summary>プロパティ：XMddbSessionId</summary>
		public String[] XMddbSessionId
		{
			set { xMddbSessionId = value; }
			get { return xMddbSessionId; }
		}

		/// <summary>
		/// Every array starts as null until it is set, so readers must check for null or an empty
		/// array before reading a value.
		/// </summary>
		private String[] xStatus;
		/// <summary>プロパティ：XStatus</summary>
		public String[] XStatus
		{
			set { xStatus = value; }
			get { return xStatus; }
		}

		private String[] xErrorCode;
		/// <summary>プロパティ：XErrorCode</summary>
		public String[] XErrorCode
		{
			set { xErrorCode = value; }
			get { return xErrorCode; }
		}

		private String[] xIFVersion;
		/// <summary>プロパティ：XIFVersion</summary>
		public String[] XIFVersion
		{
			set { xIFVersion = value; }
			get { return xIFVersion; }
		}
	}
}
