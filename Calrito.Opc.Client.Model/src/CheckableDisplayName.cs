namespace Calrito.Opc.Client.Model
{
  /// <summary>
  /// Display item with a value that can be checked on a list.
  /// </summary>
  public class CheckableDisplayName<T> : ModelDisplayName<T>
  {
    private bool _isChecked;

    public bool IsChecked
    {
      get
      {
        return _isChecked;
      }

      set
      {
        _isChecked = value;
        OnPropertyChanged("IsChecked");
      }
    }
  }
}
