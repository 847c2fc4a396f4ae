using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using BrilaRix;
using BrilaRix.Converters;
using BrilaRix.Model.LabelNs;
using System.Windows;
using System.Windows.Input;

namespace BrilaRix.ViewModel
{
    /// <summary>
    /// Класс, описывающйи модель представлению окна добавления или изменения бордюра.
    /// </summary>
    [POCOViewModel]
    public partial class BorderViewModel
    {
        #region Дополнительные переменные

        int x, y = 15; //координата x и y в превью

        ColorToIntConverter colorConverter;

        #endregion

        #region Свойства

        /// <summary>
        /// Класс описывающий информацию для формирования бордюра в превью и его характеристики.
        /// </summary>
        public virtual BorderInfo BorderInfoPrototype { get; set; }

        /// <summary>
        /// Цвет бордюра.
        /// </summary>
        public virtual int Color { get; set; }

        /// <summary>
        /// Размер бордюра.
        /// </summary>
        public virtual decimal Size { get; set; }

        /// <summary>
        /// Флаг, указывающий является ли бордюр общим.
        /// </summary>
        public virtual bool IsSetForAllSides { get; set; }

        /// <summary>
        /// Стиль бордюра.
        /// </summary>
        public virtual PenPattern Style { get; set; }

        /// <summary>
        /// Флаг, указывающий скрыть ли горизонтальную линию в превью.
        /// </summary>
        public virtual bool HideHBorder { get; set; }

        /// <summary>
        /// Флаг, указывающий скрыть ли вертикальную линию в превью.
        /// </summary>
        public virtual bool HideVBorder { get; set; }

        /// <summary>
        /// Максимальный радиус закругления.
        /// </summary>
        public virtual float MaxRadiusValue { get; set; }

        /// <summary>
        /// Максимальная толщина бордюра.
        /// </summary>
        public virtual float MaxSizeValue { get; set; }

        /// <summary>
        /// Флаг, указывающий доступно ли редактирование.
        /// </summary>
        public virtual bool IsEnabledRadius { get; set; }
        #endregion

