/*
 * Draws a semi-transparent copy of a dragged element on its adorner layer and moves it to follow
 * the pointer. The constructor paints the element into one rectangle through a VisualBrush.
 * Callers then pass new positions to UpdatePosition, which asks the layer to refresh, so that
 * GetDesiredTransform shifts the copy to that point plus a small offset. The adorner must be added
 * to an AdornerLayer for the updates to appear.
 */
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;

namespace CALRIVEX.control.GUI.LPanel
{
    /// <summary>
    /// ドラッグ＆ドロップ処理の際に
    /// マウスにくっついてくるドラッグアイテムを表示する半透明のコントロールです
    /// </summary>
    public class DraggingAdorner : Adorner
    {
        private VisualCollection _visualChildren = null;
        private Point _firstPos;
        private Point _latestPos;

        /// <summary>
        /// 引数で表示するアダーナの元要素と、
        /// 不透明度を指定します。
        /// </summary>
        /// <param name="start">アダーナが表示開始される時のポイント座標</param>
        public DraggingAdorner(UIElement dragElement, double opacity, Point start) : base(dragElement)
        {
            // The collection is parented to this adorner; VisualChildrenCount and GetVisualChild
            // expose it so the rectangle is rendered and arranged.
            _visualChildren = new VisualCollection(this);

            _firstPos = start;

            // ブラシを作り、不透明度を設定します
            var brush = new VisualBrush(dragElement);
            brush.Opacity = opacity;

            // ドラッグ表示用の矩形を作り、ブラシを貼ります。
            var bounds = VisualTreeHelper.GetDescendantBounds(dragElement);
            var rect = new Rectangle()
            {
                Width = bounds.Width,
                Height = bounds.Height,
                Fill = brush
            };
            this._visualChildren.Add(rect);
        }

        /// <summary>
        /// コントロールの位置を決めます
        /// </summary>
        public void UpdatePosition(Point pos)
        {
            // The position is only stored here; if the adorner is not yet in a layer, it is
            // applied at the next layer update.
            this._latestPos = pos;
            var adornerLayer = this.Parent as AdornerLayer;

            if (adornerLayer != null)
                adornerLayer.Update(this.AdornedElement);
        }


        /// <summary>
        /// 位置決めの実行。引数で与えられた終了間際の大きさで配置調整
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (Visual child in _visualChildren)
            {
                UIElement element = child as UIElement;
                if (element != null)
                    element.Arrange(new Rect(element.DesiredSize));
            }
            return finalSize;
        }//end of ArrangeOverride

        protected override int VisualChildrenCount
        {
            get
            {
                return this._visualChildren.Count;
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            return this._visualChildren[index];
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {

            // Subtracting (-5,-5) adds 5 on each axis, so pos (100,40) places the copy at (105,45)
            // relative to the adorned element, after the base transform.
            Vector relativePos = this._latestPos - new Point(-5, -5);

            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(relativePos.X, relativePos.Y));

            return result;
        }

    }
}
