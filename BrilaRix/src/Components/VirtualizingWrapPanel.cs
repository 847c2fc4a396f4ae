/*
 * Lays out items in lines that wrap at the available width (Horizontal) or height (Vertical), and
 * acts as its own IScrollInfo. It creates containers only for items whose computed rectangle
 * overlaps the scrolled view. MeasureOverride walks every item index and estimates or measures its
 * size. It records each unscrolled rectangle in containerLayouts, creates visible containers
 * through a per-pass ChildGenerator, then removes containers outside the generated index range.
 * ArrangeOverride places each realized child at its stored rectangle shifted by the scroll offset.
 * All scroll commands and MakeVisible go through SetHorizontalOffset/SetVerticalOffset, which
 * clamp against the last measured extent and request a new measure.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace BrilaRix.Components
{
    public class VirtualizingWrapPanel : VirtualizingPanel, IScrollInfo
    {

        /// <summary>
        /// 子アイテムのサイズ設定
        /// </summary>
        public static readonly DependencyProperty ItemWidthProperty = DependencyProperty.Register(
            "ItemWidth", typeof(double), typeof(VirtualizingWrapPanel),
            new FrameworkPropertyMetadata(
                double.NaN, FrameworkPropertyMetadataOptions.AffectsMeasure
            ), IsWidthHeightValid
        );

        /// <summary>
        /// NaN, the default, leaves each item's width to its own measurement. A number becomes
        /// every item's width, both as the measure constraint and in ContainerSizeForIndex, even
        /// when the measured width differs. AffectsMeasure makes any change redo the whole layout.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
        [System.ComponentModel.Category("共通")]
        public double ItemWidth
        {
            get { return (double)this.GetValue(ItemWidthProperty); }
            set { this.SetValue(ItemWidthProperty, value); }
        }


        public static readonly DependencyProperty ItemHeightProperty = DependencyProperty.Register(
            "ItemHeight", typeof(double), typeof(VirtualizingWrapPanel),
            new FrameworkPropertyMetadata(
                double.NaN, FrameworkPropertyMetadataOptions.AffectsMeasure
            ), IsWidthHeightValid
        );

        /// <summary>
        /// Works like ItemWidth on the vertical axis. NaN lets each item's own height decide the
        /// size of its row or column.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
        [System.ComponentModel.Category("共通")]
        public double ItemHeight
        {
            get { return (double)this.GetValue(ItemHeightProperty); }
            set { this.SetValue(ItemHeightProperty, value); }
        }

        /// <summary>
        /// 子アイテムのサイズ設定に使用できる値であることを確認する
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static bool IsWidthHeightValid(object value)
        {
            double d = (double)value;
            // Accepts NaN or a finite value of zero or more. For example, -1 or PositiveInfinity
            // fail this check, so WPF rejects the assignment with an ArgumentException.
            return double.IsNaN(d) || ((d >= 0.0) && !double.IsPositiveInfinity(d));
        }

        /// <summary>
        /// 表示方向設定
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            WrapPanel.OrientationProperty.AddOwner(typeof(VirtualizingWrapPanel),
                new FrameworkPropertyMetadata(Orientation.Horizontal, FrameworkPropertyMetadataOptions.AffectsMeasure, OnOrientationChanged));

        /// <summary>
        /// Horizontal fills rows left to right and wraps downward. Vertical fills columns top to
        /// bottom and wraps to the right.
        /// </summary>
        [System.ComponentModel.Category("共通")]
        public Orientation Orientation
        {
            get { return (Orientation)this.GetValue(OrientationProperty); }
            set { this.SetValue(OrientationProperty, value); }
        }

        private static void OnOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var vwp = d as VirtualizingWrapPanel;
            // After the change the layout runs along the other axis, so the old scroll position no
            // longer matches the content. The offset returns to the origin before the new measure.
            vwp.offset = new Point();
            vwp.InvalidateMeasure();
        }

        /// <summary>
        /// サムネイル部品の配置計算をするメソッド
        /// </summary>
        /// <param name="availableSize"></param>
        /// <returns></returns>
        /// <remarks>
        /// GetOrCreateChild と CleanupChildren 中で子コントロールの初期化とページングを実施する
        /// コントロール全体を計算してページングしていないので、表示物が多いとレイアウトの計算に時間がかかる
        /// ページングをしているのでスクロール描画に応じて何度も計算が走ることになるのでパフォーマンスは宜しくない
        /// </remarks>
        protected override Size MeasureOverride(Size availableSize)
        {
            // Rectangles are rebuilt from scratch on every pass, so entries for removed indices or
            // an old orientation do not survive. ArrangeOverride and MakeVisible read only what
            // this pass stores.
            containerLayouts.Clear();

            //ItemsSource に Size.Empty を URI 型などの場合に指定すると 0, 0 で表示される問題の回避
            bool noWidth = double.IsNaN(this.ItemWidth);
            bool noHeight = double.IsNaN(this.ItemHeight);
            // An unset dimension becomes infinity, so the child measures to its natural size in
            // that direction. A set one constrains it.
            var itemSize = new Size(noWidth ? double.PositiveInfinity : this.ItemWidth, noHeight ? double.PositiveInfinity : this.ItemHeight);
            bool toHorizontical = (this.Orientation == Orientation.Horizontal);//横に配置するかどうか

            // When an ItemsControl hosts the panel, the loop covers all of its items, not just
            // realized containers. Otherwise it covers the panel's own children.
            int childCount = this.InternalChildren.Count;
            var refThis = ItemsControl.GetItemsOwner(this);
            if (refThis != null)
            {
                childCount = refThis.Items.Count;
            }

            var generator = new ChildGenerator(this);
            //配置された子コントロールのサイズ取得用変数
            double primaryPos = 0.0;
            double secondaryPos = 0.0;
            var lineSize = new Size();
            var panelSize = new Size();
            // Example, Horizontal, available width 100, three 40x30 items. Item 0 goes to (0,0).
            // Item 1 goes to (40,0), since 40+40 <= 100. Item 2 would reach 120, so it wraps to
            // (0,30). The final panel size is 80x60.
            for (int i = 0; i < childCount; i++)
            {
                //子コントロールのサイズ取得
                var childSize = ContainerSizeForIndex(i);

                //子コントロールを含んだ時に画面をオーバーするならば改行する
                bool wrapLine = (toHorizontical ? lineSize.Width + childSize.Width > availableSize.Width
                                        : lineSize.Height + childSize.Height > availableSize.Height);
                // A wrap moves to the start of the next line. In Horizontal mode X returns to 0
                // and Y steps down by the finished row's height. In Vertical mode X steps right by
                // the finished column's width and Y returns to 0. An item larger than the
                // available size triggers this even on an empty line, where the step is zero.
                if (wrapLine)
                {
                    primaryPos = toHorizontical ? 0 : primaryPos + lineSize.Width;
                    secondaryPos = (toHorizontical ? secondaryPos + lineSize.Height : 0);
                }

                //上記で子コントロールを含んだ配置サイズを計算 lineSize
                //子コントロールの配置位置
                var layout = new Rect(primaryPos, secondaryPos, childSize.Width, childSize.Height);

                //表示範囲内に配置されるなら子コントロールの初期化
                Rect viewRect = new Rect(this.offset, availableSize);
                // viewRect uses offset in the same unscrolled coordinates as layout, so this picks
                // the items inside the scrolled window. The position and the wrap decision were
                // made with the size known before measuring.
                if (layout.IntersectsWith(viewRect))
                {
                    var element = generator.GetOrCreateChild(i);
                    if (element != null)
                    {
                        element.Measure(itemSize);
                    }
                    // Re-reads the size so the stored rectangle and the line totals use the
                    // measured DesiredSize rather than the earlier estimate. ItemWidth and
                    // ItemHeight still take precedence.
                    childSize = this.ContainerSizeForIndex(i);
                }

                //配置位置情報の登録
                containerLayouts[i] = new Rect(primaryPos, secondaryPos, childSize.Width, childSize.Height);

                //子コントロールを含んだ時に画面をオーバーするならば改行する
                if (wrapLine)
                {
                    //配置開始位置から子コントロールを含んだレイアウトサイズをパネルのサイズに反映
                    panelSize.Width = toHorizontical ? Math.Max(lineSize.Width, panelSize.Width) : panelSize.Width + lineSize.Width;
                    panelSize.Height = toHorizontical ? panelSize.Height + lineSize.Height : Math.Max(lineSize.Height, panelSize.Height);

                    //改行するので lineSize を初期化
                    lineSize = childSize;

                    //子コントロールのサイズ初期化後に子コントロールが表示できる最大サイズを超えているならば単一で次行にする
                    if ((toHorizontical ? childSize.Width > availableSize.Width : childSize.Height > availableSize.Height))
                    {
                        // The new item alone exceeds the available size, so it is counted into the
                        // panel as a line of its own and lineSize is emptied. The next item then
                        // starts a fresh line instead of sharing this one.
                        panelSize.Width = toHorizontical ? Math.Max(childSize.Width, panelSize.Width) : panelSize.Width + childSize.Width;
                        panelSize.Height = toHorizontical ? panelSize.Height + childSize.Height : Math.Max(childSize.Height, panelSize.Height);
                        lineSize = new Size();
                    }
                }
                else
                {
                    //次の子コントロールを含むサイズの計算
                    lineSize.Width = toHorizontical ? lineSize.Width + childSize.Width : Math.Max(childSize.Width, lineSize.Width);
                    lineSize.Height = toHorizontical ? Math.Max(childSize.Height, lineSize.Height) : lineSize.Height + childSize.Height;
                }

                //次の配置位置の設定
                primaryPos = toHorizontical ? lineSize.Width : panelSize.Width;
                // In Horizontal mode the next position is X = the current row's width and Y = the
                // total height of finished rows. In Vertical mode it is X = the total width of
                // finished columns and Y = the current column's height.
                secondaryPos = toHorizontical ? panelSize.Height : lineSize.Height;
            }

            // No wrap follows the last line, so it is folded into the panel size here. With no
            // items both sizes stay 0.
            panelSize.Width = toHorizontical ? Math.Max(lineSize.Width, panelSize.Width) : panelSize.Width + lineSize.Width;
            panelSize.Height = toHorizontical ? panelSize.Height + lineSize.Height : Math.Max(lineSize.Height, panelSize.Height);

            // extent is the whole content size and viewport the size the parent offered. The
            // scroll properties and offset clamping read these until the next measure.
            this.extent = panelSize;
            this.viewport = availableSize;

            // Cleanup runs after the loop, once the range of generated indices is known. Dispose
            // then ends the generation batch opened by StartAt.
            generator.CleanupChildren();
            generator.Dispose();
            if (this.ScrollOwner != null)
            {
                // Lets the ScrollViewer pick up the new extent and viewport for its scroll bars.
                this.ScrollOwner.InvalidateScrollInfo();
            }

            // Returns the full content size, which may exceed availableSize; scrolling covers the
            // difference.
            return panelSize;
        }

        /// <summary>
        /// 子コントロールの再配置
        /// </summary>
        /// <param name="finalSize"></param>
        /// <returns></returns>
        protected override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize)
        {
            // Only realized children are arranged. Each one's item index is looked up and its
            // rectangle from the last measure reused.
            foreach (UIElement child in this.InternalChildren)
            {
                var generator = ItemContainerGenerator as ItemContainerGenerator;

                // Uses the generator's item index when one exists, because once items are
                // virtualized a child's position differs from its item index. Otherwise it uses
                // the child's position in the panel.
                int index = generator != null ? generator.IndexFromContainer(child) : this.InternalChildren.IndexOf(child);

                // A child with no rectangle from the last measure is left unarranged.
                if (this.containerLayouts.ContainsKey(index))
                {
                    Rect rect = this.containerLayouts[index];
                    // Moves from content coordinates into the visible window. With offset (0,90),
                    // an item stored at Y=150 is drawn at Y=60.
                    rect.Offset(this.offset.X * -1.0, this.offset.Y * -1.0);
                    child.Arrange(rect);
                }
            }
            return finalSize;
        }

        //MEASURE END 
        private Size ContainerSizeForIndex(int index)
        {
            // Size lookup order: a validly measured element, then its explicit Width/Height (when
            // both are set), then the saved rectangle, then the last size returned.
            var result = new Func<int, Size>(idx =>
            {
                UIElement item = null;
                var itemsControl = ItemsControl.GetItemsOwner(this);
                var generator = ItemContainerGenerator as ItemContainerGenerator;

                // Without an ItemsControl owner or a concrete ItemContainerGenerator, indices
                // refer directly to the panel's children.
                if (itemsControl == null || generator == null)
                {
                    if (this.InternalChildren.Count > idx)
                    {
                        item = this.InternalChildren[idx];
                    }
                }
                else
                {
                    if (generator.ContainerFromIndex(idx) != null)
                    {
                        item = generator.ContainerFromIndex(idx) as UIElement;
                    }
                    else if (itemsControl.Items.Count > idx)
                    {
                        // For an index with no container, the entry in Items is used only when it
                        // is itself a UIElement; data objects give null here.
                        item = itemsControl.Items[idx] as UIElement;
                    }
                }

                if (item != null)
                {
                    // アイテムが有効ならそのサイズを
                    if (item.IsMeasureValid)
                    {
                        return item.DesiredSize;
                    }

                    // そうでなければ要素に設定されたサイズを返す
                    var frame = item as FrameworkElement;
                    if (frame != null && !double.IsNaN(frame.Width) && !double.IsNaN(frame.Height))
                    {
                        return new Size(frame.Width, frame.Height);
                    }
                }

                // 保存していたデータがあればそれを返す
                if (this.containerLayouts.ContainsKey(idx))
                {
                    return this.containerLayouts[idx].Size;
                }

                // 保存データがなければ最後に参照したサイズを代替として返す
                return this.prevSize;
            })(index);

            // A set ItemWidth or ItemHeight replaces the found size on that axis. For example,
            // ItemWidth 100 with ItemHeight NaN and a 16x16 fallback gives 100x16.
            if (!double.IsNaN(this.ItemWidth))
            {
                result.Width = this.ItemWidth;
            }
            if (!double.IsNaN(this.ItemHeight))
            {
                result.Height = this.ItemHeight;
            }

            // The result is kept in prevSize. An item with no container and no other size source
            // therefore takes the size computed by the call just before it; before any call has
            // run, that is 16x16.
            return (this.prevSize = result);
        }


        protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    // Removed, replaced or moved items lose their realized containers at the
                    // reported generator position and count. Add and Reset are not handled here.
                    RemoveInternalChildRange(args.Position.Index, args.ItemUICount);
                    break;
            }
        }

        /// <summary>
        /// 配置方法の保持
        /// </summary>
        private Dictionary<int, Rect> containerLayouts = new Dictionary<int, Rect>();

        /// <summary>
        /// 子コントロールの縦横最大値
        /// </summary>
        private Size extent = new Size();

        /// <summary>
        /// 子コントロールが表示できる最大値
        /// </summary>
        private Size viewport = new Size();

        /// <summary>
        /// 子コントロールが表示できる最大値以上の時にコントロールを表示するための現在位置
        /// </summary>
        private Point offset = new Point();

        /// <summary>
        /// 最後に参照した子コントロールのサイズ
        /// </summary>
        private Size prevSize = new Size(16, 16);

        #region IScrollInfo Implements
        /// <summary>
        /// These read-only values give the ScrollViewer the extent, viewport and offset as of the
        /// last measure or offset change.
        /// </summary>
        public double ExtentHeight
        {
            get { return this.extent.Height; }
        }

        public double ExtentWidth
        {
            get { return this.extent.Width; }
        }

        public double ViewportHeight
        {
            get { return this.viewport.Height; }
        }

        public double ViewportWidth
        {
            get { return this.viewport.Width; }
        }

        public double HorizontalOffset
        {
            get { return this.offset.X; }
        }

        public double VerticalOffset
        {
            get { return this.offset.Y; }
        }
        /// <summary>
        /// Set by a hosting ScrollViewer and null otherwise, so each notification checks it first.
        /// </summary>
        public ScrollViewer ScrollOwner { get; set; }
        public bool CanHorizontallyScroll { get; set; }
        public bool CanVerticallyScroll { get; set; }

        /// <summary>
        /// Line moves step by the system scroll-bar size and page moves by one viewport. Wheel
        /// moves step by scroll-bar size times the system wheel line count. All go through the
        /// clamping setters.
        /// </summary>
        public void LineUp()
        {
            SetVerticalOffset(VerticalOffset - SystemParameters.ScrollHeight);
        }

        public void LineDown()
        {
            SetVerticalOffset(VerticalOffset + SystemParameters.ScrollHeight);
        }

        public void LineLeft()
        {
            SetHorizontalOffset(HorizontalOffset - SystemParameters.ScrollWidth);
        }

        public void LineRight()
        {
            SetHorizontalOffset(HorizontalOffset + SystemParameters.ScrollWidth);
        }

        public void PageUp()
        {
            SetVerticalOffset(VerticalOffset - viewport.Height);
        }

        public void PageDown()
        {
            SetVerticalOffset(VerticalOffset + viewport.Height);
        }

        public void PageLeft()
        {
            SetHorizontalOffset(HorizontalOffset - viewport.Width);
        }

        public void PageRight()
        {
            SetHorizontalOffset(HorizontalOffset + viewport.Width);
        }

        public void MouseWheelUp()
        {
            SetVerticalOffset(VerticalOffset - SystemParameters.ScrollHeight * SystemParameters.WheelScrollLines);
        }

        public void MouseWheelDown()
        {
            SetVerticalOffset(VerticalOffset + SystemParameters.ScrollHeight * SystemParameters.WheelScrollLines);
        }

        public void MouseWheelLeft()
        {
            SetHorizontalOffset(HorizontalOffset - SystemParameters.ScrollWidth * SystemParameters.WheelScrollLines);
        }

        public void MouseWheelRight()
        {
            SetHorizontalOffset(HorizontalOffset + SystemParameters.ScrollWidth * SystemParameters.WheelScrollLines);
        }

        /// <summary>
        /// Scrolls so the item's stored rectangle lies inside the viewport. Returns that rectangle
        /// in content coordinates, clipped to the viewport size. Returns Rect.Empty when the item
        /// has no index or no stored rectangle.
        /// </summary>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            int index = this.InternalChildren.IndexOf(visual as UIElement);
            var generator = this.ItemContainerGenerator;
            if (generator != null)
            {
                GeneratorPosition position = new GeneratorPosition(index, 0);
                // Turns the child's position in the panel into an item index, because the stored
                // rectangles are keyed by item index.
                index = generator.IndexFromGeneratorPosition(position);
            }
            if (index < 0)
            {
                return Rect.Empty;
            }
            else
            {
                if (!this.containerLayouts.ContainsKey(index))
                {
                    return Rect.Empty;
                }
                Rect itemRect = this.containerLayouts[index];
                // The far-edge check runs before the near-edge check, so an item larger than the
                // viewport ends with its left or top edge aligned. Example: viewport width 100,
                // item at X=200 with width 150 and enough extent. The first check sets 250, then
                // the second sets 200.
                if (HorizontalOffset + ViewportWidth < itemRect.X + itemRect.Width)
                {
                    SetHorizontalOffset(itemRect.X + itemRect.Width - ViewportWidth);
                }
                if (itemRect.X < HorizontalOffset)
                {
                    SetHorizontalOffset(itemRect.X);
                }
                if (VerticalOffset + ViewportHeight < itemRect.Y + itemRect.Height)
                {
                    SetVerticalOffset(itemRect.Y + itemRect.Height - ViewportHeight);
                }
                if (itemRect.Y < VerticalOffset)
                {
                    SetVerticalOffset(itemRect.Y);
                }

                // The returned size is capped to the viewport: a 150-wide item in a 100-wide
                // viewport reports width 100.
                itemRect.Width = Math.Min(ViewportWidth, itemRect.Width);
                itemRect.Height = Math.Min(ViewportHeight, itemRect.Height);
                return itemRect;
            }
        }
        #endregion

        /// <summary>
        /// Clamps to between 0 and ExtentWidth - ViewportWidth, and to 0 when the content fits. For
        /// example, extent 500, viewport 200 and a request of 400 give 300. The new measure
        /// re-realizes containers, since realization depends on the offset.
        /// </summary>
        public void SetHorizontalOffset(double offset)
        {
            if (offset < 0 || this.ViewportWidth >= this.ExtentWidth)
            {
                offset = 0;
            }
            else if ((offset + this.ViewportWidth) >= this.ExtentWidth)
            {
                offset = this.ExtentWidth - this.ViewportWidth;
            }

            this.offset.X = offset;

            if (this.ScrollOwner != null)
            {
                this.ScrollOwner.InvalidateScrollInfo();
            }

            this.InvalidateMeasure();
        }

        /// <summary>
        /// Same clamping on the vertical axis against ExtentHeight and ViewportHeight.
        /// </summary>
        public void SetVerticalOffset(double offset)
        {
            if (offset < 0 || this.ViewportHeight >= this.ExtentHeight)
            {
                offset = 0;
            }
            else if ((offset + this.ViewportHeight) >= this.ExtentHeight)
            {
                offset = this.ExtentHeight - this.ViewportHeight;
            }

            this.offset.Y = offset;

            if (this.ScrollOwner != null)
            {
                this.ScrollOwner.InvalidateScrollInfo();
            }

            this.InvalidateMeasure();
        }

        /// <summary>
        /// Lives for one measure pass. It opens at most one forward generation batch, starting at
        /// the first visible index, and inserts newly realized containers into the panel.
        /// Afterwards it removes containers outside the index range generated in that pass.
        /// </summary>
        private class ChildGenerator : IDisposable
        {
            private VirtualizingWrapPanel owner;
            private IItemContainerGenerator generator;
            private IDisposable generatorTracker;
            /// <summary>
            /// Inclusive range of item indices generated this pass; CleanupChildren keeps
            /// containers only within it. If nothing is generated, both stay 0, so only item 0's
            /// container can survive.
            /// </summary>
            private int firstGeneratedIndex;
            private int lastGeneratedIndex;
            /// <summary>
            /// Position in InternalChildren where the next newly realized container is inserted.
            /// </summary>
            private int currentGenerateIndex;

            public ChildGenerator(VirtualizingWrapPanel owner)
            {
                this.owner = owner;

                var childCount = owner.InternalChildren.Count;
                this.generator = owner.ItemContainerGenerator;
            }

            ~ChildGenerator()
            {
                this.Dispose();
            }

            #region IDisposable Members

            /// <summary>
            /// Ends the generation batch if BeginGenerate opened one; with no visible item there is
            /// nothing to end.
            /// </summary>
            public void Dispose()
            {
                if (this.generatorTracker != null)
                {
                    this.generatorTracker.Dispose();
                }
            }

            #endregion

            private void BeginGenerate(int index)
            {
                this.firstGeneratedIndex = index;
                GeneratorPosition position = this.generator.GeneratorPositionFromIndex(index);
                // GeneratorPositionFromIndex gives the nearest realized child and an offset from
                // it. Offset 0 means the item already sits at that child; otherwise its container
                // belongs just after it. Example: realized items 3, 4 and 7 at children 0 to 2.
                // Item 5 maps to (1,1), so insertion starts at child 2.
                this.currentGenerateIndex = position.Offset == 0 ? position.Index : position.Index + 1;
                // The true argument lets generation start at an already realized item, so the
                // first GenerateNext returns this index's container either way.
                this.generatorTracker = this.generator.StartAt(position, GeneratorDirection.Forward, true);
            }

            public UIElement GetOrCreateChild(int index)
            {
                // With no generator, the panel's own child at that position is returned and
                // nothing is created.
                if (this.generator == null)
                {
                    return this.owner.InternalChildren[index];
                }

                if (this.generatorTracker == null)
                {
                    this.BeginGenerate(index);
                }

                bool isNewlyRealized;
                // GenerateNext moves one item forward per call from where BeginGenerate started.
                // The returned container matches index only when calls come for consecutive
                // indices.
                var child = this.generator.GenerateNext(out isNewlyRealized) as UIElement;

                if (isNewlyRealized)
                {
                    // A newly realized container has no place in the panel yet, so it is appended
                    // at the end or inserted at the tracked position. An existing container stays
                    // where it is.
                    if (this.currentGenerateIndex >= this.owner.InternalChildren.Count)
                    {
                        this.owner.AddInternalChild(child);
                    }
                    else
                    {
                        this.owner.InsertInternalChild(this.currentGenerateIndex, child);
                    }

                    // Readies the new container for its item through the generator before the
                    // caller measures it.
                    this.generator.PrepareItemContainer(child);
                }

                this.lastGeneratedIndex = index;
                // Advances even for already realized items, which keeps the insertion position in
                // step with the generator.
                this.currentGenerateIndex++;
                return child;
            }

            public void CleanupChildren()
            {
                if (this.generator == null)
                {
                    return;
                }

                // page out virtualized items
                for (int i = this.owner.InternalChildren.Count - 1; i >= 0; --i)
                {
                    // Children are visited from last to first, so removing child i does not shift
                    // the positions of children still to be checked. Each position is mapped back
                    // to its item index.
                    GeneratorPosition itemPos = new GeneratorPosition(i, 0);
                    int itemIndex = this.generator.IndexFromGeneratorPosition(itemPos);

                    if ((itemIndex < this.firstGeneratedIndex) || (itemIndex > this.lastGeneratedIndex))
                    {
                        // The generator releases the container and the panel detaches it at the
                        // same position, keeping both lists aligned.
                        this.generator.Remove(itemPos, 1);
                        this.owner.RemoveInternalChildRange(i, 1);
                    }
                }
            }
        }
    }
}
