/*
 * Carries one error outcome in one of three kinds: a device response header with its unit number,
 * a plain error code string, or a server status value. Each constructor sets the kind first, and
 * the Is... properties only compare that stored kind, so exactly one of IsASF900Error,
 * IsOtherError and IsServerStsError is true. Fields that the chosen constructor does not set keep
 * their defaults: empty strings, zero, or the enum's zero value.
 */
namespace PersonRegist
{
	public class ErrResult
	{
		/// <summary>
		/// エラーが発生したFGﾕﾆｯﾄのﾕﾆｯﾄ番号
		/// </summary>
		public int FMUnitNumber { get; set; }
		
		/// <summary>
		/// XStatus
		/// </summary>
		private string _XStatus = string.Empty;
		public string XStatus { 
			get {
					return _XStatus;
				}
		}

		/// <summary>
		/// XErrorCode
		/// </summary>
		private string _XErrorCode = string.Empty;
		public string XErrorCode {
			get {
				return _XErrorCode;
			}
		}

		public int XErrorCodeInt {
			get {
				// TryParse leaves ret at 0 on failure, so "601" gives 601, while an empty, null or
				// non-numeric code such as "E1" gives 0.
				int ret = 0;
				try {
					if (int.TryParse(_XErrorCode, out ret)) {
						return ret;
					}
				} catch {
					
				}
				return ret;
			}
		}

		/// <summary>
		/// XErrorCode以外のエラーコード
		/// </summary>
		private string _otherErrCode = string.Empty;

		public string OtherErrCode {
			get {
				return _otherErrCode;
			}
		}
		private UCRegistFaceImage.SERVER_STATUS _svrStsErrCode;

		public UCRegistFaceImage.SERVER_STATUS ServerStsErrorCode {
			get {
				return _svrStsErrCode;
			}
		}

		/// <summary>
		/// エラーがASF900からのレスポンスの場合はFALSE
		/// それ以外のエラー場合はTRUEを示す
		/// </summary>
		public bool IsOtherError {
			get {
				if (this._errType == ErrType.OTHER) {
					return true;
				} else {
					return false;
				}
			}
		}

		private enum ErrType {
			ASF900,
			OTHER,
			SVRSTS
		}
		private ErrType _errType;

		public bool IsASF900Error {
			get {
				if (this._errType == ErrType.ASF900) {
					return true;
				} else {
					return false;
				}
			}
		}

		public bool IsServerStsError {
			get {
				if (this._errType == ErrType.SVRSTS) {
					return true;
				} else {
					return false;
				}
			}
		}

		public bool IsXErrAuth {
			get
			{
				// Compares the parsed code, so an empty or non-numeric code, which parses to 0,
				// never matches.
				if (XErrorCodeInt == 601) {
					return true;
				} else {
					return false;
				}
			}
		}

		/// <summary>
		/// ASF900からのレスポンスで返却されてくるユニット番号及びエラーステータス情報の取得
		/// </summary>
		/// <param name="header">エラーが発生したヘッダ部</param>
		/// <param name="fmUnitNumber">エラー発生したFGユニット番号</param>
		public ErrResult(int fmUnitNumber, InterfaceHeader header)
		{
			try
			{
				// The kind is set before the header is read, so the object still reports itself as
				// an ASF900 error even if the reads below throw and are swallowed.
				this._errType = ErrType.ASF900;

				this.FMUnitNumber = fmUnitNumber;
				// Only the first element of each header collection is kept. A null collection
				// yields an empty string, while an empty one throws and leaves the remaining
				// fields at their defaults.
				this._XStatus = (header.XStatus != null) ? header.XStatus[0] : string.Empty;
				this._XErrorCode = (header.XErrorCode != null) ? header.XErrorCode[0] : string.Empty;
			}
			catch
			{ }
		}

		/// <summary>
		/// ASF900以外のエラーのエラーコード
		/// </summary>
		/// <param name="otherErrCode"></param>
		public ErrResult(string otherErrCode)
		{
			this._errType = ErrType.OTHER;
			this._otherErrCode = otherErrCode;
		}

		/// <summary>
		/// ServerからのステータスをもとにしたErrRsult
		/// </summary>
		/// <param name="svrSts"></param>
		public ErrResult(UCRegistFaceImage.SERVER_STATUS svrSts) {
			this._errType = ErrType.SVRSTS;
			this._svrStsErrCode = svrSts;
		}
    }
}
