using System;
using System.Runtime.Serialization;
using System.Web;

namespace FenraTix.SP2013.AppArch.Environment.Exceptions
{
    /// <summary>
    /// アプリの動作に必要な環境情報が不足しているにに発生する例外
    /// </summary>
    public class IncompleteEnvironmentException : Exception
    {
        #region コンストラクタ

        /// <summary>
        /// パラメータレス コンストラクタ
        /// </summary>
        public IncompleteEnvironmentException() { }

        /// <summary>
        /// パラメータ付きコンストラクター
        /// </summary>
        /// <param name="message">例外情報</param>
        public IncompleteEnvironmentException(string message) : 
            base(message) { }

        /// <summary>
        /// パラメータ付きコンストラクタ
        /// </summary>
        /// <param name="message">例外情報</param>
        /// <param name="innerException">内部例外を指定するインスタンス</param>
        public IncompleteEnvironmentException(string message, Exception innerException) :
            base(message, innerException) { }

        /// <summary>
        /// パラメータ付きコンストラクタ
        /// </summary>
        /// <param name="serializationInfo">オブジェクトのシリアライズ/逆シリアライズに必要なデータ</param>
        /// <param name="streamingContext">シリアライズストリームの転送元/転送先等の情報</param>
        public IncompleteEnvironmentException(SerializationInfo serializationInfo, StreamingContext streamingContext) :
            base(serializationInfo, streamingContext) { }
        #endregion
    }
}