        #region Конструкторы
        /// <summary>
        /// Инициализация модели представления окна добавления или изменения бордюра на основе <b>InBorderPrototype</b>, <b>ShowH</b> и <b>ShowV</b>.
        /// </summary>
        /// <param name="InBorderPrototype">
        /// Прототип бордюра из которой нужно брать изначальные данные. \n <seealso cref="BrilaRix.Model.LabelNs.Border"/>
        /// </param>
        /// <param name="ShowH">
        /// Состояние для <seealso cref="HideHBorder"/>. <br/>
        /// /warning Тип передаваемого значения: <see langword="bool"/>.
        /// <item><term>Значение:</term></item>
        /// <item><description><see langword="true"/> отображать горизонтальную линию в превью.</description></item>
        /// <item><description><see langword="false"/> скрывать горизонтальную линию в превью.</description></item>
        /// <item><item><term>Тип значения:</term></item></item>
        /// <item><description><see langword="bool"/></description></item>
        /// </param>
        /// <param name="ShowV">
        /// Состояние для <seealso cref="HideVBorder"/>. <br/>
        /// \warning Тип передаваемого значения: <see langword="bool"/>.
        /// <item><term>Значение:</term></item>
        /// <item><description><see langword="true"/> отображать вертикальную линию в превью.</description></item>
        /// <item><description><see langword="false"/> скрывать вертикальную линию в превью.</description></item>
        /// <item><item><term>Тип значения:</term></item></item>
        /// <item><description><see langword="bool"/></description></item>
        /// </param> 
        public BorderViewModel(Border InBorderPrototype, bool ShowH, bool ShowV) : this()
        {
            // The dialog takes "show" flags while the view model exposes "hide" flags, so both are
            // inverted here; the unchanged values still go to BorderInfo below.
            HideHBorder = !ShowH;
            HideVBorder = !ShowV;
            if (InBorderPrototype == null)
            {
                // With no prototype, all four sides are built from the defaults set by the
                // parameterless constructor: thickness 1, black, solid, no rounding.
                InBorderPrototype = new Border();
                InBorderPrototype.TopBorder = new Pen(((float)Size), Color, Style);
                InBorderPrototype.TopBorder.Thickness = ((float)Size);

                InBorderPrototype.LeftBorder = new Pen(((float)Size), Color, Style);
                InBorderPrototype.LeftBorder.Thickness = ((float)Size);

                InBorderPrototype.RightBorder = new Pen(((float)Size), Color, Style);
                InBorderPrototype.RightBorder.Thickness = ((float)Size);

                InBorderPrototype.BottomBorder = new Pen(((float)Size), Color, Style);
                InBorderPrototype.BottomBorder.Thickness = ((float)Size);

                InBorderPrototype.Radius = 0;
            }
            // BorderInfo keeps a reference to the passed Border, so later edits to its sides and
            // radius act on that same object.
            BorderInfoPrototype = new BorderInfo(InBorderPrototype, ShowH, ShowV);

            // Style and colour are read from the top side only, so this dereference requires
            // TopBorder to be non-null; the other sides are null-checked below.
            Style = BorderInfoPrototype.BorderPrototype.TopBorder.Pattern;
            Color = BorderInfoPrototype.BorderPrototype.TopBorder.Color;
            
            // Size becomes the thickest line present. For example, top 1, left 3 and a shown
            // horizontal line of 2 give Size 3.
            float MaxThinckness = BorderInfoPrototype.BorderPrototype.TopBorder.Thickness; 
            if(BorderInfoPrototype.BorderPrototype.BottomBorder != null)
            {
                if (MaxThinckness < BorderInfoPrototype.BorderPrototype.BottomBorder.Thickness)
                {
                    MaxThinckness = BorderInfoPrototype.BorderPrototype.BottomBorder.Thickness;
                }
            }

            if (BorderInfoPrototype.BorderPrototype.LeftBorder != null)
            {
                if (MaxThinckness < BorderInfoPrototype.BorderPrototype.LeftBorder.Thickness)
                {
                    MaxThinckness = BorderInfoPrototype.BorderPrototype.LeftBorder.Thickness;
                }
            }

            if (BorderInfoPrototype.BorderPrototype.RightBorder != null)
            {
                if (MaxThinckness < BorderInfoPrototype.BorderPrototype.RightBorder.Thickness)
                {
                    MaxThinckness = BorderInfoPrototype.BorderPrototype.RightBorder.Thickness; 
                }
            }

            // Inner lines count toward the maximum only when they are shown and already exist.
            if (BorderInfoPrototype.ShowHCenter && BorderInfoPrototype.HCenter != null) 
            { 
                if (MaxThinckness < BorderInfoPrototype.HCenter.Thickness) 
                {
                    MaxThinckness = BorderInfoPrototype.HCenter.Thickness;
                } 
            }
            if (BorderInfoPrototype.ShowVCenter && BorderInfoPrototype.VCenter != null)
            {
                if (MaxThinckness < BorderInfoPrototype.VCenter.Thickness)
                {
                    MaxThinckness = BorderInfoPrototype.VCenter.Thickness;
                }
            }

            // This must run before the inner lines are rebuilt, because they take their thickness
            // from Size.
            Size = (decimal)MaxThinckness;

            // Shown inner lines are replaced with new pens in the top side's colour and style at
            // the maximum thickness, so any earlier inner-line settings are discarded.
            if (BorderInfoPrototype.ShowHCenter)
            {
                BorderInfoPrototype.HCenter = new Pen(((float)Size), Color, Style);
                BorderInfoPrototype.HCenter.Thickness = ((float)Size);
            }

            if (BorderInfoPrototype.ShowVCenter)
            {
                BorderInfoPrototype.VCenter = new Pen(((float)Size), Color, Style);
                BorderInfoPrototype.VCenter.Thickness = ((float)Size);
            }

            // Raised explicitly because the preview binds to BorderInfoPrototype, and its contents
            // were changed after it was assigned.
            this.RaisePropertyChanged(x => x.BorderInfoPrototype);
        }

        /// <summary>
        /// Конструктор инициализации полей и свойств.
        /// </summary>
        public BorderViewModel()
        {
            // These defaults are in place before the prototype constructor runs, because that
            // constructor chains to this one and builds a missing prototype from them.
            Size = 1;
            IsEnabledRadius = true;
            BorderInfoPrototype = new BorderInfo();
            colorConverter = new ColorToIntConverter();
            // Black is stored as the int form that ColorToIntConverter produces, which is the form
            // the Color property uses.
            Color = ((int)colorConverter.ConvertBack(System.Windows.Media.Colors.Black, null, null, null));
            Style = PenPattern.Solid;
            BorderInfoPrototype.ShowHCenter = false;
            BorderInfoPrototype.ShowVCenter = false;
        }
        #endregion

