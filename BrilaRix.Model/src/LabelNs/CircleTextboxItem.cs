/*
 * Textbox variant whose accept routes visitors to visitCircleTextboxItem, so they can treat it
 * apart from other textboxes.
 */
using System;
using System.Windows;

namespace BrilaRix.Model.LabelNs
{
    [Serializable]
    public class CircleTextboxItem : TextboxItem
    {
        public override void accept(IContentItemVisitor visitor)
        {
            visitor.visitCircleTextboxItem(this);
        }
    }
}
