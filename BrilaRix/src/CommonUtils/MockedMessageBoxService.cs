/*
 * Answers every message box with Yes without showing a dialog, writing only the message text to
 * the console.
 */
using DevExpress.Mvvm;
using System;

namespace BrilaRix.CommonUtils
{
    public class MockedMessageBoxService : IMessageBoxService
    {

        public MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult)
        {
            Console.WriteLine(messageBoxText);
            return MessageResult.Yes;
        }
    }
}
