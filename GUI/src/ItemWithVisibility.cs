/*
 * A view model that pairs a visibility value with an inner view model that is created on demand.
 * The first switch to Visible calls the factory and stores the result in Item, and change
 * notifications are raised for both properties.
 */
using System;
using System.Windows;
using lanleLor.Base.ViewModels;

namespace lanleLor.GUI.Controls
{
    public class ItemWithVisibility : ViewModelBase
    {
        private readonly Func<ViewModelBase> _createItem;

        private Visibility _visibility;

        private ViewModelBase _item;

        public ItemWithVisibility(Func<ViewModelBase> createItem)
        {
            _createItem = createItem;
            // The wrapper starts Hidden, so the factory is not called until it first becomes
            // Visible.
            _visibility = Visibility.Hidden;
        }

        public Visibility Visibility
        {
            get
            {
                return _visibility;
            }
            set
            {
                if (_visibility == value)
                {
                    return;
                }

                _visibility = value;

                // Later switches between Hidden and Visible keep the existing Item, and the
                // factory runs again only if Item was set back to null. The Item notification
                // fires before the Visibility notification.
                if (_visibility == Visibility.Visible && Item == null)
                {
                    Item = _createItem();
                }

                OnPropertyChanged("Visibility");
            }
        }

        public ViewModelBase Item
        {
            get
            {
                return _item;
            }
            set
            {
                if (_item == value)
                {
                    return;
                }

                _item = value;

                OnPropertyChanged("Item");
            }
        }
    }
}
