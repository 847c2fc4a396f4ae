/*
 * Printing service contract: Setup takes a configuration and Process handles a wrapped document,
 * while events report start, progress as a pair of integers, errors as text, and finish.
 */
using System;
using BrilaRix.Model;
using BrilaRix.PrintDoc.Embosser.Embosser20.Model;

namespace BrilaRix.PrintDoc.Embosser.Embosser20.Service
{
    internal interface IEmbosserPrintingService
    {
        void Setup(EmbosserConfiguration configuration);
        void Process(DocumentWrapper documentWrapper);

        event Action<Tuple<int, int>> OnProgress;
        event Action<string> OnError;
        event Action OnStart;
        event Action OnFinish;
    }
}
