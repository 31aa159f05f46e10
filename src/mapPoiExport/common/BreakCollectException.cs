/*
 * Exception carrying a message and an optional Code; the constructor copies the message into Msg,
 * and Code stays null until a caller assigns it.
 */
using System;

namespace mapPoiExport.common
{
    class BreakCollectException : Exception
    {
        private string msg;
        private string code;

        public BreakCollectException(string message) : base(message)
        {
            this.msg = message;
        }



        /// <summary>
        /// Setting Msg later does not change the inherited Message.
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
