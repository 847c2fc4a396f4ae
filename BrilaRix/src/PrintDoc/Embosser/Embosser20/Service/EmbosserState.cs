/*
 * Lazily created process-wide singleton holding the cancel flag, which the connection's
 * acknowledge loop reads and clears.
 */
using System;

namespace BrilaRix.PrintDoc.Embosser.Embosser20.Service {
    public class EmbosserState {
        private EmbosserState() {}

        public static EmbosserState Instance { get { return lazy.Value; } }
        private static readonly Lazy<EmbosserState> lazy = new Lazy<EmbosserState>(()=> new EmbosserState());

        public bool PrintCanceled { get; set; }
    }
}
