/*
 * Hands out one shared factory whose Create builds a new FixedPositionFloatingContentItemVisitor
 * for the given document, rendering context and default style. Its Flush does nothing with the
 * visitor.
 */
using BrilaRix.PrintDoc.Visitors;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.PrintDoc
{
    public class FloatContentItemVisitorFactory : IFloatContentItemVisitorFactory
    {
        #region Methods

        public static IFloatContentItemVisitorFactory GetInstance()
        {
            return Instance;
        }

        protected FloatContentItemVisitorFactory()
        { }
        
        public IContentItemVisitor Create(Model.Document document, RenderingContext renderingContext, Model.Style defStyle)
        {
            return new FixedPositionFloatingContentItemVisitor(document, renderingContext, defStyle);
        }
        
        public void Flush(IContentItemVisitor visitor)
        {}

        #endregion

        #region Fields

        /// <summary>
        /// Created once with the class; GetInstance returns this same object.
        /// </summary>
        protected static IFloatContentItemVisitorFactory Instance = new FloatContentItemVisitorFactory();

        #endregion
    }
}
