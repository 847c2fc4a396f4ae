/*
 * Delegate that produces the document for one label index out of a count from a base document,
 * with a list for the resulting labels.
 */
using BrilaRix.Model;
using System.Collections.Generic;

namespace BrilaRix.PrintDoc.Renderers
{
    public delegate Document LabelActualizer(
        Document baseDocument, int labelIndex, int labelsCount, List<Label> resultLabel);
}
