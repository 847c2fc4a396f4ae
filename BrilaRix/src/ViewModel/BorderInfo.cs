using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using BrilaRix;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.ViewModel
{
    /// <summary>
    /// Класс, описывающий состояние и поведения для формирования бордюра в превью окна для добавления нового бордюра.
    /// </summary>
    public class BorderInfo
    {
        /// <summary>
        /// Конструктор для инициализации размеров превью.
        /// </summary>
        public BorderInfo()
        {
            // The preview area is set 5 units larger than the Width/Height space used for
            // hit-testing.
            PreviewWidth = 155;
            PreviewHeight = 155;
            // Width and Height start at 150 and can be changed by setAllBorders when the corner
            // radius requires more room. getBorderSideByPoint uses them for its edge and centre
            // bands.
            Width = 150;
            Height = 150;
        }

        /// <summary>
        /// Конструктор инициализации класса <see cref="BorderInfo"/> на основе <paramref name="BorderPrototype"/>, <paramref name="ShowH"/> и <paramref name="ShowV"/>.
        /// </summary>
        /// <param name="BorderPrototype">
        /// Прототип бордюра <see cref="Border"/>. Как правило копируется из бордюра редактируемой этикетки.
        /// </param>
        /// <param name="ShowH">
        /// Состояние для <seealso cref="ShowHCenter"/>. <br/>
        /// \warning Тип передаваемого значения: <see langword="bool"/>.
        /// <item><term>Значение:</term></item>
        /// <item><description><see langword="true"/> отображать горизонтальную линию в превью.</description></item>
        /// <item><description><see langword="false"/> скрывать горизонтальную линию в превью.</description></item>
        /// <item><item><term>Тип значения:</term></item></item>
        /// <item><description><see langword="bool"/></description></item>
        /// </param>
        /// <param name="ShowV">
        /// Состояние для <seealso cref="ShowVCenter"/>. <br/>
        /// \warning Тип передаваемого значения: <see langword="bool"/>.
        /// <item><term>Значение:</term></item>
        /// <item><description><see langword="true"/> отображать вертикальную линию в превью.</description></item>
        /// <item><description><see langword="false"/> скрывать вертикальную линию в превью.</description></item>
        /// <item><item><term>Тип значения:</term></item></item>
        /// <item><description><see langword="bool"/></description></item>
        /// </param>
        public BorderInfo(Border BorderPrototype, bool ShowH, bool ShowV) : this()
        {
            // The border is stored by reference, not copied, so changes made through the dialog
            // apply directly to the object the caller passed in.
            this.BorderPrototype = BorderPrototype;
            // The inner lines are set up as shown or hidden here, but their pens stay null until
            // the view model creates them.
            ShowHCenter = ShowH;
            ShowVCenter = ShowV;
        }

        /// <summary>
        /// Объект класса <see cref="Border"/>.
        /// </summary>
        public virtual Border BorderPrototype { get; set; }
        /// <summary>
        /// Объект класса <see cref="Pen"/>, который описывает внутренюю горизонтальную черту бордюра.
        /// </summary>
        public virtual Pen HCenter { get; set; }
        /// <summary>
        /// Объект класса <see cref="Pen"/>, который описывает внутренюю вертикальную черту бордюра.
        /// </summary>
        public virtual Pen VCenter { get; set; }

        /// <summary>
        /// Высота области превью.
        /// </summary>
        public virtual float PreviewHeight { get; set; }
        /// <summary>
        /// Ширина области превью.
        /// </summary>
        public virtual float PreviewWidth { get; set; }
        /// <summary>
        /// Высота, необходимая для определения внутренней черты.
        /// </summary>
        public virtual float Height { get; set; }
        /// <summary>
        /// Ширина, необходимая для определения внутренней черты.
        /// </summary>
        public virtual float Width { get; set; }
        /// <summary>
        /// Флаг, указывающий проводится ли вертикальная внутренняя черта.
        /// </summary>
        public virtual bool ShowVCenter { get; set; }
        /// <summary>
        /// Флаг, указывающий проводится ли горизонтальная внутренняя черта.
        /// </summary>
        public virtual bool ShowHCenter { get; set; }
        /// <summary>
        /// Текущий формат документа.
        /// </summary>
        public Format CurrentFormat { get; set; }
    }
}
