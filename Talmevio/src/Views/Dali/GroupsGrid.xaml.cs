/*
 * Publishes whatever DaliGroupsCollectionViewModel arrives as DataContext through the Tiles
 * dependency property, so XAML bindings can reach the group tiles through that property.
 */
using System.Windows;
using System.Windows.Controls;
using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;

namespace lanleLor.Talmevio.Views.Dali
{
    public partial class GroupsGrid
    {
        public static readonly DependencyProperty TilesProperty =
            DependencyProperty.Register("Tiles", typeof (DaliGroupsCollectionViewModel), typeof (GroupsGrid),
                                        new UIPropertyMetadata(null));

        public DaliGroupsCollectionViewModel Tiles
        {
            get { return (DaliGroupsCollectionViewModel) GetValue(TilesProperty); }
            set { SetValue(TilesProperty, value); }
        }

        public GroupsGrid()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = e.NewValue as DaliGroupsCollectionViewModel;
            // A null or differently typed DataContext is ignored, so Tiles keeps its last group
            // collection rather than being cleared.
            if (e.NewValue != null && viewModel != null)
            {
                Tiles = viewModel;
            }
        }
    }
}
