/*
 * Creates the group tiles for the given count, flags the final one as last, and picks a one- or
 * two-column layout.
 */
using System.Linq;

using Extension.DALI.Interfaces;

using lanleLor.Base.ViewModels;
using lanleLor.Talmevio.Communication.Filter;

namespace lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups
{
	public class DaliGroupsCollectionViewModel : CollectionViewModelBase<DaliGroupViewModel>
	{
		private readonly DaliAddressesAndGroupsViewModel _parent;

		public int NoOfColumns { get; private set; }

		public DaliGroupViewModel Last { get; private set; }

		public DaliGroupsCollectionViewModel(DaliAddressesAndGroupsViewModel parent, byte groupsCount, IConfigurationProvider configurationProvider, INewDaliGenerationCommunicationFilter communicationFilter)
		{
			_parent = parent;
			// A count of 0 leaves the collection empty, NoOfColumns at 0 and Last null.
			if (groupsCount == 0)
			{
				return;
			}

			Enumerable.Range(0, groupsCount).ToList().ForEach(i => this.Add(new DaliGroupViewModel((byte)i, _parent, i == groupsCount - 1, configurationProvider, communicationFilter, _parent.Description.IsDaliNewGeneration)));
			// Exactly 8 groups use one column; any other count, for example 16, uses two.
			NoOfColumns = groupsCount == 8 ? 1 : 2;
			Last = this[groupsCount - 1];
		}

		public override string ToString()
		{
			return string.Join(" | ", this.Select(i => i.ToString()));
		}
	}
}
