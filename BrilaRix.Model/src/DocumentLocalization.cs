using System.Collections.Generic;

namespace BrilaRix.Model
{
    /// <summary>
    /// The column captions of a document type in one language, for one embosser type.
    /// </summary>
    public class DocumentLocalization : PersistentEntity
    {
        public virtual string LanguageResourceName { get; set; }

        public virtual string DocType { get; set; }

        public virtual string EmbosserType { get; set; }

        public virtual IList<DocumentColumnLocalization> DocumentColumnLocalizations { get; set; }
    }

    /// <summary>
    /// One column caption of a DocumentLocalization.
    /// </summary>
    public class DocumentColumnLocalization : PersistentEntity
    {
    }
}
