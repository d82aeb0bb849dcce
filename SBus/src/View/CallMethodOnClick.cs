/*
 * Lets a button in a data template call a method of its view model (e.g. a strand row's EditSelf):
 * CallMethodOnClick.MethodName names the parameterless method that a click calls on the button's
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace lanleLor.SBus.View
{
    public static class CallMethodOnClick
    {
        public static readonly DependencyProperty MethodNameProperty = DependencyProperty.RegisterAttached(
            "MethodName", typeof(string), typeof(CallMethodOnClick), new PropertyMetadata(null, OnMethodNameChanged));

        public static string GetMethodName(DependencyObject element)
        {
            return (string)element.GetValue(MethodNameProperty);
        }

        public static void SetMethodName(DependencyObject element, string value)
        {
            element.SetValue(MethodNameProperty, value);
        }

        private static void OnMethodNameChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            if (element is ButtonBase button && e.OldValue == null)
            {
                button.Click += (sender, args) =>
                {
                    var dataContext = button.DataContext;
                    dataContext?.GetType().GetMethod(GetMethodName(button), new System.Type[0])?.Invoke(dataContext, null);
                };
            }
        }
    }
}
