/*
 * Maps an embosser type to its document builder: PES400 gets a PES400Document wrapping the given
 * document, and every other type raises ArgumentException.
 */
using System;
using BrilaRix.PrintDoc.Embosser.Embosser20.Utils;
using BrilaRix.Model;

namespace BrilaRix.PrintDoc.Embosser.Embosser20.DocumentProcessing {
    internal static class EmbosserDocumentFactory {
        public static IEmbosserDocument GetEmbosserDocument(EmbosserType embosserType, DocumentWrapper documentWrapper) {
            if (embosserType == EmbosserType.PES400) {
                return new PES400Document(documentWrapper);
            } else {
                throw new ArgumentException("Unknown embosser type.");
            }
        }
    }
}
