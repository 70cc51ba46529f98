/*
 * Integer display item that keeps a change-notifying ValueRank separate from its inherited int
 * Value.
 */
namespace Calrito.Opc.Client.Model
{
  public class ValueRankModelDisplayName : ModelDisplayName<int>
  {
    private int _valueRank;

    public int ValueRank
    {
      get
      {
        return _valueRank;
      }

      set
      {
        _valueRank = value;
        OnPropertyChanged("ValueRank");
      }
    }
  }
}
