/*
 * Lists the configured scenes of each channel and switches the list when the selected channel
 * changes. The constructor decodes two 32-bit configuration words per channel into 1-based scene
 * numbers, one collection per channel. Picking a list selects its first scene and enables the
 * view, or disables it when the list is empty. Unload detaches the channel-change handler.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using lanleLor.Base;
using lanleLor.Base.Interfaces;

namespace lanleLor.Lanvaza.ViewModels
{
    public class LanvazaScenesNewViewModel : LanvazaScenesViewModelBase
    {
        private readonly System.Collections.Generic.List<ObservableCollection<int>> _enabledScenesForEachChannel;
        private ObservableCollection<int> _enabledScenes;

        public LanvazaScenesNewViewModel(DataExtension dataExtension, IConnectionController connectionController) :
            base(dataExtension, connectionController)
        {
            _enabledScenesForEachChannel = new System.Collections.Generic.List<ObservableCollection<int>>();

            for (int i = 0; i < dataExtension.DataExt.Count(); ++i)
            {
                var enabledScenes = new ObservableCollection<int>();
                // Lower scene configuration
                FillScenesList(new BitArray(BitConverter.GetBytes((int)(dynamic)dataExtension.DataExt[i].Read.SceneConfigurationLower)), enabledScenes);
                // Higher scene configuration
                FillScenesList(new BitArray(BitConverter.GetBytes((int)(dynamic)dataExtension.DataExt[i].Read.SceneConfigurationHigher)), enabledScenes, 32);

                _enabledScenesForEachChannel.Add(enabledScenes);
            }

            // Index 0 requires at least one channel in DataExt.
            EnabledScenes = _enabledScenesForEachChannel[0];

            if (EnabledScenes.Count > 0)
            {
                // Assigning SelectedScene also writes CallScene to the device data, so
                // construction already triggers that write.
                SelectedScene = EnabledScenes[0];
                IsEnabled = true;
            }
            else
                IsEnabled = false;

            connectionController.SelectedChannelChanged += ConnectionWrapperSelectedChannelChanged;
        }

        public ObservableCollection<int> EnabledScenes
        {
            set
            {
                _enabledScenes = value;
                OnPropertyChanged(() => EnabledScenes);
            }
            get { return _enabledScenes; }
        }

        private void ConnectionWrapperSelectedChannelChanged(object sender, EventArgs e)
        {
            // SelectedChannel is used directly as an index, so it must be below the channel count.
            // An empty list leaves SelectedScene at its previous value.
            EnabledScenes = _enabledScenesForEachChannel[ConnectionController.SelectedChannel];

            if (EnabledScenes.Count > 0)
            {
                SelectedScene = EnabledScenes[0];
                IsEnabled = true;
            }
            else
                IsEnabled = false;
        }

        /// <summary>
        /// Each set bit adds scene number bit index + offset + 1. For example, a lower word of 5
        /// (bits 0 and 2) yields scenes 1 and 3, and bit 0 of the higher word with offset 32 yields
        /// scene 33. The iterator counts every bit, including cleared ones, so positions stay
        /// aligned.
        /// </summary>
        private static void FillScenesList(BitArray sceneConfiguration, ObservableCollection<int> observableCollection, int sceneOffset = 0)
        {
            int sceneIterator = 0;

            Action action = () =>
            {
                foreach (var sceneIsConfigured in sceneConfiguration)
                {
                    if ((bool)sceneIsConfigured)
                        observableCollection.Add(sceneIterator + sceneOffset + 1);
                    ++sceneIterator;
                }
            };

            // The collection is filled on the UI dispatcher, which requires Application.Current to
            // exist.
            System.Windows.Application.Current.Dispatcher.Invoke(action);
        }

        public override void Unload()
        {
            base.Unload();
            // Without this unsubscribe, the controller would keep this view model alive and keep
            // calling its handler.
            ConnectionController.SelectedChannelChanged -= ConnectionWrapperSelectedChannelChanged;
        }
    }
}
