/*
 * Exception that records the offending key next to the message; the constructor fills Msg and Key,
 * while Code stays null until set.
 */
using System;

namespace mapPoiExport.common
{
    class InvalidKeyException : Exception
    {

        private string msg;
        private string code;

        private string key;

        public InvalidKeyException(string message, string key) : base(message)
        {
            this.msg = message;
            // Goes through the Key property setter, which only stores the field.
            this.Key = key;
        }



        /// <summary>
        /// Writing Msg later leaves the base Message unchanged.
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

        public string Key
        {
            get
            {
                return key;
            }

            set
            {
                key = value;
            }
        }
    }
}
