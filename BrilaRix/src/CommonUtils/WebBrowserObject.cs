/*
 * Calls methods of a named script object in a CefSharp browser by building a call expression as
 * text and evaluating it. ExecuteAsync returns the pending evaluation. Execute waits for it,
 * throws on an unsuccessful response and returns the result cast to string.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using CefSharp;
using BrilaRix.Runtime.Serialization;

namespace BrilaRix.CommonUtils
{
    public class WebBrowserObject
    {
        protected IWebBrowser WebBrowser;
        protected string ObjectName;
        protected BrilaRixSerializer Serializer = new BrilaRixSerializer();

        public WebBrowserObject(IWebBrowser webBrowser, String objectName)
        {
            this.WebBrowser = webBrowser;
            this.ObjectName = objectName;
        }

        protected virtual Task<JavascriptResponse> ExecuteAsync(bool encodeResult, string method, params object[] methodParams)
        {
            var sb = new StringBuilder();
            if (encodeResult)
            {
                sb.Append("Le.jsonToStr(");
            }
            // With object obj, method m, a string s and another value o, this builds
            // "obj.m(s,<serialized o>)", wrapped in Le.jsonToStr(...) when encodeResult is set; a
            // null parameter array gives an empty argument list.
            sb.Append(ObjectName).Append(".").Append(method).Append("(");
            if (methodParams != null)
            {
                for (var i = 0; i < methodParams.Length; i++)
                {
                    if (i != 0)
                    {
                        sb.Append(",");
                    }

                    var param = methodParams[i];
                    sb.Append(ConvertToJson(param));
                }
            }
            sb.Append(")");
            if (encodeResult)
            {
                sb.Append(")");
            }
            sb.Append(";");

            string script = sb.ToString();


            var task = this.WebBrowser.EvaluateScriptAsync(script);

            return task;
        }

        private string ConvertToJson(object obj)
        {
            // A string argument is inserted as raw script text, not as a quoted literal.
            return obj as string ?? Serializer.Serialize(obj);
        }

        protected void WaitTask(Task task)
        {
            task.Wait();
        }

        protected virtual string Execute(bool encodeResult, string method, params object[] methodParams)
        {
            Task<JavascriptResponse> task = this.ExecuteAsync(encodeResult, method, methodParams);
            // Blocks the calling thread until the script has finished.
            this.WaitTask(task);
            JavascriptResponse result = task.Result;
            if (!result.Success)
            {
                throw new InvalidOperationException("Unable to execute " + this.ObjectName + "." + method + " error->" + result.Message);
            }
            // A non-string result makes this cast throw.
            return (string)result.Result;
        }
    }
}
