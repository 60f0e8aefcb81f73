using System.Windows;
using System.Windows.Controls;

namespace System.Windows.Controls
{
    /// <summary>
    /// A StackView presents data in a look like a deck of cards that can be selected by the user, similar to
    /// the UI provided with the music player in the iPhone.
    /// </summary>
    public class StackView : SelectionItemsControl
    {
        public StackView()
            : base()
        {
            DefaultStyleKey = typeof(StackView);
            // Item animation is on by default.
            UseItemAnimation = true;
        }

        /// <summary>
        /// Changes to UseItemAnimation are handled here and not passed to the base class. All other
        /// properties are forwarded.
        /// </summary>
        protected override void OnDependencyPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == UseItemAnimationProperty)
                UseItemAnimation = (bool)e.NewValue;
            else
                base.OnDependencyPropertyChanged(e);
        }

        public static readonly DependencyProperty UseItemAnimationProperty =
            RegisterDependencyProperty(typeof(StackView), "UseItemAnimation", typeof(bool));

        ///<summary>
        /// Indicates if the control should use item animation when the control is hidden/shown.
        ///</summary>
        public bool UseItemAnimation
        {
            get { return (bool)GetValue(UseItemAnimationProperty); }
            set { SetValue(UseItemAnimationProperty, value); }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new StackViewItem();
        }

        /// <summary>
        /// Items that are already StackViewItems are used directly rather than being wrapped.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is StackViewItem;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            if (element is StackViewItem)
            {
                StackViewItem svitem = (StackViewItem)element;
                svitem.enableAnimation = UseItemAnimation;
                // The setting is captured when the container is prepared, so changing
                // UseItemAnimation later affects only containers prepared afterwards. Animated
                // items start at opacity 0.
                svitem.Opacity = UseItemAnimation ? 0 : 1;
            }
        }
    }
}
