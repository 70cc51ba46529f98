/*
 * Display item for one OPC UA reference. It stores the reference type, the source and target node
 * ids, the client session and the reference description, and uses its inherited string Value as
 * its text. Only TargetNodeId and IconUri raise change notifications.
 */
using Opc.Ua;
using Calrito.Opc.Ua.Client;

namespace Calrito.Opc.Client.Model
{
  public class ReferenceInfo : ModelDisplayName<string>
  {
    private string _iconUri;
    private NodeId _targetNodeId;

    public NodeId ReferenceTypeId { get; set; }

    public NodeId SourceId { get; set; }

    public NodeId TargetNodeId
    {
      get
      {
        return _targetNodeId;
      }

      set
      {
        _targetNodeId = value;
        OnPropertyChanged("TargetNodeId");
      }
    }

    public ClientSession Session { get; set; }

    public string IconUri
    {
      get
      {
        return _iconUri;
      }

      set
      {
        _iconUri = value;
        OnPropertyChanged("IconUri");
      }
    }

    /// <summary>
    /// Evaluated on every read: it is false for a null or empty IconUri.
    /// </summary>
    public bool HasIconUri
    {
      get
      {
        return !string.IsNullOrEmpty(IconUri);
      }
    }

    public ReferenceDescriptionEx ReferenceDescription { get; set; }
  }
}
