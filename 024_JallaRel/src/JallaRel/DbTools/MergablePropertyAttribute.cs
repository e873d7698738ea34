using System;

namespace JallaRel.DbTools
{
  /// <summary>
  /// Names a property that the marked event, method, property or option field can be merged with.
  /// </summary>
  [AttributeUsageAttribute (AttributeTargets.Event | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field)]
  public class MergablePropertyAttribute : Attribute
  {
    private string propertyName;

    public MergablePropertyAttribute(string propertyName)
    {
      // Stored as given; null or empty is not checked.
      this.propertyName = propertyName;
    }

    public string PropertyName
    {
      get
      {
        return this.propertyName;
      }
    }
  }
}
