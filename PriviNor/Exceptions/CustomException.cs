/*
 * Defines an exception that carries an integer error code and a message meant for the user, both
 * fixed when the exception is constructed. For serialization, GetObjectData writes the two values
 * under their property names and the protected constructor reads them back by the same names, so
 * those names must stay in step.
 */
using System;

namespace PriviNor.Exceptions
{
    /// <summary>
    /// 自定义异常
    /// </summary>
    [Serializable]
    public class CustomException : Exception
    {
        /// <summary>
        /// 错误编码
        /// </summary>
        public int ErrorCode { get; private set; }

        /// <summary>
        /// 呈现错误信息给用户
        /// </summary>
        public string DisplayMessage { get; private set; }

        /// <summary>
        /// The message-only form takes -1 as its error code.
        /// </summary>
        public CustomException(string message) : base(message)
        {
            ErrorCode = -1;
            // Every public constructor sets DisplayMessage to the same text as the base Message.
            this.DisplayMessage = message;
        }

        public CustomException(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
            this.DisplayMessage = message;
        }

        /// <summary>
        /// The inner exception is passed to the base class as the cause.
        /// </summary>
        public CustomException(int errorCode, string message, Exception exception) : base(message, exception)
        {
            ErrorCode = errorCode;
            this.DisplayMessage = message;
        }

        protected CustomException(System.Runtime.Serialization.SerializationInfo serializationInfo, System.Runtime.Serialization.StreamingContext context) : base(serializationInfo, context)
        {
            // These keys must match the ones written in GetObjectData; a missing key makes
            // SerializationInfo throw a SerializationException.
            ErrorCode = serializationInfo.GetInt32(nameof(ErrorCode));
            DisplayMessage = serializationInfo.GetString(nameof(DisplayMessage));
        }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // The base call stores the standard Exception fields before the two extra values are
            // added.
            base.GetObjectData(info, context);
            info.AddValue(nameof(ErrorCode), ErrorCode);
            info.AddValue(nameof(DisplayMessage), DisplayMessage);
        }
    }
}
