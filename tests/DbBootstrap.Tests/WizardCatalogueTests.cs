using System;
using System.IO;
using System.Linq;
using BrilaRix;
using BrilaRix.Model;
using BrilaRix.Runtime;
using Xunit;
using ControlTexts = BrilaRix.Resources.Localization.Controls.Resources;

namespace DbBootstrap.Tests
{
    // The wizard catalogue that 004 ships against the formats that 002's seed puts in the database.
    public class WizardCatalogueTests
    {
        [Fact]
        public void CatalogueAnswersAreKeyedByCriterionIdAndNameFormatsOfTheSeed()
        {
            string resources = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
            EMContext.Instance.DataFolder = Path.Combine(resources, "Wizards");
            var seed = FullDataFileManager.Instance.Open<UpdateDataWrapper>(Path.Combine(resources, "formats.pemex"));

            foreach (var wizard in EMContext.Instance.Wizards)
            {
                // The add button opens the printer-type dialog for the criterion captioned as the
                // Controls text PrinterType.
                Assert.All(wizard.Criterias.Where(c => c.Choices.Any() && c.Choices.All(choice => seed.PrinterTypes.Any(t => t.Name == choice.Text))),
                    criterion => Assert.Equal(ControlTexts.PrinterType, criterion.Caption));
                foreach (var set in wizard.ResponseSets)
                {
                    // The format selector looks answers up by criterion Id and choice Id.
                    foreach (var condition in set.Conditions)
                    {
                        var criterion = wizard.Criterias.Single(c => c.Id == condition.Key);
                        Assert.Contains(criterion.Choices, choice => choice.Id == condition.Value);
                    }
                    Assert.NotEmpty(set.PartNumbers);
                    Assert.All(set.PartNumbers, part => Assert.Contains(seed.Formats, f => f.Name == part.FormatName
                        && f.Template == (wizard.MarketKey == "panelshoptemplateskey")));
                }
            }
            Assert.All(EMContext.Instance.SafetyExt.Configures, configure => Assert.Contains(seed.Formats, f => f.Name == configure.PartNumber));
        }
    }
}
