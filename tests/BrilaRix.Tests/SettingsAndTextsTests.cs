/*
 * Reads the built-in defaults of Settings.Default and the localized resource texts, as the program
 * uses them before any options are saved. The tests cover the embosser character validators, a
 * print-log appender set up from the settings, the default font, and the placeholders in format
 * strings. No test writes settings, so each one sees the shipped defaults.
 */
using System;
using System.IO;
using System.Linq;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using Settings = BrilaRix.Properties.Settings;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using Xunit;
using ControlTexts = BrilaRix.Resources.Localization.Controls.Resources;
using MessageTexts = BrilaRix.Resources.Localization.Messages.Resources;

namespace BrilaRix.Tests
{
    // The settings defaults that jobs read before Options is ever saved, and the resource texts
    // that the code formats with values or compares with a literal.
    public class SettingsAndTextsTests
    {
        /// <summary>
        /// Both embosser printer types share one rule in these checks: letters, digits, spaces and
        /// the punctuation in the sample pass, while "ä" and "~" do not.
        /// </summary>
        [Fact]
        public void EmbosserValidatorsFindWhatTheirBuildersCannotEmboss()
        {
            foreach (string printerType in new[] { "PES 197 / PES 197E", "PES 400" })
            {
                // Instance takes the printer type name and returns that type's validator.
                EmbosserFontValidator validator = EmbosserFontValidator.Instance(printerType);
                Assert.True(validator.HasUnavailableChars("bad ä~"));
                Assert.False(validator.HasUnavailableChars("Rack 12-B, row 3/4 (#5)"));
                // Only the rejected characters are removed: "bad ä~" becomes "bad ", with the
                // space kept.
                Assert.Equal("bad ", validator.RemoveUsuportedChars("bad ä~"));
            }
        }

        [Fact]
        public void PrintLogKeepsEveryEntryWithTheDefaultSettings()
        {
            string file = Path.Combine(Path.GetTempPath(), "printdoc-" + Guid.NewGuid().ToString("N") + ".log");
            // StaticLogFileName keeps writing to the given name, so the test can read that exact
            // file.
            var appender = new RollingFileAppender { File = file, Layout = new PatternLayout("%message%newline"), StaticLogFileName = true };
            // As LabelEditorViewModel.ConfigurePrintDocLogger sets the print log's appender.
            appender.MaxSizeRollBackups = Settings.Default.MaxPrintFilesNumber;
            // The size setting is multiplied by 1000 to give the appender's byte limit.
            appender.MaxFileSize = Settings.Default.PrintLogSize * 1000;
            // With the default PrintLog off, the threshold would be Off and the file would have no
            // lines, so this test also checks that default.
            appender.Threshold = Settings.Default.PrintLog ? Level.All : Level.Off;
            // log4net applies the properties set above only when ActivateOptions is called.
            appender.ActivateOptions();

            foreach (string entry in new[] { "Rack labels; labels 3", "Panel labels; labels 8" })
                appender.DoAppend(new LoggingEvent(new LoggingEventData { Level = Level.Info, LoggerName = "PrintDoc", Message = entry, TimeStampUtc = DateTime.UtcNow }));
            // Closing flushes and releases the file before it is read.
            appender.Close();

            // Both lines can be in the one file only if the default byte limit did not roll it
            // over.
            Assert.Equal(new[] { "Rack labels; labels 3", "Panel labels; labels 8" }, File.ReadAllLines(file));
        }

        [Fact]
        public void DefaultFontBeforeOptionsAreSavedIsMadeFromTheFontSettings()
        {
            Font font = Settings.Default.DefaultFont;

            Assert.Equal(Settings.Default.DefaultFontName, font.Name);
            // The size setting is cast to float to match Font.Size.
            Assert.Equal((float)Settings.Default.DefaultFontSize, font.Size);
        }

        [Fact]
        public void FormattedTextsShowTheValuesTheirCallersPass()
        {
            // Each text with as many values as its callers pass: About, the licence window's trial
            // days, the two-sided buttons, the format-not-found and import messages.
            var texts = new[]
            {
                (ControlTexts.AppVersion, 2), (ControlTexts.DatabaseVersion, 2), (ControlTexts.Corp, 1),
                (ControlTexts.IdAutomationVersion, 1), (ControlTexts.IdAutomationCopyright, 1),
                (ControlTexts.DevExpressVersion, 1), (ControlTexts.DevExpressCopyright, 1), (ControlTexts.AboutTitle, 1),
                (ControlTexts.TrialDays, 1), (ControlTexts.TwoSidedOnOff, 1), (ControlTexts.TwoSideLegendContent, 1),
                (MessageTexts.FormatNotFound, 1), (MessageTexts.ConfigurationSaved, 1), (MessageTexts.SourceFileNotFound, 1),
                (MessageTexts.DatabaseUnexpectedError, 1)
            };
            // string.Format throws a FormatException if a text uses a placeholder index at or
            // above count. The Contains check fails if a text leaves out one of the values. For
            // count 2 the values are "<value 0>" and "<value 1>".
            foreach ((string text, int count) in texts)
            {
                object[] values = Enumerable.Range(0, count).Select(i => (object)("<value " + i + ">")).ToArray();
                string shown = string.Format(text, values);
                Assert.All(values, value => Assert.Contains((string)value, shown));
            }

            // The wizard's data page opens the TIA-606-B page for the data choice with this text.
            Assert.Equal("TIA-606-B", ControlTexts.WZ_Tia606B);
        }
    }
}
