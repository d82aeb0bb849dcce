/*
 * Base of the program's view models: the change notifications of NotifyPropertyChanged, the
 * enabled flag, caption and visibility every view binds, and the unload and dispose hooks that
 * owners call when a view model is dropped.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace lanleLor.Base.ViewModels
{
	public abstract class ViewModelBase : NotifyPropertyChanged, IDisposable
	{
		#region Fields

		private bool _isEnabled;
		private string _caption;

		/// <summary>
		/// Held as the enum's underlying value, so that a view model can be created where
		/// PresentationCore is not loaded (Visible is 0).
		/// </summary>
		private int _visibility;

		#endregion

		#region Properties

		public virtual bool IsEnabled
		{
			get { return _isEnabled; }
			set
			{
				_isEnabled = value;
				OnPropertyChanged(nameof(IsEnabled));
			}
		}

		public virtual string Caption
		{
			get { return _caption; }
			set
			{
				_caption = value;
				OnPropertyChanged(nameof(Caption));
			}
		}

		public Visibility Visibility
		{
			get { return (Visibility)_visibility; }
			set
			{
				_visibility = (int)value;
				OnPropertyChanged(nameof(Visibility));
			}
		}

		#endregion

		#region Lifetime

		/// <summary>
		/// The view models this one is made of; Unload unloads them with it.
		/// </summary>
		protected List<ViewModelBase> Children { get; } = new List<ViewModelBase>();

		public virtual void Unload()
		{
			foreach (var child in Children)
			{
				child.Unload();
			}
		}

		public virtual void Dispose()
		{
		}

		#endregion

		#region Navigation

		/// <summary>
		/// Called when the view model's tab or panel is shown; does nothing unless overridden.
		/// </summary>
		public virtual void OnEnter()
		{
		}

		/// <summary>
		/// Called when the view model's tab or panel is left; does nothing unless overridden.
		/// </summary>
		public virtual void OnLeave()
		{
		}

		/// <summary>
		/// Called when the user goes back from the panel that shows the view model; does nothing
		/// unless overridden.
		/// </summary>
		public virtual void OnBack()
		{
		}

		#endregion
	}
}
