/*
 * Adds a typed, change-notifying Value to a display item, and uses that value as its text.
 */
namespace Calrito.Opc.Client.Model
{
  public class ModelDisplayName<T> : ModelDisplayName
  {
    private T _value;

    public T Value
    {
      get
      {
        return _value;
      }

      set
      {
        _value = value;
        OnPropertyChanged("Value");
      }
    }

    public override string ToString()
    {
      // A null reference value falls back to the base type name; a value-type T always takes the
      // first branch.
      if (Value != null)
      {
        return Value.ToString();
      }

      return base.ToString();
    }
  }
}
