/*
 * Holds one line of a firmware update report: the step reached, the total number of steps, a
 * message and a FileUploadResult. Each of these raises a change notification when set, so a bound
 * view refreshes, and ProgressRendered combines the two counters for display.
 */
using lanleLor.Base.ViewModels;
using lanleLor.Ip.IPRS30.Types;

namespace lanleLor.Ip.ViewModels
{
    public class Iprs3UpdateReportItem : NotifyPropertyChanged
    {
        private int _stepNumber;
        private int _totalSteps;
        private string _message;
        private FileUploadResult _error;

        public int StepNumber
        {
            get { return _stepNumber; }
            set
            {
                _stepNumber = value;
                OnPropertyChanged(() => StepNumber);
                OnPropertyChanged(() => ProgressRendered);
            }
        }

        public int TotalSteps
        {
            get { return _totalSteps; }
            set
            {
                _totalSteps = value;
                OnPropertyChanged(() => TotalSteps);
                OnPropertyChanged(() => ProgressRendered);
            }
        }

        public FileUploadResult Error
        {
            get { return _error; }
            set
            {
                _error = value;
                OnPropertyChanged(() => Error);
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                OnPropertyChanged(() => Message);
            }
        }

        /// <summary>
        /// Read-only text built from the two counters on every get, so StepNumber 3 and TotalSteps
        /// 6 give "3/6".
        /// </summary>
        public string ProgressRendered
        {
            get { return string.Format("{0}/{1}", StepNumber, TotalSteps); }
        }
    }
}
