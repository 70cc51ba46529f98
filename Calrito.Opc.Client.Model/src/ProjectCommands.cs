/*
 * Static Prism commands that connect, start or stop the selected state-managed project items on a
 * BackgroundWorker. InitializeGlobalCommands must run first, because every execute and can-execute
 * path reads the stored ProjectStructure. Each execute takes a snapshot of the selection, connects
 * or disconnects every item off the calling thread, and then logs any error. After a connect or
 * start with exactly one item selected, it may rebrowse that item or announce a monitored-item
 * state change. All three commands share one can-execute check, which also updates IsEnabled and
 * raises CommandsEnablingChanged.
 */
using Microsoft.Practices.Prism.Commands;
using Opc.Ua;
using Calrito.Opc.Client.Model.Project;
using Calrito.Opc.Client.UIModel.Command;
using Calrito.Opc.Ua;
using Calrito.Opc.Ua.Client;
using System;
using System.ComponentModel;
using System.Linq;

namespace Calrito.Opc.Client.Model
{
  public static class ProjectCommands
  {
    #region Members
    //OPC-Commands
    //Connect/Disconnect-Commands
    public static DelegateCommand<object> ChangeStateToConnectedCommand = new DelegateCommand<object>(ExecuteChangeStateToConnectedCommand, CanExecuteChangeStateCommand);
    public static DelegateCommand<object> ChangeStateToStartedCommand = new DelegateCommand<object>(ExecuteChangeStateToStartedCommand, CanExecuteChangeStateCommand);
    public static DelegateCommand<object> ChangeStateToStopedCommand = new DelegateCommand<object>(ExecuteChangeStateToStopedCommand, CanExecuteChangeStateCommand);
    #endregion Members

    #region Events

    /// <summary>
    /// Raised with a null sender and null arguments from the shared can-execute check, and only
    /// while something is selected.
    /// </summary>
    public static event EventHandler CommandsEnablingChanged;
    public static event EventHandler MonitoredItemStateChanged;
    #endregion Events

    #region GlobalCommands

    public static void InitializeGlobalCommands(ProjectStructure projectStructure)
    {
      ProjectStructure = projectStructure;
    }

    private static ProjectStructure ProjectStructure { get; set; }

    /// <summary>
    /// Asks the UI to re-run the can-execute check for all three commands, for example after an
    /// item's busy state changes.
    /// </summary>
    public static void RaiseCanExecuteChanged()
    {
      ChangeStateToStartedCommand.RaiseCanExecuteChanged();
      ChangeStateToConnectedCommand.RaiseCanExecuteChanged();
      ChangeStateToStopedCommand.RaiseCanExecuteChanged();
    }

    private static void ExecuteChangeStateToConnectedCommand(object argument)
    {
      var deep = false;
      if (argument != null)
      {
        // Only an argument equal to the string "Deep" turns on deep mode; null and any other value
        // keep the shallow default.
        if (argument.Equals("Deep"))
        {
          deep = true;
        }
      }

      // ToArray freezes the selection, so selection changes made while the worker runs don't alter
      // which items are processed.
      var currentItems = ProjectStructure.SelectedStateManagementItems.ToArray();
      var worker = new BackgroundWorker();
      worker.DoWork += (sender, e) =>
      {
        foreach (var item in currentItems)
        {
          ProjectStructure.ProjectIsModified = true;
          // The false second argument separates connect from start, which passes true. An
          // exception here ends the loop, so later items are skipped, and it reaches the completed
          // handler as e.Error.
          item.Connect(deep, false);
        }
      };
      worker.RunWorkerCompleted += (sender, e) =>
      {
        if (e.Error != null)
        {
          ApplicationManagement.Log(TraceMasks.Error, "ProjectCommands.ExecuteChangeStateToConnectedCommand", e.Error.Message, e.Error);
          // A failed connect returns before rebrowsing; the start command rebrowses even after an
          // error.
          return;
        }

        RebrowseSession(currentItems);
      };
      worker.RunWorkerAsync();
    }

