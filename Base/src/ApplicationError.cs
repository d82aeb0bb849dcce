/*
 * Immutable error record holding a source, a message, an optional extra payload and an optional
 * exception, with value equality so that repeated reports can be recognised. Equality and the hash
 * use only Source, Message and Exception, so two errors that differ only in AdditionalInformation
 * compare equal.
 */
using System;

namespace lanleLor.Base
{
	public class ApplicationError
	{
		public ApplicationErrorSource Source { get; }

		public string Message { get; }

		public object AdditionalInformation { get; }

		public Exception Exception { get; }

		public ApplicationError(ApplicationErrorSource source, string message, Exception ex = null)
		{
			this.Source = source;
			this.Message = message;
			this.Exception = ex;
		}
		
		public ApplicationError(ApplicationErrorSource source, string message, object additionalInformation, Exception ex = null) : this(source, message, ex)
		{
			this.AdditionalInformation = additionalInformation;
		}
		
		protected bool Equals(ApplicationError other)
		{
			return this.Source == other.Source && string.Equals(this.Message, other.Message) && object.Equals(this.Exception, other.Exception);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
			{
				return false;
			}

			if (ReferenceEquals(this, obj))
			{
				return true;
			}

			// The runtime types must match exactly, so an instance of a derived class never equals
			// a base-class instance with the same fields.
			if (obj.GetType() != GetType())
			{
				return false;
			}

			return Equals((ApplicationError)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int hashCode = (int)this.Source;
				hashCode = (hashCode * 397) ^ (this.Message?.GetHashCode() ?? 0);
				hashCode = (hashCode * 397) ^ (this.Exception?.GetHashCode() ?? 0);
				return hashCode;
			}
		}
	}
}
