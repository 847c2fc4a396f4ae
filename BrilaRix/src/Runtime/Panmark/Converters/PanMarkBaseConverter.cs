/*
 * Shared base for PanMark converters. FillIdProperties copies the PanMark item's Id onto a content
 * item and gives it a new GUID Uid, and the protected constructor leaves creation to subclasses.
 */
using System;
using BrilaRix.Model.LabelNs;
using BrilaRix.Runtime.Panmark.Model;
using PanMarkItem = BrilaRix.Runtime.Panmark.Model.Item;

namespace BrilaRix.Runtime.Panmark.Converters
{
    public class PanMarkBaseConverter
    {
        protected PanMarkBaseConverter()
        {
            // empty constructor
        }

        protected void FillIdProperties(PanMarkItem item, ContentItem contentItem)
        {
            contentItem.Id = item.Id;
            contentItem.Uid = Guid.NewGuid().ToString();
        }
    }
}
