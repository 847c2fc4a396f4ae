/*
 * A named message carrying a typed body; CLOSE_APP is one such name.
 */
using log4net;

namespace BrilaRix.CommonUtils
{
    public class NotificationMessage<T>
    {
        public static readonly string CLOSE_APP = "CloseApplication";
        public string Message { get; set; }
        public T Body { get; set; }
    }
}
