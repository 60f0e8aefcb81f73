/*
 * A panel that shows one MultiViewPanel child at a time, with every child stacked at full size.
 * Selecting by index or by panel obscures the others and reveals the chosen one. SelectedIndex and
 * SelectedPanel are kept in step: the index setter clamps its value and assigns the panel through
 * the SelectedPanel setter, and that setter writes both properties. ShowProgress adds an optional
 * ControlProgress child on first call, and arrangement centres it in a 64×64 box.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace System.Windows.Controls
{
    public class MultiView : Panel
    {
        /// <summary>
        /// Created on the first ShowProgress call and appended to Children, so the index clamp
        /// reserves one slot for it at the end.
        /// </summary>
        protected ControlProgress progress = null;

        public MultiView()
        {

        }

        protected static DependencyProperty RegisterDependencyProperty(Type controlType, string name, Type propertyType)
        {
            // Every property registered this way has no default value and reports its changes
            // through OnHandleDependencyPropertyChanged to the instance's
            // OnDependencyPropertyChanged.
            return DependencyProperty.Register(name, propertyType, controlType, new PropertyMetadata(new PropertyChangedCallback(OnHandleDependencyPropertyChanged)));
        }

        protected static void OnHandleDependencyPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is MultiView)
                ((MultiView)obj).OnDependencyPropertyChanged(e);
        }

        protected virtual void OnDependencyPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == SelectedPanelProperty)
            {
                // The old panel is obscured only when the new value is one of this panel's
                // children; otherwise the setter below ignores the value anyway.
                if (e.OldValue != null && Children.Contains(e.NewValue as MultiViewPanel))
                    ((MultiViewPanel)e.OldValue).Obscure();
                // Routed through the setter so the reveal, index update and re-arrange also happen
                // for changes made through the property system.
                SelectedPanel = e.NewValue as MultiViewPanel;
            }
            else if (e.Property == SelectedIndexProperty)
                SelectedIndex = (int)e.NewValue;

            return;
        }

        public static readonly DependencyProperty SelectedPanelProperty = RegisterDependencyProperty(typeof(MultiView), "SelectedPanel", typeof(MultiViewPanel));
        public static readonly DependencyProperty SelectedIndexProperty = RegisterDependencyProperty(typeof(MultiView), "SelectedIndex", typeof(int));

        public int SelectedIndex
        {
            get
            {
                return (int)GetValue(SelectedIndexProperty);
            }
            set
            {
                // If there are any children
                if (Children.Count > 0)
                {
                    // Set the IV's value
                    SetValue(SelectedIndexProperty, Math.Min(Math.Max(0, value), Children.Count - (progress != null ? 2 : 1)));

                    // Loop through the panels
                    for (int number = 0; number < Children.Count; number++)
                    {
                        // If the index IS the selected index
                        if (number == SelectedIndex)
                            // then select the panel
                            SelectedPanel = Children[SelectedIndex] as MultiViewPanel;

                        // otherwise, just fade the current item
                        else
                        {
                            MultiViewPanel panel = Children[number] as MultiViewPanel;

                            if (panel != null)
                                panel.Obscure();
                        }
                    }
                }
            }
        }

        public MultiViewPanel SelectedPanel
        {
            get
            {
                return (MultiViewPanel)GetValue(SelectedPanelProperty);
            }
            set
            {
                // If the current panel has the specified panel as a child
                if (Children.Contains(value))
                {
                    // Obscuring only a different panel avoids hiding and then re-revealing the
                    // panel that is already selected.
                    if (SelectedPanel != null && SelectedPanel != value)
                        SelectedPanel.Obscure();

                    // Get the index of the specified panel
                    int index = Children.IndexOf(value);

                    // Set the IVs to the corresponding values
                    SetValue(SelectedPanelProperty, value);
                    // The stored index comes from the panel's actual position, so both properties
                    // agree even when the panel was chosen directly.
                    SetValue(SelectedIndexProperty, index);

                    if (SelectedPanel != null)
                        SelectedPanel.Reveal();

                    // Forces ArrangeOverride to run again after the selection changes.
                    InvalidateArrange();
                }
            }
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Every MultiViewPanel fills the whole arrange rectangle, so panels overlap and only
            // reveal and obscure decide which one shows.
            Rect bounds = new Rect(0, 0, finalSize.Width, finalSize.Height);

            // Go through all the panels
            foreach (UIElement children in Children)
            {
                if (children is MultiViewPanel)
                {
                    MultiViewPanel panel = (MultiViewPanel)children;

                    panel.Arrange(bounds);
                }
                else if (children is ControlProgress)
                {
                    ControlProgress progress = (ControlProgress)children;

                    // Centres a fixed 64×64 box; for a 400×300 area the box is (168, 118, 64, 64).
                    progress.Arrange(new Rect(bounds.X + (bounds.Width - 64) / 2, bounds.Y + (bounds.Height - 64) / 2, 64, 64));
                }
                else
                    throw new InvalidOperationException (SystemResources.ERR_MULTIVIEW_CHILD_TYPE);
            }

            return finalSize;
        }

        public bool ProgressActive
        {
            get
            {
                // False until ShowProgress has created the indicator.
                return progress != null && progress.Active;
            }
        }

        public void ShowProgress(bool show)
        {
            if (progress == null)
            {
                progress = new ControlProgress();
                Children.Add(progress);
                // The template is applied right after the indicator is added, before Show or Hide
                // is first called on it.
                progress.ApplyTemplate();
            }

            if (show)
                progress.Show();
            else
                progress.Hide();

            return;
        }
    }
}
