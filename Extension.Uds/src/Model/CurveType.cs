/*
 * Lists the two curve types as a plain enum with default values 0 and 1.
 */
namespace Extension.Uds.Model
{
	public enum CurveType
	{
		Linear,
		Logarithmic
	}
}
