/*
 * Base display item that holds a display name and a link to its owning session, and raises
 * property-change notifications when either is set. Derived items override OnSessionDisplayItemSet
 * to react once a session is attached, and call SetDirtyFlag to mark that session as modified.
 */
using Calrito.Opc.Client.Model.Project;
using Calrito.Opc.Client.UIModel.MVVM;

namespace Calrito.Opc.Client.Model
{
  public class ModelDisplayName : BaseDisplayItem
  {
    private string _displayName;
    private SessionDisplayItem _sessionDisplayItem;

    public SessionDisplayItem SessionDisplayItem
    {
      get
      {
        return _sessionDisplayItem;
      }

      set
      {
        _sessionDisplayItem = value;
        // The hook runs before the change notification, so overrides see the new session before
        // any listener is told of the change.
        OnSessionDisplayItemSet();
        OnPropertyChanged("SessionDisplayItem");
      }
    }

    public string DisplayName
    {
      get
      {
        return _displayName;
      }

      set
      {
        _displayName = value;
        OnPropertyChanged("DisplayName");
      }
    }

    /// <summary>
    /// Does nothing until a session is assigned, so edits made before that point never mark any
    /// session as modified.
    /// </summary>
    protected void SetDirtyFlag()
    {
      if (this.SessionDisplayItem != null)
      {
        SessionDisplayItem.SetSessionIsModified(this);
      }
    }

    protected virtual void OnSessionDisplayItemSet()
    {
    }
  }
}
