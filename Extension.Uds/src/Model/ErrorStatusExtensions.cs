/*
 * Turns fault codes into localized text and into the shared Status levels. NoError maps to Ok;
 * NoLoad, LoadBreak, NetFault and LoadTypeConflict map to Warning; the remaining defined codes map
 * to Error.
 */
using lanleLor.Base;
using Extension.Uds.Localization;
using System;

namespace Extension.Uds.Model
{
	public static class ErrorStatusExtensions
	{
		/// <summary>
		/// Defined values are looked up by member name; undefined ones such as (ErrorStatus)20 show
		/// the UnknownError text. Any exception falls back to the plain name or number, which is
		/// "20" here.
		/// </summary>
		public static string Render(this ErrorStatus errorStatus)
		{
			try
			{
				if (Enum.IsDefined(typeof(ErrorStatus), errorStatus))
				{
					return LocalizableStrings.Messages[errorStatus.ToString()].ToString();
				}

				return LocalizableStrings.Messages["UnknownError"].ToString();
			}
			catch (Exception)
			{
				return errorStatus.ToString();
			}
		}

		/// <summary>
		/// Undefined values, as when a raw byte exceeds 11, map to Unknown.
		/// </summary>
		public static Status ConvertToStatus(this ErrorStatus errorStatus)
		{
			switch (errorStatus)
			{
				case ErrorStatus.NoError:
					return Status.Ok;
				case ErrorStatus.NoLoad:
				case ErrorStatus.LoadBreak:
				case ErrorStatus.NetFault:
				case ErrorStatus.LoadTypeConflict:
					return Status.Warning;
				case ErrorStatus.OverTemperature:
				case ErrorStatus.Shorted:
				case ErrorStatus.Overvoltage:
				case ErrorStatus.HardFault:
				case ErrorStatus.MainsFault:
				case ErrorStatus.Overloaded:
				case ErrorStatus.InternalCommunicationFailure:
					return Status.Error;
				default:
					return Status.Unknown;
			}
		}
	}
}
