/*
 * Builds the update tree for the tool's core, its plugins and its languages from the update
 * manager's state, and keeps it current for the view. The constructor subscribes to the manager's
 * PropertyChanged and UpdatesRefreshedEvent. Both lead to Refresh, which rebuilds the three
 * branches, marks every entry Unknown when the update source is invalid, refreshes the overview,
 * and recomputes the update button and the tab notification. Entering the tab refreshes, shows
 * help, sets the update button and adds the updates menu; leaving the tab removes the menu.
 * UpdateCommand passes the work to the update manager.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Localization;
using lanleLor.Base.Updates;
using lanleLor.Base.ViewModels;
using lanleLor.Update;
using lanleLor.Utils;
using lanleLor.Update.Interfaces;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using lanleLor.Application.ViewModels.MainWindow;
using lanleLor.GUI.ValueConverters;

namespace lanleLor.Application.ViewModels
{
  public class lanleLorUpdatesViewModel : UpdatesTabViewModelBase, IUpdatesTab
  {
    private readonly ILocalization _localization;
    private readonly IExtensionsManager _extensionManager;
    private readonly IUpdateButtonController _updateButtonController;
    /// <summary>
    /// Holds a single root entry whose items are the core, plugin and culture branches. Refresh
    /// replaces the whole list rather than editing it.
    /// </summary>
    private List<NamedCollection<NamedCollection<IDescription>>> _updatesTreeViewModel;
    private readonly IHelpDisplayer _helpDisplayer;
    private IUpdateManager _updateManager;
    private readonly UpdateDescriptionCreator _updataDescriptionCreator;
    private readonly IBranding _branding;
    private readonly IMenuItemsManager _menuItemsManager;
    private readonly ToolUpdatesMenu _toolUpdatesMenu;

    public IDescription CoreAssembliesUpdateInfo { get; set; }

    public NamedCollection<IDescription> PluginAssemblies { get; set; }

    public NamedCollection<IDescription> Cultures { get; set; }

    public IUpdateManager UpdateManager
    {
      get
      {
        return _updateManager;
      }
      // Assigning a manager also replaces Overview, so one must be assigned before Refresh calls
      // Overview.Refresh. Event handlers are attached only in the constructor, so a manager
      // assigned later is not subscribed by this setter.
      set
      {
        _updateManager = value;
        Overview = new UpdatesOverviewViewModel( value );
        OnPropertyChanged( "UpdateManager" );
      }
    }

    ICommand IUpdatesTab.UpdateCommand
    {
      get { return UpdateCommand; }
    }

    public UpdatesLegendViewModel Legend { get; }

    public IUpdateOverview Overview { get; private set; }

    public string UpdateCommandCaption
    {
      get
      {
        return LocalizableStrings.Instance.GetString( "Update" );
      }
    }

    /// <summary>
    /// Status returns the manager's ConnectionStatus as an object, so this cast gets back the value
    /// it boxed.
    /// </summary>
    ConnectionStatus IUpdatesTab.Status
    {
      get { return (ConnectionStatus)Status; }
    }

    public override object Status
    {
      get
      {
        return UpdateManager.ConnectionStatus;
      }
    }

    public List<NamedCollection<NamedCollection<IDescription>>> UpdatesTreeViewModel
    {
      get
      {
        return _updatesTreeViewModel;
      }
      set
      {
        _updatesTreeViewModel = value;
        OnPropertyChanged( "UpdatesTreeViewModel" );
      }
    }

    public lanleLorUpdatesViewModel( IUpdateManager updateManager,
                                  IEventAggregator eventAggregator,
                                  IHelpDisplayer helpDisplayer,
                                  ILocalization localization,
                                  IExtensionsManager extensionsManager,
                                  IUpdateButtonController updateButtonController,
                                  ILocalAssemblyProvider localAssemblyProvider,
                                  IBranding branding, IMenuItemsManager menuItemsManager) : base(eventAggregator)
    {
      _helpDisplayer = helpDisplayer;
      _extensionManager = extensionsManager;
      UpdateManager = updateManager;
      _localization = localization;
      _updateButtonController = updateButtonController;
      _branding = branding;
      _menuItemsManager = menuItemsManager;
      _updataDescriptionCreator = new UpdateDescriptionCreator( localAssemblyProvider );
      UpdateManager.PropertyChanged += UpdateManagerPropertyChanged;
      UpdateManager.UpdatesRefreshedEvent += UpdateManagerUpdatesRefreshedEvent;
      TabHeader = new lanleLorUpdatesHeaderViewModel();
      UpdateCommand = new DelegateBasedCommand( InternalUpdate );
      Legend = new UpdatesLegendViewModel();
      _toolUpdatesMenu = new ToolUpdatesMenu( this );

      // This call has to come last: Refresh needs Overview (created by the UpdateManager setter),
      // the description creator and TabHeader, which UpdateViewVisibility writes to.
      Refresh();
    }

    public override void OnTabEnter()
    {
      base.OnTabEnter();
      // The help page is an embedded resource of this assembly, chosen by UI culture; for example
      // de-DE gives "lanleLor.Application.Help.HelpUpdates_de-DE.html".
      SafeHelpDisplay( _helpDisplayer, string.Format( "lanleLor.Application.Help.HelpUpdates_{0}.html", Thread.CurrentThread.CurrentUICulture ), GetType().Assembly );
      Refresh();

      // The button controller follows only the manager's IsUpToDate flag. UpdateButtonEnabled, set
      // during Refresh, also takes plugins and cultures into account.
      if( UpdateManager.IsUpToDate )
      {
        _updateButtonController.DisableUpdateButton();
      }
      else
      {
        _updateButtonController.EnableUpdateButton();
      }

      // The menu is added here and removed in OnTabLeave, so it is present only while this tab is
      // active.
      _menuItemsManager.Add( _toolUpdatesMenu );
    }

    public override void OnTabLeave()
    {
      _menuItemsManager.Remove(_toolUpdatesMenu);
    }

    public void Refresh()
    {
      NamedCollection<IDescription> coreAssembliesBranch = GetCoreAssembliesBranch();
      CoreAssembliesUpdateInfo = coreAssembliesBranch.Items.FirstOrDefault();
      // If the server has sent an assembly description, plugins come from it and are matched
      // against the loaded extensions. Otherwise the list is built only from the assemblies of the
      // loaded extensions.
      var pluginAssemblies = new NamedCollection<IDescription>
      {
        Name = LocalizableStrings.Instance.GetString("PluginsUpdatesLabel"),
        Items = (UpdateManager.ServerAssembliesDescription != null ? GetPluginAssemblies(UpdateManager.ServerAssembliesDescription.PluginAssembliesDescriptions) : GetPluginAssembliesLoadedFromToolDirectory()).Cast<IDescription>().ToList()
      };
      PluginAssemblies = pluginAssemblies;
      var cultures = new NamedCollection<IDescription>
      {
        Name = LocalizableStrings.Instance.GetString("LanguagesUpdatesLabel"),
        Items = GetCultures(UpdateManager.IsUpToDate).Cast<IDescription>().ToList()
      };
      Cultures = cultures;

      var coreToolDescription = new NamedCollection<NamedCollection<IDescription>>
      {
        Name = LocalizableStrings.Instance.GetString("BusToolUpdatesLabel"),
        Items = new List<NamedCollection<IDescription>> { coreAssembliesBranch, PluginAssemblies, Cultures }
      };

      // With an invalid update source no state can be trusted. Every leaf of every branch,
      // including the core entry, is forced to Unknown.
      if(!UpdateManager.UpdatesSourceIsValid)
      {
        foreach( IDescription item in coreToolDescription.Items.SelectMany( item => item.Items ) )
        {
          item.AssemblyState = AssemblyState.Unknown;
        }
      }

      UpdatesTreeViewModel = new List<NamedCollection<NamedCollection<IDescription>>> { coreToolDescription };

      // Property notifications are raised only after all three branches and the tree are built, so
      // bindings never see a half-built state.
      Overview.Refresh();
      UpdateViewVisibility();
      OnPropertyChanged( "CoreAssembliesUpdateInfo" );
      OnPropertyChanged( "PluginAssemblies" );
      OnPropertyChanged( "Cultures" );
    }

    internal void InternalUpdate()
    {
      UpdateManager.Update();
    }

    private NamedCollection<IDescription> GetCoreAssembliesBranch()
    {
      var lanleLorCoreBranch = new NamedCollection<IDescription>
      {
        Name = LocalizableStrings.Instance.GetString( "lanleLorCoreUpdatesLabel" ),
        Items = new List<CoreAssembliesUpdateInfo> { GetCoreAssembliesUpdateInfo() }.Cast<IDescription>().ToList()
      };
      return lanleLorCoreBranch;
    }

    private CoreAssembliesUpdateInfo GetCoreAssembliesUpdateInfo()
    {
      var coreSelectableDescription = new CoreAssembliesUpdateInfo
      {
        Name = LocalizableStrings.Instance.GetString( "lanleLorCoreUpdatesLabel" ),
        UserFriendlyName = LocalizableStrings.Instance.GetString( "lanleLorCoreUpdatesLabel" ),
        Version = new System.Version( "1.9.31.0" ),
        NewVersion = UpdateManager.NewVersion
      };

      // When the source is invalid, the state fields are not set here, and Refresh then marks the
      // entry Unknown. A core that needs an update is both preselected and flagged
      // HasToBeSelected.
      if( UpdateManager.UpdatesSourceIsValid )
      {
        AssemblyState assemblyState = UpdateManager.IsUpToDate ? AssemblyState.UpToDate : AssemblyState.RequiresUpdate;
        coreSelectableDescription.Selected = assemblyState != AssemblyState.UpToDate;
        coreSelectableDescription.HasToBeSelected = assemblyState != AssemblyState.UpToDate;
        coreSelectableDescription.AssemblyState = assemblyState;
      }

      return coreSelectableDescription;
    }

    private IEnumerable<IAssemblyDescription> GetCultures( bool isCoreUpToDate )
    {
      List<CultureInfo> cultureInfos = UpdateManager.GetInstalledCultures();

      if( UpdateManager.UpdatesSourceIsValid )
      {
        // With a valid source, the list covers every culture the localization offers, not only the
        // installed ones, so cultures that are not installed show up as needing an update.
        return _localization.AvailableCultures.Select((cultureInfo => CreateCultureDescription(isCoreUpToDate, cultureInfos, cultureInfo)));
      }

      var valueConverter = new CultureNameConverter();
      // Without a valid source, only the installed cultures are listed, all with state Unknown; a
      // null list from the manager gives an empty sequence.
      return cultureInfos == null ? new List<IAssemblyDescription>().AsEnumerable() : cultureInfos.Select(cultureInfo => new AssemblyDescription
      {
        AssemblyState = AssemblyState.Unknown,
        Name = cultureInfo.CompareInfo.Name,
        UserFriendlyName = (string)valueConverter.Convert( cultureInfo.CompareInfo.Name, typeof( string ), null, CultureInfo.CurrentUICulture )
      });
    }

    private AssemblyDescription CreateCultureDescription( bool isCoreUpToDate, IEnumerable<CultureInfo> cultureInfos, CultureInfo cultureInfo )
    {
      var valueConverter = new CultureNameConverter();
      AssemblyState assemblyState = GetAssemblyState( cultureInfo, cultureInfos, isCoreUpToDate );

      return new AssemblyDescription
      {
        AssemblyState = assemblyState,
        Name = cultureInfo.Name,
        UserFriendlyName = (string)valueConverter.Convert( cultureInfo.Name, typeof( string ), null, CultureInfo.CurrentUICulture )
      };
    }

    private IEnumerable<PluginAssemblyDescription> GetPluginAssembliesLoadedFromToolDirectory()
    {
      // Several extensions may come from one assembly, and Distinct keeps one entry per assembly.
      // The list is built before the descriptions are created lazily.
      return _extensionManager.LoadedExtensions.Select(extension => extension.GetType().Assembly)
        .Distinct()
        .ToList()
        .Select(asm => _updataDescriptionCreator.GetDescription<PluginAssemblyDescription>(asm, _branding.CurrentBranding));
    }

    private IEnumerable<PluginAssemblyDescription> GetPluginAssemblies( IEnumerable<IAssemblyDescription> pluginAssemblies )
    {
      List<AssemblyName> loadedAssemblies = _extensionManager.LoadedExtensions.Select( i => i.GetType().Assembly.GetName() ).Distinct().ToList();

      return pluginAssemblies.Select( i => CreatePluginDescription( loadedAssemblies, i ) ).ToList();
    }

    private PluginAssemblyDescription CreatePluginDescription( IEnumerable<AssemblyName> loadedAssemblies, IAssemblyDescription description )
    {
      // A server entry is matched to a loaded assembly by file name, ignoring case; for example a
      // code base ending in "/Plugin.DLL" gives "plugin.dll" and matches File "Plugin.dll". With
      // no match, Version stays null.
      AssemblyName assembly = loadedAssemblies.FirstOrDefault( i => Path.GetFileName( i.EscapedCodeBase.ToLower() ) == description.File.ToLower() );
      var pluginDescription = new PluginAssemblyDescription
      {
        Version = assembly == null ? (System.Version)null : assembly.Version,
        NewVersion = description.Version,
        Metadata = new Metadata { Info = description.Metadata.Info },
        Name = description.Metadata.Info,
        UserFriendlyName = description.Metadata.Info,
        Cultures = description.Cultures,
        File = description.File
      };
      // State is computed only after every field is filled in, so this call must stay after the
      // initializer.
      pluginDescription.UpdateAssemblyState();
      return pluginDescription;
    }

    private AssemblyState GetAssemblyState( CultureInfo cultureInfo, IEnumerable<CultureInfo> cultureInfos, bool isCoreUpToDate )
    {
      if( !UpdateManager.UpdatesSourceIsValid )
      {
        return AssemblyState.Unknown;
      }

      // Example: installed {de-DE}, available {de-DE, fr-FR}. If the core is up to date, de-DE is
      // UpToDate and fr-FR is RequiresUpdate; if it is not, both are RequiresUpdate. A culture
      // that is not installed always requires an update.
      if( cultureInfos != null && cultureInfos.Any( i => i.Name == cultureInfo.Name ) )
      {
        return isCoreUpToDate ? AssemblyState.UpToDate : AssemblyState.RequiresUpdate;
      }

      return AssemblyState.RequiresUpdate;
    }

    private void UpdateViewVisibility()
    {
      // When not connected, the button and the notification keep their previous values.
      if( UpdateManager.ConnectionStatus == ConnectionStatus.Connected )
      {
        var isCoreUpdateNeeded = false;
        var isPluginUpdateNeeded = false;

        // The core and plugin flags are computed only when both of those branches exist; otherwise
        // they stay false and only cultures decide.
        if( CoreAssembliesUpdateInfo != null && PluginAssemblies != null )
        {
          isCoreUpdateNeeded = CoreAssembliesUpdateInfo.AssemblyState == AssemblyState.RequiresUpdate;
          isPluginUpdateNeeded = PluginAssemblies != null && PluginAssemblies.Items.Any( i => i.AssemblyState == AssemblyState.RequiresUpdate );
        }

        bool isCultureUpdateNeeded = Cultures != null && Cultures.Items.Any( i => i.AssemblyState == AssemblyState.RequiresUpdate );

        // The button is enabled when any branch has an entry that requires an update, and the tab
        // header notification mirrors that value.
        UpdateButtonEnabled = isCultureUpdateNeeded || isCoreUpdateNeeded || isPluginUpdateNeeded;

        TabHeader.IsUpdatesNotificationEnabled = UpdateButtonEnabled;
      }
    }

    private void UpdateManagerPropertyChanged( object sender, PropertyChangedEventArgs e )
    {
      // A change in source validity changes every entry's state, so the whole tree is rebuilt. A
      // connection change only needs the Status binding refreshed.
      if( e.PropertyName == GetPropertyName( () => UpdateManager.UpdatesSourceIsValid ) )
      {
        Refresh();
      }

      if( e.PropertyName == GetPropertyName( () => UpdateManager.ConnectionStatus ) )
      {
        OnPropertyChanged( () => Status );
      }

      // This runs for every manager property change, so the button and notification are recomputed
      // after a reconnect even when nothing else changed.
      UpdateViewVisibility();
    }

    private void UpdateManagerUpdatesRefreshedEvent( object sender, EventArgs e )
    {
      // New update data from the manager replaces the whole tree.
      Refresh();
    }
  }
}
