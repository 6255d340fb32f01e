using System;

namespace UMUploadFormalizedData.Core.Models.Interfaces
{
    /// <summary>
    /// Logging sink for the upload process; the four methods separate plain messages, errors given
    /// as text or as an exception, and warnings.
    /// </summary>
    public interface ILogTransmitter
    {
        /// <summary>
        /// Метод логирования информационных сообщений
        /// </summary>
        /// <param name="message">текст сообщения</param>
        void LogMessage(string message);

        /// <summary>
        /// Метод логирования ошибок
        /// </summary>
        /// <param name="exceptionText">текст ошибки</param>
        void LogException(string exceptionText);

        /// <summary>
        /// Метод логирования ошибок
        /// </summary>
        /// <param name="exception">объект ошибки</param>
        /// <param name="message">дополнительная пояснительная информация</param>
        void LogException(Exception exception, string message);

        /// <summary>
        /// Метод логирования предупреждений
        /// </summary>
        /// <param name="message">текст предупреждения</param>
        void LogWarning(string message);
    }
}
