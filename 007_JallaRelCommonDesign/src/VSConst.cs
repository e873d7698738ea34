/*
 * Three exception types form a chain, DesignFailureException under DesignStateException under
 * DesignException (a SystemException), so a catch for DesignException also catches the other two.
 */
namespace JallaRel.Common.Design
{
  [System.Serializable]
  internal class DesignException : System.SystemException
  {
    public DesignException()
    {
      // The parameterless and message constructors set this fixed HResult, and both derived types
      // reach it by chaining to them.
      this.HResult = -2146232032;
    }

    public DesignException(string message)
        : base(message)
    {
      this.HResult = -2146232032;
    }

    /// <summary>
    /// Rebuilds the exception from serialized data through the base class.
    /// </summary>
    protected DesignException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }

    /// <summary>
    /// This overload does not set HResult, so it keeps the value the base constructor assigns.
    /// </summary>
    public DesignException(string message, System.Exception innerException)
        : base(message, innerException)
    {
    }
  }


  [System.Serializable]
  internal class DesignStateException : DesignException
  {
    public DesignStateException()
        : base()
    {
    }

    public DesignStateException(string message)
        : base(message)
    {
    }

    protected DesignStateException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }
  }


  [System.Serializable]
  internal class DesignFailureException : DesignStateException
  {
    public DesignFailureException()
        : base()
    {

    }

    public DesignFailureException(string message)
        : base(message)
    {

    }

    protected DesignFailureException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {

    }
  }
}