        #region Обработчики событий
        /// <summary>
        /// Обработчик события нажатия на какую-либо часть превью бордюра. (В зависимости от места клика изменяется выбранная сторона бордюра).
        /// </summary>
        /// <param name="args">
        /// Класс содержащий информацию о событии MouseButtonEventArgs.
        /// </param>
        public void ClickedPreview(MouseButtonEventArgs args)
        {
            var source = args.Source as IInputElement;
            // The position is measured relative to the clicked element, so it is in the same
            // coordinates that getBorderSideByPoint compares with Width and Height.
            var position = args.GetPosition(source);                            //Проверям на какой элемент было совершенно нажатие.
            BorderSide side = getBorderSideByPoint(position);

            // Selecting an outer side clears the rounding. Inner lines leave the radius as it is.
            if (side != BorderSide.VCenter && side != BorderSide.HCenter)       //Если сторона бордюра не является внутренней чертой, то закругление бордюра обнуляется.
            {
                BorderInfoPrototype.BorderPrototype.Radius = 0;
            }

            SetBorder(side);                                                    //Устанавливаем сторону.
        }

        /// <summary>
        /// Обработчик события выбора или снятия выбора радиуса закругления.
        /// </summary>
        public void ChangeBorderRadius()
        {
            // This check compares Radius with zero, so a radius of zero also passes. All four
            // outer sides are cleared and rebuilt, while the inner lines are left unchanged.
            if (BorderInfoPrototype.BorderPrototype.Radius >= 0 && IsEnabledRadius)                 //Если радиус закругления задан и доступен, то все стороны бордюра обнуляются и устанавливаются заново.
            {
                BorderInfoPrototype.BorderPrototype.TopBorder = null;
                BorderInfoPrototype.BorderPrototype.LeftBorder = null;
                BorderInfoPrototype.BorderPrototype.RightBorder = null;
                BorderInfoPrototype.BorderPrototype.BottomBorder = null;
                SetBorder(BorderSide.Top);
                SetBorder(BorderSide.Bottom);
                SetBorder(BorderSide.Left);
                SetBorder(BorderSide.Right);

            }
        }
        #endregion
        #region Методы
        /// <summary>
        /// Метод опредиляющий какая сторона будет выбранной для бордюра на основе точки, где было совершено нажатие.
        /// </summary>
        /// <param name="p">Координаты нажатия на превью этикетки.</param>
        /// <returns>
        /// Выбранную сторону бордюра. <seealso cref="BorderSide"/>.
        /// </returns>
        private BorderSide getBorderSideByPoint(Point p)
        {
            // Hit-testing works in the Width/Height space, not in the PreviewWidth/PreviewHeight
            // space. Each edge has a band 10 units deep.
            float h = BorderInfoPrototype.Height;
            float w = BorderInfoPrototype.Width;
            float offset = 10;
            // Left and right take precedence along the sides, but the corner squares belong to Top
            // or Bottom. For example, with h = 150, a click at (5, 5) returns Top.
            if (p.X < offset && p.Y > offset && p.Y < (h - offset)) { return BorderSide.Left; }

            if (p.X > (w - offset) && p.Y > offset && p.Y < (h - offset)) { return BorderSide.Right; }

            if (p.Y < offset) { return BorderSide.Top; }

            if (p.Y > (h - offset)) { return BorderSide.Bottom; }

            // The inner-line bands are 10 units wide and centred on the midline. With h = 150, the
            // horizontal line accepts clicks where 70 < Y < 80, and only when that line is shown.
            if (BorderInfoPrototype.ShowHCenter && (p.X > (offset) && p.X < (w - offset)) && (p.Y > ((h / 2) - (offset / 2)) && p.Y < ((h / 2) + (offset / 2)))) { return BorderSide.HCenter; }

            if (BorderInfoPrototype.ShowVCenter && (p.Y > offset && p.Y < (h - offset)) && (p.X > ((w / 2) - (offset / 2)) && p.X < ((w / 2) + (offset / 2)))) { return BorderSide.VCenter; }
            // A click that falls exactly on a band boundary matches no comparison and also ends
            // here, because every test is strict.
            return BorderSide.None;
        }
        /// <summary>
        /// Устанавливает все стороны бордюра, если выбран <seealso cref="IsSetForAllSides"/>.
        /// </summary>
        public void SetForAllParties()
        {
            if (IsSetForAllSides)
            {
                setAllBorders();
            }
        }
        /// <summary>
        /// Сбрасывит все настройки для бордюра.
        /// </summary>
        public void Delete()
        {
            // Size is set to 0 here, whereas SetAll raises a size of 0 or less to 1 before
            // applying.
            Size = 0;
            BorderInfoPrototype.BorderPrototype.Radius = 0;
            Style = PenPattern.Solid;
            Color = ((int)colorConverter.ConvertBack(System.Windows.Media.Colors.Black, null, null, null));
            // Every outer side and inner line is rebuilt, so after a reset the whole border
            // matches the reset values.
            setAllBorders();
        }
        /// <summary>
        /// Обработчик изменения флага <see cref="IsSetForAllSides"/>.
        /// </summary>
        public void CheckForAllSides()
        {
            SetForAllParties();
        }
        /// <summary>
        /// Устанавливает значение для верхней стороны для бордюра.
        /// </summary>
        public void SetTopBorder()
        {
            // Selecting an individual outer side always clears the rounding first.
            BorderInfoPrototype.BorderPrototype.Radius = 0;
            SetBorder(BorderSide.Top);
        }
        /// <summary>
        /// Устанавливает значение для нижней стороны для бордюра.
        /// </summary>
        public void SetBottomBorder()
        {
            BorderInfoPrototype.BorderPrototype.Radius = 0;
            SetBorder(BorderSide.Bottom);
        }
        /// <summary>
        /// Устанавливает значение для левой стороны для бордюра.
        /// </summary>
        public void SetLeftBorder()
        {
            BorderInfoPrototype.BorderPrototype.Radius = 0;
            SetBorder(BorderSide.Left);
        }
        /// <summary>
        /// Устанавливает значение для правой стороны для бордюра.
        /// </summary>
        public void SetRightBorder()
        {
            BorderInfoPrototype.BorderPrototype.Radius = 0;
            SetBorder(BorderSide.Right);
        }

