using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.Talmevio.Communication.Filter
{
	/// <summary>
	/// Interface for a communication filter tracing only events received from a talmevio.
	/// </summary>
	public interface INewDaliGenerationCommunicationFilter: ICommunicationFilter
	{}
}
