namespace Extension.Elvotix.Description.Xml.Processing.Dependencies.Evaluator
{
	public partial class ParameterResolver : IParameterResolver
	{
	}
}
