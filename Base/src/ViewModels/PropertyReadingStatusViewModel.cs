/*
 * Holds one setting's name, display text and latest read result, and raises a change notification
 * whenever the result is set so that bound views refresh. Two instances are equal when their
 * setting names match, whatever their results.
 */
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.Base.ViewModels
{
	public class PropertyReadingStatusViewModel : NotifyPropertyChanged
	{
		private ExecutionResult _result;

		public ExecutionResult Result
		{
			get { return _result; }
			internal set
			{
				_result = value;
				OnPropertyChanged(nameof(Result));
			}
		}

		public string PropertyName { get; }
		public string PropertyUserFriendlyDescription { get; }

		public PropertyReadingStatusViewModel(string propertyName,  ExecutionResult result, string propertyUserFriendlyDescription)
		{
			PropertyName = propertyName;
			// A null or empty description falls back to the setting name, so the display text is
			// blank only when the name is blank too.
			PropertyUserFriendlyDescription = string.IsNullOrEmpty(propertyUserFriendlyDescription) ? propertyName : propertyUserFriendlyDescription;
			Result = result;
		}

		protected bool Equals(PropertyReadingStatusViewModel other)
		{
			return string.Equals(PropertyName, other.PropertyName);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != this.GetType()) return false;
			return Equals((PropertyReadingStatusViewModel) obj);
		}

		public override int GetHashCode()
		{
			// A null name hashes to 0, which agrees with Equals treating two null names as equal.
			return PropertyName?.GetHashCode() ?? 0;
		}
	}
}
