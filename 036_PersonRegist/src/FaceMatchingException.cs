using System;

namespace PersonRegist
{
    /// <summary>
    /// 本システム固有例外クラス
    /// </summary>
    public class FaceMatchingException : Exception
    {
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public FaceMatchingException()
        {
        }

        /// <summary>
        /// 例外情報付コンストラクタ
        /// </summary>
        /// <param name="message">例外情報</param>
        public FaceMatchingException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// 内部例外付きコンストラクタ
        /// </summary>
        /// <param name="innerException">内部例外</param>
        public FaceMatchingException(Exception innerException)
            : base("FaceMatchingSystemException", innerException)
        {
        }

        /// <summary>
        /// 例外情報付き、内部例外付きコンストラクタ
        /// </summary>
        /// <param name="message">例外情報</param>
        /// <param name="innerException">内部例外</param>
        public FaceMatchingException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// DB無応答発生時の本システム固有例外クラス
    /// </summary>
    public class NoResponseException : FaceMatchingException
    {
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public NoResponseException()
        {         
        }

        /// <summary>
        /// 例外情報付コンストラクタ
        /// </summary>
        /// <param name="message">例外情報</param>
        public NoResponseException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// 内部例外付きコンストラクタ
        /// </summary>
        /// <param name="innerException">内部例外</param>
        public NoResponseException(Exception innerException)
            : base("NoResponseException", innerException)
        {
        }

        /// <summary>
        /// 例外情報付き、内部例外付きコンストラクタ
        /// </summary>
        /// <param name="message">例外情報</param>
        /// <param name="innerException">内部例外</param>
        public NoResponseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