        /// <summary>
        /// Устанавливает значение для горизонтальной внутренней черты.
        /// </summary>
        public void SetHBorder()
        {
            SetBorder(BorderSide.HCenter);
        }

        /// <summary>
        /// Устанавливает значение для вертикальной внутренней черты.
        /// </summary>
        public void SetVBorder()
        {
            SetBorder(BorderSide.VCenter);
        }

        /// <summary>
        /// Устанавливает значение для всех сторон бордюра.
        /// </summary>
        public void SetAll()
        {
            // A size of zero or less would apply an invisible border to every side, so it is
            // raised to 1 before applying.
            if (Size <= 0)          //Проверка на 0
            {
                Size = 1;
            }

            setAllBorders();
        }
        /// <summary>
        /// Устанавливает общие свойства для бордюра.
        /// </summary>
        private void setAllBorders()
        {
            // Every pen is cleared first so that each one is rebuilt from the current Size, Color
            // and Style, rather than keeping its old settings.
            BorderInfoPrototype.BorderPrototype.TopBorder = null;
            BorderInfoPrototype.BorderPrototype.LeftBorder = null;
            BorderInfoPrototype.BorderPrototype.RightBorder = null;
            BorderInfoPrototype.BorderPrototype.BottomBorder = null;
            BorderInfoPrototype.HCenter = null;
            BorderInfoPrototype.VCenter = null;

            // The hit-test height is enlarged to twice the radius when the radius would not fit in
            // it; otherwise it is set back to 150.
            if (BorderInfoPrototype.BorderPrototype.Radius > (BorderInfoPrototype.Height / 2))
            {
                BorderInfoPrototype.Height = BorderInfoPrototype.BorderPrototype.Radius * 2;
            }
            else
            {
                BorderInfoPrototype.Height = 150;
            }

            // The same rule is applied to the width when the radius would not fit in it.
            if (BorderInfoPrototype.BorderPrototype.Radius > (BorderInfoPrototype.Width / 2))
            {
                BorderInfoPrototype.Width = BorderInfoPrototype.BorderPrototype.Radius * 2;
            }
            else
            {
                BorderInfoPrototype.Width = 150;
            }

            SetBorder(BorderSide.Top);
            SetBorder(BorderSide.Bottom);
            SetBorder(BorderSide.Left);
            SetBorder(BorderSide.Right);
            // The inner lines are included as well, so whether they appear is left to the shown
            // flags that SetBorder reads.
            SetBorder(BorderSide.HCenter);
            SetBorder(BorderSide.VCenter);
        }
        /// <summary>
        /// Сбрасывает бордюр.
        /// </summary>
        public void SetNoneBorder()
        {
            Delete();
        }
        #endregion
    }
}
