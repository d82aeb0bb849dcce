/*
 * Header for the trailing placeholder strand, replacing the numbered strand title with the fixed
 * text "+ add".
 */
namespace lanleLor.SBus.ViewModels
{
	public class SBusStrandAddHeaderViewModel : SBusStrandHeaderViewModel
	{
		public SBusStrandAddHeaderViewModel(SBusStrandViewModel strand, ISBusManager manager) : base(strand, manager)
		{
		}

		public override string Header { get { return "+ add"; } }
	}
}
