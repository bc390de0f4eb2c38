/*
 * Holds a result code, message, optional exception text and payload for responses. Only the
 * parameterless constructor supplies defaults: code 0 with the message Exitoso.
 */
using System;
using System.Web;

namespace wsWMS_IXLATO
{
    public class ResponseModel
    {
        public int Code { get; set; }

        public string Message { get; set; }

        public string Exception { get; set; }

        public object Response { get; set; }

        public ResponseModel()
        {
            Code = 0;
            Message = "Exitoso";
            Exception = null;
            Response = null;
        }

        /// <summary>
        /// Exception and Response stay null.
        /// </summary>
        public ResponseModel(int code, string message)
        {
            Code = code;
            Message = message;
        }

        public ResponseModel(int code, string message, string exception)
        {
            Code = code;
            Message = message;
            Exception = exception;
        }

        /// <summary>
        /// Exception stays null.
        /// </summary>
        public ResponseModel(int code, string message, object response)
        {
            Code = code;
            Message = message;
            Response = response;
        }
    }
}
