using System;

namespace Extension.Elvotix.Description.Xml.Processing.Dependencies.Evaluator
{
    internal interface IParameterResolver
    {
        String Resolve(string dependencyIndex);
    }

    public interface IDependencyEvaluator
    {
        bool Evaluate(DependencyInfo dependencyInfo);
    }
}
