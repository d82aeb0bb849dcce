/*
 * Narrows an index range 0..ProblemSize-1 by keeping a stack of ranges whose top is CurrentStep.
 * Each ExecuteStep call reports whether the top range was detected and pushes the next range to
 * check.
 */
using System.Collections.Generic;

namespace Extension.DALI.Model
{
    public class AlgorithmStep
    {
        public int Step { get; private set; }
        public int Lower { get; private set; }
        public int Upper { get; private set; }
        public AlgorithmStep(int step, int lower, int upper)
        {
            Step = step;
            Lower = lower;
            Upper = upper;
        }
    }
    public class BinarySearchAlgorithm
    {
        public int ProblemSize { get; }

        public AlgorithmStep CurrentStep => _steps.Peek();

        private readonly Stack<AlgorithmStep> _steps = new Stack<AlgorithmStep>();
        /// <summary>
        /// Only grows; every pushed step gets the next number, so Step counts calls and not stack
        /// depth.
        /// </summary>
        private int _stepIndex;

        public BinarySearchAlgorithm(int problemSize)
        {
            ProblemSize = problemSize;
            _steps.Push(new AlgorithmStep(_stepIndex++, 0, problemSize - 1));
        }

        public void ExecuteStep(bool detectedInPreviousStep)
        {
            int newLower;
            AlgorithmStep step;

            if (detectedInPreviousStep)
            {
                step = _steps.Peek();
                newLower = step.Lower;
            }
            else
            {
                step = _steps.Pop();
                newLower = step.Upper + 1;
            }

            // Width comes from the old range, e.g. ProblemSize 8: [0,7] detected pushes [0,3];
            // [0,3] not detected pops it and pushes [4,5].
            int newMid = newLower + (step.Upper - step.Lower) / 2;
            _steps.Push(new AlgorithmStep(_stepIndex++, newLower, newMid));
        }
    }
}