    private static void ExecuteChangeStateToStartedCommand(object argument)
    {
      var deep = false;
      if (argument != null)
      {
        if (argument.Equals("Deep"))
        {
          deep = true;
        }
      }

      var currentItems = ProjectStructure.SelectedStateManagementItems.ToArray();
      var worker = new BackgroundWorker();
      worker.DoWork += (sender, e) =>
      {
        foreach (var item in currentItems)
        {
          ProjectStructure.ProjectIsModified = true;
          item.Connect(deep, true);
        }
      };
      worker.RunWorkerCompleted += (sender, e) =>
      {
        if (e.Error != null)
        {
          ApplicationManagement.Log(TraceMasks.Error, "ProjectCommands.ExecuteChangeStateToStartedCommand", e.Error.Message, e.Error);
        }

        RebrowseSession(currentItems);
      };
      worker.RunWorkerAsync();
    }

    private static void RebrowseSession(ProjectItemDisplayItem[] currentItems)
    {
      // Rebrowsing only happens when exactly one item was acted on and that item is a session that
      // reports it needs one.
      var session = currentItems.Length == 1 ? currentItems[0] as SessionDisplayItem : null;
      if (session != null && session.SessionNeedsRebrowse)
      {
        session.Rebrowse();
        ProjectStructure.OnSelectionChanged(ProjectStructure);
      }

      if (currentItems.Length == 1 && currentItems[0] is MonitoredItemDisplayItem)
      {
        // Raised with null sender and arguments when the single processed item is a monitored
        // item.
        MonitoredItemStateChanged?.Invoke(null, null);
      }
    }

    private static void ExecuteChangeStateToStopedCommand(object argument)
    {
      var deep = false;
      if (argument != null)
      {
        if (argument.Equals("Deep"))
        {
          deep = true;
        }
      }

      var currentItems = ProjectStructure.SelectedStateManagementItems.ToArray();
      var worker = new BackgroundWorker();
      worker.DoWork += (sender, e) =>
      {
        foreach (var item in currentItems)
        {
          ProjectStructure.ProjectIsModified = true;
          // Stopping performs no rebrowse and raises no state-change event when it completes.
          item.Disconnect(deep);
        }
      };
      worker.RunWorkerCompleted += (sender, e) =>
      {
        if (e.Error != null)
        {
          ApplicationManagement.Log(TraceMasks.Error, "ProjectCommands.ExecuteChangeStateToStopedCommand", e.Error.Message, e.Error);
        }
      };
      worker.RunWorkerAsync();
    }

    /// <summary>
    /// Has side effects: it overwrites the shared IsEnabled flag, and it can raise
    /// CommandsEnablingChanged. One busy item disables all three commands, null items are skipped,
    /// and an empty selection also disables them.
    /// </summary>
    private static bool CanExecuteChangeStateCommand(object argument)
    {
      if (ProjectStructure.SelectedStateManagementItems.Count > 0)
      {
        foreach (var item in ProjectStructure.SelectedStateManagementItems)
        {
          if (item != null && item.IsBusy)
          {
            IsEnabled = false;
            CallEnabledChanged();
            return false;
          }
        }

        IsEnabled = true;
      }
      else
      {
        IsEnabled = false;
      }

      CallEnabledChanged();
      return IsEnabled;
    }

    private static void CallEnabledChanged()
    {
      if (CommandsEnablingChanged != null)
      {
        // This checks SelectedItems rather than SelectedStateManagementItems, so the event can
        // still fire when the state-managed selection is empty.
        if (ProjectStructure.SelectedItems.Count > 0)
        {
          CommandsEnablingChanged(null, null);
        }
      }
    }

    /// <summary>
    /// Holds the result of whichever can-execute check ran most recently, and is shared by all
    /// three commands.
    /// </summary>
    public static bool IsEnabled { get; set; }
    #endregion GlobalCommands
  }
}
