/*
 * One label of a label document: its numeric id, the items read from its own storage, and its text
 * parsed into RTF elements.
 */
using BrilaRix.Runtime.Panmark.Archive;
using System.Collections.Generic;

namespace BrilaRix.Runtime.Panmark.Model
{
    public class PanMarkLabel
    {
        public int Id
        {
            get;
            set;
        }

        public List<Item> ItemList
        {
            get;
            set;
        }

        public XDesigner.RTF.RTFDomElementList Text
        {
            get;
            set;
        }

        public PanMarkLabel()
        {
            // The list starts empty so readers can add items without a null check. Text stays null
            // if no text stream is found.
            this.ItemList = new List<Item>();
        }
    }
}
