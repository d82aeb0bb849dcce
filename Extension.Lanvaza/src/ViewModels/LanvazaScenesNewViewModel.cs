/*
 * Keeps, for each channel, a list of the scene numbers its configuration marks as enabled, and
 * shows the list for the selected channel. The constructor reads two 32-bit configuration values
 * per channel and turns each set bit into a 1-based scene number; the higher value covers scenes
 * 33 to 64. A channel change swaps in the stored list. It selects that list's first scene, which
 * the base writes to Data.Write.CallScene, and sets IsEnabled by whether any scene exists. Unload
 * removes the channel handler.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using lanleLor.Base;
using lanleLor.Base.Interfaces;

#endregion

namespace lanleLor.Lanvaza.ViewModels
{
    public class LanvazaScenesNewViewModel : LanvazaScenesViewModelBase
    {
        #region Private Fields

        private ObservableCollection<int> _enabledScenes;
        /// <summary>
        /// One list per channel, in the same order as DataExt, so
        /// ConnectionController.SelectedChannel can index it directly.
        /// </summary>
        private readonly List<ObservableCollection<int>> _enabledScenesForEachChannel;

        #endregion

        #region Constructors

        public LanvazaScenesNewViewModel( DataExtension dataExtension, IConnectionController connectionController )
                : base( dataExtension, connectionController )
        {
            _enabledScenesForEachChannel = new List<ObservableCollection<int>>();

            for ( int channel = 0; channel < dataExtension.DataExt.Count( ); channel++ )
            {
                var list = new ObservableCollection<int>( );

                // Example: a lower value of 5 (bits 0 and 2) adds scenes 1 and 3; the higher value
                // uses an offset of 32, so its bit 0 becomes scene 33.
                FillScenesList( new BitArray( BitConverter.GetBytes( (int) dataExtension.DataExt[channel].Read.SceneConfigurationLower ).ToArray( ) ), list );
                FillScenesList( new BitArray( BitConverter.GetBytes( (int) dataExtension.DataExt[channel].Read.SceneConfigurationHigher ).ToArray( ) ), list, 32 );

                _enabledScenesForEachChannel.Add( list );
            }

            // Channel 0 is shown first, so at least one channel must exist. Setting SelectedScene
            // here also writes the scene call.
            EnabledScenes = _enabledScenesForEachChannel[0];
            if ( EnabledScenes.Count > 0 )
            {
                SelectedScene = EnabledScenes[0];
                IsEnabled = true;
            }
            else
            {
                IsEnabled = false;
            }

            connectionController.SelectedChannelChanged += ConnectionWrapperSelectedChannelChanged;
        }

        #endregion

        #region Public Properties

        public ObservableCollection<int> EnabledScenes
        {
            get { return _enabledScenes; }
            set
            {
                _enabledScenes = value;
                OnPropertyChanged( () => EnabledScenes );
            }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// SelectedChannel must be a valid list index. If the new channel has no enabled scenes,
        /// SelectedScene keeps its previous value.
        /// </summary>
        private void ConnectionWrapperSelectedChannelChanged( object sender, EventArgs e )
        {
            EnabledScenes = _enabledScenesForEachChannel[ConnectionController.SelectedChannel];

            if ( EnabledScenes.Count > 0 )
            {
                SelectedScene = EnabledScenes[0];
                IsEnabled = true;
            }
            else
            {
                IsEnabled = false;
            }
        }

        /// <summary>
        /// BitArray counts bits from the lowest bit of the first byte, so bit i becomes scene i +
        /// offset + 1. Invoke runs the loop on the dispatcher's thread and waits for it to finish.
        /// </summary>
        private static void FillScenesList( BitArray sceneConfiguration, ObservableCollection<int> observableCollection, int sceneOffset = 0 )
        {
            int sceneIterator = 0;
            var action = new Action( ( ) =>
            {
                foreach ( bool bit in sceneConfiguration )
                {
                    if ( bit )
                    {
                        observableCollection.Add( sceneIterator + sceneOffset + 1 );
                    }
                    sceneIterator++;
                }
            } );
            Application.Current.Dispatcher.Invoke( action );
        }

        /// <summary>
        /// Removes the handler added in the constructor, so the controller no longer calls this
        /// view model.
        /// </summary>
        public override void Unload( )
        {
            base.Unload( );
            ConnectionController.SelectedChannelChanged -= ConnectionWrapperSelectedChannelChanged;
        }
       
        #endregion
    }

}
