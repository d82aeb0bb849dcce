/*
 * Draws a data template above a control while something is dragged over it, at the position the
 * drag has reached, until it is detached from the adorner layer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Extension.DALI.Controls
{
    /// <summary>
    /// The adorner has one visual child, a content presenter, and places it by adding a translation
    /// to the transform the adorner layer asks for. Moving it therefore only changes two offsets
    /// and asks the layer to update.
    /// </summary>
    public class DraggedAdorner : Adorner
    {
        private readonly ContentPresenter _contentPresenter;
        private readonly AdornerLayer _adornerLayer;
        private double _left;
        private double _top;

        public DraggedAdorner(DataTemplate dataTemplate, UIElement adornedElement, AdornerLayer adornerLayer)
            : base(adornedElement)
        {
            _adornerLayer = adornerLayer;
            // The presenter gets only a template here; its Content is not set in this class. The
            // 0.7 opacity lets the adorned element show through.
            _contentPresenter = new ContentPresenter { ContentTemplate = dataTemplate, Opacity = 0.7 };
            // Not hit-testable, so mouse and drag hit tests pass through to the elements beneath
            // instead of stopping on the adorner.
            IsHitTestVisible = false;
            // With a null layer the adorner is built but never shown, and SetPosition and Detach
            // then do nothing.
            _adornerLayer?.Add(this);
        }

        public void SetPosition(double left, double top)
        {
            _left = left;
            _top = top;
            // Update makes the layer call GetDesiredTransform again, which picks up the new
            // offsets.
            _adornerLayer?.Update(AdornedElement);
        }

        public void Detach()
        {
            _adornerLayer?.Remove(this);
        }

        protected override int VisualChildrenCount => 1;

        /// <summary>
        /// Every index returns the presenter; the count of 1 keeps WPF asking only for index 0.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            return _contentPresenter;
        }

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

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            // The translation is added after the layer's own transform. For example,
            // SetPosition(20, 30) shifts the template 20 right and 30 down from where the layer
            // would place it.
            result.Children.Add(new TranslateTransform(_left, _top));
            return result;
        }
    }
}
