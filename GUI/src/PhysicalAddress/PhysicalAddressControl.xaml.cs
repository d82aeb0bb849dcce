/*
 * Keeps a text field's address in step with a view model and shows whether that address is valid.
 * The XAML text box binds to Context.Address, so the view model must exist before the markup
 * loads. Each change notification from the view model copies its address and validity back into
 * the dependency properties and picks the border brush. An Address set from outside goes the other
 * way: OnAddressChanged hands it to the view model through the dispatcher.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using lanleLor.GUI.Annotations;
using lanleLor.Utils;

namespace lanleLor.GUI.Controls.PhysicalAddress
{
    /// <summary>
    /// Interaction logic for PhysicalAddressControl.xaml
    /// </summary>
    public partial class PhysicalAddressControl : INotifyPropertyChanged
    {
		/// <summary>
		/// Starts as an empty string, and every change runs OnAddressChanged.
		/// </summary>
		public static readonly DependencyProperty AddressProperty = DependencyProperty.Register(
			"Address", typeof(string), typeof(PhysicalAddressControl), new UIPropertyMetadata(string.Empty, OnAddressChanged));

		/// <summary>
		/// Свойство будет содержать значения True если физический адрес был введен корректно.
		/// </summary>
		public static readonly DependencyProperty IsValidProperty = DependencyProperty.Register(
			"IsValid", typeof(bool), typeof(PhysicalAddressControl), new UIPropertyMetadata(false));

	    private static readonly DependencyProperty ContextProperty = DependencyProperty.Register(
		    "Context", typeof(PhysicalAddressViewModel), typeof(PhysicalAddressControl), new PropertyMetadata(null));

		public static readonly DependencyProperty AddressBorderProperty = DependencyProperty.Register(
			"AddressBorder", typeof(Brush), typeof(PhysicalAddressControl), new PropertyMetadata(null));

	    public Brush AddressBorder
	    {
		    get { return (Brush) GetValue(AddressBorderProperty); }
		    set { SetValue(AddressBorderProperty, value); }
	    }

	    /// <summary>
		/// Адрес для ввода. Если нет правки, то формат base.base.slot.
		/// </summary>
		public string Address
		{
			get { return (string) GetValue(AddressProperty); }
			set { SetValue(AddressProperty, value); }
		}

		/// <summary>
		/// Поле содержит значение True, если введен корректный адрес. В ином случае - false.
		/// </summary>
		public bool IsValid
		{
			get { return (bool) GetValue(IsValidProperty); }
			set { SetValue(IsValidProperty, value); }
		}

		/// <summary>
		/// View model of the control.
		/// </summary>
	    public PhysicalAddressViewModel Context
	    {
		    get { return (PhysicalAddressViewModel) GetValue(ContextProperty); }
		    set { SetValue(ContextProperty, value); }
	    }

		/// <summary>
		/// Default constructor.
		/// </summary>
		public PhysicalAddressControl()
	    {
		    var context = new PhysicalAddressViewModel();
		    // Any property change on the view model refreshes all three values together, so
		    // Address, IsValid and the border never disagree.
		    context.PropertyChanged += (sender, args) =>
		    {
			    var vm = (PhysicalAddressViewModel) sender;
			    // Writing Address here fires OnAddressChanged, which sends the same value back to
			    // the view model.
			    Address = vm.Address;
			    IsValid = vm.IsCorrect;
			    // Reads IsValid after it has just been set, so the colour always matches the
			    // current check; green means valid and red means invalid or not yet checked.
			    AddressBorder = IsValid
				    ? new SolidColorBrush(Color.FromRgb(92, 190, 133))
				    : new SolidColorBrush(Colors.Red);
		    };
		    this.Context = context; // Should come before InitializeComponent() - cant place this property to the xaml
			InitializeComponent();
			// Assigned after the handler is attached, so the change it causes can fill Address,
			// IsValid and the border.
			context.Address = "_._._";
	    }

		/// <summary>
		/// Вызывается при изменении свойства Address со стороны системы.
		/// </summary>
		private static void OnAddressChanged(
			DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var ctrl = d as PhysicalAddressControl;
			if (ctrl == null)
				return;
			// The view model is updated later through DispatcherUtil.BeginInvoke at Normal
			// priority, not inside the property-change callback.
			DispatcherUtil.BeginInvoke(delegate
			{
				// Address is read when the delegate runs, so the latest value is sent.
				ctrl.Context.Address = ctrl.Address;
			}, DispatcherPriority.Normal);
		}

	    #region INotifyPropertyChanged

	    public event PropertyChangedEventHandler PropertyChanged;

	    [NotifyPropertyChangedInvocator]
	    protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
	    {
		    // Does nothing when there are no subscribers; CallerMemberName supplies the calling
		    // property's name.
		    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	    }

	    #endregion
	}

}
