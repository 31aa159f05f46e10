/*
 * Exception whose constructor stores the message both in the base Message and in Msg, with Code
 * null until assigned; SysSet.Generate throws it when an HTTP reply comes back empty.
 */
using System;

namespace mapPoiExport.common
{
    class BusException : Exception
    {
        private string msg;
        private string code;

        public BusException(string message) : base(message)
        {
            this.msg = message;
        }



        /// <summary>
        /// After construction this is independent of Message.
        /// </summary>
        public string Msg
        {
            get
            {
                return msg;
            }

            set
            {
                msg = value;
            }
        }

        public string Code
        {
            get
            {
                return code;
            }

            set
            {
                code = value;
            }
        }
    }
}
