/*
 * Evaluates a dependency expression given in postfix order. Operands are pushed on a stack, and
 * each operator pops as many as it declares, applies itself and pushes its result. The object left
 * on top must be a Boolean operand, and its value is returned.
 */
using System;
using System.Collections.Generic;

namespace Extension.Elvotix.Description.Xml.Processing.Dependencies.Evaluator
{
	public class DependencyEvaluator : IDependencyEvaluator
	{
		public bool Evaluate(DependencyInfo dependencyInfo)
		{
			Stack<IDependencyObject> evaluationStack = new Stack<IDependencyObject>();
			foreach (IDependencyObject dependencyObject in dependencyInfo.DependencyObjects)
			{
				switch (dependencyObject)
				{
					case IOperand op:
						evaluationStack.Push(op);
						continue;
					case IOperator op:
						HandleOperator(op, evaluationStack);
						break;
				}
			}
			IOperand result = evaluationStack.Pop() as IOperand;
			if (result == null || result.Type != OperandType.Boolean)
				throw new ArgumentException("Type of DependencyEvaluator result is incorrect");
			return (bool)result.Value;
		}

		private void HandleOperator(IOperator dependencyOperator, Stack<IDependencyObject> evaluationStack)
		{
			int operandsCount = dependencyOperator.OperandsCount;
			List<IOperand> operands = new List<IOperand>();
			for (int i = 0; i < operandsCount; i++)
			{
				// Pops come newest first: for 5 3 operatorGreaterThan they give [3, 5], which the
				// reverse below turns into [5, 3], so the test is 5 > 3.
				operands.Add((IOperand)evaluationStack.Pop());
			}
			//first added to evaluationStack should be first in operands list
			operands.Reverse();
			evaluationStack.Push(dependencyOperator.Evaluate(operands.ToArray()));
		}
	}

}
