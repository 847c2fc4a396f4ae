/*
 * Builds a JavaScript call to the page's communicator from a command name and parameter text, then
 * runs it in a CefSharp WPF browser. Parameters for the three size commands first go through
 * ProcessParamSwitch, which turns decimal commas into points. The caller can block until the
 * script ends, and can have keyboard focus returned to the browser after a short delay.
 */
using CefSharp;
using CefSharp.Wpf;
using BrilaRix.CommonUtils;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace BrilaRix.BrowserInterface
{
    class BrowserCommand
    {

        public static void SendBrowserCommand(CefSharp.Wpf.IWpfWebBrowser WebBrowser, string command, string parameter = "null", bool async = true, bool focusEditorAfterCommand = false)
        {
            // If the browser is not initialized, the command is dropped, not queued.
            if (!WebBrowser.IsBrowserInitialized)
            {
                return;
            }

            string parameterString = ProcessParamSwitch(command, parameter);

            // The command is quoted, but the parameter is inserted raw as a JavaScript expression,
            // so the default "null" becomes JS null. For example, "12,5" unconverted would pass 12
            // and 5 as separate arguments.
            string scriptToRun = "ZENNETRA.esm.utils.Communicator.executeCommand('" + command + "', " + parameterString + ");"; ;

            Task<CefSharp.JavascriptResponse> showDesignerJsTask = WebBrowser.EvaluateScriptAsync(scriptToRun);

            // This waits when the caller asks for synchronous execution or when focus is
            // requested, so the script has finished before the focus thread starts.
            if (!async | focusEditorAfterCommand)
            {
                showDesignerJsTask.Wait();
            }

            if (focusEditorAfterCommand)
            {
                // A separate thread sleeps so the caller is not blocked, and the focus call is
                // marshalled to the UI dispatcher. The cast requires WebBrowser to be a
                // ChromiumWebBrowser.
                Thread t = new Thread(new ThreadStart(() =>
                {
                    // Wait short time for canvas editor to appear 
                    Thread.Sleep(300);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ((CefSharp.Wpf.ChromiumWebBrowser)WebBrowser).Focus();
                    }));
                }));
                t.Start();
            }
        }

        private static string ProcessParamSwitch(string command, string parameter)
        {
            // Because Par comes in as a string we need to be careful with commas and points
            string parameterString;
            if ((command == "setLabelHeight") || (command == "setRowHeight") || (command == "setColumnWidth"))
            {
                parameterString = Util.CommaToDecimalPoint(parameter);
            }
            else
            {
                parameterString = parameter;
            }

            return parameterString;
        }
    }
}
