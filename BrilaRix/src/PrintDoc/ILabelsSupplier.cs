/*
 * Hands out a requested number of labels, says whether more remain, and gives the current label.
 */
using BrilaRix.Model;
using System.Collections.Generic;

namespace BrilaRix.PrintDoc
{
    public interface ILabelsSupplier
    {
        List<Label> GetLabels(int labelsCount);
        bool HasMore();
        Label CurrentLabel();
    }
}
