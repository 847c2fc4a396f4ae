/*
 * Shows one page of a document through a DocPageRenderer. Setting Document or Format runs
 * OnPropertyChanged, which builds or takes a Document and calls Init for page 0. Init passes the
 * current flags to the renderer and asks for a redraw. OnRender then passes size and flags again
 * and lets the renderer draw. Errors in both paths are logged and swallowed, except an
 * OutOfMemoryException during rendering.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BrilaRix.Model;
using BrilaRix.PrintDoc.Renderers;
using BrilaRix.Runtime.Serialization;
using BrilaRix.ViewModel;
using log4net;

namespace BrilaRix.PrintDoc
{
    /// <summary>
    /// Interaction logic for DocPage.xaml
    /// </summary>
    public partial class DocPage : UserControl
    {
        /// <summary>
        /// Shared by every instance and assigned once in the static constructor.
        /// </summary>
        private static ILog AnotarLogger;


        /// <summary>
        /// These properties are registered without metadata, so they default to null or false, and
        /// their changes are seen only through the OnPropertyChanged override.
        /// </summary>
        public static readonly DependencyProperty DocumentProperty =
            DependencyProperty.Register("Document", typeof(Document), typeof(DocPage));
        public static readonly DependencyProperty FormatProperty =
            DependencyProperty.Register("Format", typeof(Format), typeof(DocPage));
        /// <summary>
        /// AutoScale and RenderAsBitmap are read only in Init and OnRender, so changing one of them
        /// alone does not redraw the page; the new value applies at the next Init or render.
        /// </summary>
        public static readonly DependencyProperty AutoScaleProperty =
            DependencyProperty.Register("AutoScale", typeof(bool), typeof(DocPage)); 

        public static readonly DependencyProperty RenderAsBitmapProperty =
            DependencyProperty.Register("RenderAsBitmap", typeof(bool), typeof(DocPage)); 

        public Document Document
        {
            get { return (Document)GetValue(DocumentProperty); }
            set { SetValue(DocumentProperty, value); }
        }

        public bool AutoScale
        {
            get { return (bool)GetValue(AutoScaleProperty); }
            set { SetValue(AutoScaleProperty, value); }
        }

        public bool RenderAsBitmap
        {
            get { return (bool)GetValue(RenderAsBitmapProperty); }
            set { SetValue(RenderAsBitmapProperty, value); }
        }

        /// <summary>
        /// Created in the constructor before InitializeComponent, so it already exists if markup
        /// sets Document or Format during initialization.
        /// </summary>
        public DocPageRenderer Renderer { get; private set; }


        static DocPage()
        {
            AnotarLogger = LogManager.GetLogger(typeof(DocPage));
        }

        public DocPage()
        {
            Renderer = new DocPageRenderer();
            InitializeComponent();
        }

        /// <summary>
        /// The page index goes straight to the renderer; property changes always ask for page 0.
        /// </summary>
        public void Init(Document document, int pageNamber)
        {
            Renderer.AutoScale = AutoScale;
            Renderer.RenderAsBitmap = RenderAsBitmap;
            Renderer.Init(document, pageNamber);
            InvalidateVisual();
        }

        /// <summary>
        /// Setting Format builds a one-page document from a serialize and deserialize copy of the
        /// format, so the preview does not share objects with the caller; a null format clears the
        /// preview.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Matches the property by its registered name string.
                if (e.Property.Name.Equals("Document"))
                {
                    var document = (Document)e.NewValue;
                    // A null Document leaves the renderer's current document and drawing in place,
                    // unlike a null Format.
                    if (document != null)
                    {
                        Init(document, 0);
                    }

                }
                else if (e.Property.Name.Equals("Format"))
                {
                    var format = (Format)e.NewValue;
                    if (format != null)
                    {

                        var deserializer = new BrilaRixSerializer();
                        format = deserializer.SerializeDeserialize(format);

                        var document = new Document { Format = format };
                        var labelsBuilder = new AlignLabelsBuilder();
                        // The one-page mode lays out labels for a single page of the copied
                        // format.
                        document.Labels = labelsBuilder.GetLabels(AlignMode.OnePage, format);
                        Init(document, 0);
                    }
                    else
                    {
                        Renderer.Document = null;
                        InvalidateVisual();
                    }

                }

                base.OnPropertyChanged(e);
            }
            catch (Exception)
            {
    
                AnotarLogger.ErrorFormat("Method: 'Void OnPropertyChanged(DependencyPropertyChangedEventArgs)'. Line: ~85. Unhandled exception on property changed: {0}", e.ToString());
               
            } 
        }

        /// <summary>
        /// Forwards to the renderer without invalidating, so the new scale shows at the next
        /// render.
        /// </summary>
        public void Scale(double x, double y)
        {

            Renderer.Scale(x, y);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            try
            {
                // The renderer takes the current size and flags on every render, because they can
                // change without Init being called.
                Renderer.Width = ActualWidth;
                Renderer.Height = ActualHeight;
                Renderer.AutoScale = AutoScale;
                Renderer.RenderAsBitmap = RenderAsBitmap;
                Renderer.Render(drawingContext);
            }catch(OutOfMemoryException)
            {
                // OutOfMemoryException is rethrown; any other exception is logged and ends this
                // render, leaving whatever had been drawn so far.
                throw;
            }
            catch (Exception exception)
            {
                AnotarLogger.ErrorFormat("Method: 'Void OnRender(DrawingContext)'. Line: ~112. Unable render doc page. Exception-> {0}", exception);
            }
        }
    }
}
