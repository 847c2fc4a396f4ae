/*
 * Walks an embosser document page by page: GetNextPage moves on and CurrentPage exposes the page,
 * with a count and a current number, events raised for each label and page, Reset to start again,
 * and an acknowledge request built from a machine address.
 */
using System;
using BrilaRix.PrintDoc.Embosser.Embosser20.Model;

namespace BrilaRix.PrintDoc.Embosser.Embosser20.DocumentProcessing
{
    internal interface IEmbosserDocument
    {
        EmbosserPage CurrentPage { get; }
        int PagesCount { get; }
        int CurrentPageNumber { get; }

        char[] GetAcknowledgeRequest(char[] machineAddress);
        bool GetNextPage();
        event Action LabelProcessed;

        event Action PageProcessed;
        void Reset();
    }
}
