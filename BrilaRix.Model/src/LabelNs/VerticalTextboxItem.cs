using System;
using System.CodeDom.Compiler;

namespace BrilaRix.Model.LabelNs
{
    [Serializable]
    public class VerticalTextboxItem : TextboxItem
    {
        /// <summary>
        /// Double dispatch: the vertical-specific visit method is chosen here, not the base text
        /// box one.
        /// </summary>
        public override void accept(IContentItemVisitor visitor)
        {
            visitor.visitVerticalTextboxItem(this);
        }
    }
}
