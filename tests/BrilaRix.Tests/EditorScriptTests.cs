/*
 * Tests that the label editor's code builds scripts its page reads correctly, and that inserted
 * shapes serialize correctly. RecordingBrowser stands in for the page: it keeps every script it is
 * handed and answers each evaluated one with a fixed result or failure. The tests either read back
 * the text that was recorded, or let the code under test parse the canned answer. The last test
 * needs the file BasicShapesDefaults.json in the test run's base directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Model.LabelEditor;
using BrilaRix.Model.LabelNs;
using BrilaRix.Runtime.Serialization;
using BrilaRix.ViewModel;
using CefSharp;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BrilaRix.Tests
{
    // The scripts the label editor hands to its page, built by the classes that do not need WPF:
    // documents loaded into the page, and the labels whose text overflows; and the objects the
    // Insert group draws.
    public class EditorScriptTests
    {
        // Takes the scripts it is given and answers each evaluated one with Answer.
        private sealed class RecordingBrowser : IWebBrowser
        {
            /// <summary>
            /// Evaluated and executed scripts alike, in the order they arrived.
            /// </summary>
            public readonly List<string> Scripts = new List<string>();
            public object Answer;
            public string Failure;

            public bool IsBrowserInitialized => true;

            public Task<JavascriptResponse> EvaluateScriptAsync(string script)
            {
                Scripts.Add(script);
                // Success is false only when Failure is set. The task is already completed, so a
                // caller that waits on it never blocks.
                return Task.FromResult(new JavascriptResponse { Success = Failure == null, Message = Failure, Result = Answer });
            }

            public void ExecuteScriptAsync(string script) => Scripts.Add(script);

            public void RegisterJsObject(string name, object objectToBind) { }

            public void ShowDevTools() { }

            public void Dispose() { }
        }

        private sealed class ScriptFile : LoadDocumentByEmbedingGeneratedScript
        {
            public ScriptFile(Document document) : base(document, true, null, null) { }

            /// <summary>
            /// Returns what the protected Generate returns, which the test then opens as a file
            /// path.
            /// </summary>
            public string Write() => Generate();
        }

        // The single-quoted script string that follows prefix, read as the page's script engine
        // reads it, and what follows its closing quote.
        private static string QuotedArgument(string script, string prefix, out string rest)
        {
            // Reading starts just after the first occurrence of prefix.
            int i = script.IndexOf(prefix) + prefix.Length;
            var text = new StringBuilder();
            // A backslash makes the next character literal, so an escaped quote does not end the
            // string. For example, with prefix "f('", the text f('a\'b', x) gives a'b and leaves
            // rest as ", x)".
            for (; script[i] != '\''; i++)
                text.Append(script[i] == '\\' ? script[++i] : script[i]);
            rest = script.Substring(i + 1);
            return text.ToString();
        }

        [Fact]
        public void DocumentsNamedWithQuotesAndBackslashesLoadAsWholeScriptStrings()
        {
            var serializer = new BrilaRixSerializer();
            var document = new Document { Name = @"Bob's panel \ 2" };
            var browser = new RecordingBrowser();

            new JsCommunicatorWrapper(browser).LoadDocumentToEditor(document);
            // The unescaped argument must deserialize to the same name, and only ", false);" may
            // follow it. Together these show that the quote and backslash in the name did not end
            // the string early.
            string json = QuotedArgument(browser.Scripts[0], "loadDocumentToEditor('", out string rest);
            Assert.Equal(document.Name, serializer.Deserialize<Document>(json).Name);
            Assert.Equal(", false);", rest);

            string file = File.ReadAllText(new ScriptFile(document).Write());
            json = QuotedArgument(file, "loadDocumentToEditor('", out rest);
            Assert.Equal(document.Name, serializer.Deserialize<Document>(json).Name);
            // Only the start is checked, because the generated file may go on after the call.
            Assert.StartsWith(", true);", rest);
        }

        [Fact]
        public void AFailedLoadReachesItsCallerAndItsCompletionNeverRunsLater()
        {
            int completed = 0;
            // The completion counts its runs, so a late run would show up as a nonzero count.
            var loader = new LoadDocumentByEmbedingGeneratedScript(new Document(), false, new RecordingBrowser { Failure = "page not ready" }, () => completed++);

            Assert.Equal("page not ready", Assert.Throws<InvalidOperationException>(() => loader.Perform()).Message);
            // Raising the upload event after the failed load shows that the completion was not
            // left pending for it.
            new EditorState(null).FireDocumentUploaded();
            Assert.Equal(0, completed);
        }

        [Fact]
        public void OverflowSearchListsTheLabelsThePageReports()
        {
            var browser = new RecordingBrowser
            {
                Answer = "[{\"pageNumber\":\"2\",\"labelNumber\":\"5\",\"textContent\":\"Too long\",\"origin\":\"{label: 4}\"}]"
            };

            List<FindResultWrapper> found = new JsCommunicatorWrapper(browser).SearchLabelsWithOverflow();

            Assert.Equal("ZENNETRA.esm.utils.Communicator.searchLabelsWithOverflow();", browser.Scripts[0]);
            FindResultWrapper label = Assert.Single(found);
            // The page's four string fields map one to one onto the wrapper's properties, and
            // Origin keeps its braces as plain text.
            Assert.Equal(new[] { "2", "5", "Too long", "{label: 4}" }, new[] { label.PageNumber, label.LabelNumber, label.TextContent, label.Origin });
        }

        [Fact]
        public void InsertedShapesReadBackAsTheirOwnTypes()
        {
            var serializer = new BrilaRixSerializer();
            // A round trip through the base type ContentItem must still give back the derived
            // type.
            Assert.IsType<VerticalTextboxItem>(serializer.Deserialize<ContentItem>(serializer.Serialize(new VerticalTextboxItem())));

            // The circle text's defaults ship beside the program, and are read as
            // LabelEditorViewModel.CircleDialog reads them before drawing the circle.
            var defaults = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BasicShapesDefaults.json")));
            string json = defaults["CircleTextboxItem"].ToString();
            // The circle's defaults hold the placeholders RUNTIME_ID_1 to RUNTIME_ID_4. Each one
            // is replaced with a fresh GUID, and the next assertion confirms that no others
            // remain.
            for (int i = 1; i <= 4; i++)
                json = json.Replace("[RUNTIME_ID_" + i + "]", Guid.NewGuid().ToString());

            Assert.DoesNotContain("RUNTIME_ID", json);
            Assert.IsType<CircleTextboxItem>(serializer.Deserialize<ContentItem>(json));
        }
    }
}
