/*
 * The picture that follows the pointer while a lamp button is dragged: the given template shown on
 * the adorner layer of the element it is dragged over, moved by SetPosition and removed by Detach.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace lanleLor.Talmevio.Views.Dali
{
    public class DraggedAdorner : Adorner
    {
        private readonly ContentPresenter _contentPresenter;
        private readonly AdornerLayer _adornerLayer;
        private double _left;
        private double _top;

        /// <summary>
        /// The adorner adds itself to the given layer at once and is invisible to hit tests, so
        /// pointer and drop handling reach the element beneath it; the template is drawn at 70 %
        /// opacity. With a null layer nothing is shown, and SetPosition and Detach do nothing.
        /// </summary>
        public DraggedAdorner(DataTemplate dataTemplate, UIElement adornedElement, AdornerLayer adornerLayer)
            : base(adornedElement)
        {
            _adornerLayer = adornerLayer;
            _contentPresenter = new ContentPresenter { ContentTemplate = dataTemplate, Opacity = 0.7 };
            IsHitTestVisible = false;
            _adornerLayer?.Add(this);
        }

        /// <summary>
        /// The offset is relative to the adorned element; Update makes the layer call
        /// GetDesiredTransform again, which applies the new offset.
        /// </summary>
        public void SetPosition(double left, double top)
        {
            _left = left;
            _top = top;
            _adornerLayer?.Update(AdornedElement);
        }

        public void Detach()
        {
            _adornerLayer?.Remove(this);
        }

        /// <summary>
        /// The adorner takes exactly the size that the template's content asks for.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            _contentPresenter.Measure(constraint);
            return _contentPresenter.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _contentPresenter.Arrange(new Rect(finalSize));
            return finalSize;
        }

        /// <summary>
        /// The index is not checked, because the presenter is the only child.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            return _contentPresenter;
        }

        protected override int VisualChildrenCount => 1;

        /// <summary>
        /// The offset is applied after the layer's own transform, so SetPosition(10, 20) draws the
        /// picture 10 units right of and 20 units below the adorned element's top-left corner.
        /// </summary>
        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(_left, _top));
            return result;
        }
    }
}
