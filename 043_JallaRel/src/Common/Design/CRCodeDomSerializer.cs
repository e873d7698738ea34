/*
 * Hands serialization and deserialization to the CodeDom serializer registered for the base type
 * of GetSerializedType(). When serializing yields a statement collection, ProcessStatements may
 * rewrite it before it is returned. Subclasses supply the type and can override the hook.
 */
using System;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;

namespace JallaRel.Common.Design
{
  public abstract class CRCodeDomSerializer : CodeDomSerializer
  {
    protected abstract Type GetSerializedType();

	  public override object Serialize(IDesignerSerializationManager manager, object value)
	  {
	    CodeDomSerializer baseClassSerializer;
	    baseClassSerializer = (CodeDomSerializer)manager.GetSerializer(GetSerializedType().BaseType, typeof(CodeDomSerializer));

	    // We first let the base class serialize all of its normal content for us.
      object codeObject = baseClassSerializer.Serialize(manager, value);
     
	    // If it returns a statement collection, tweak it.
	    if (codeObject is CodeStatementCollection)
        ProcessStatements(value, (CodeStatementCollection) codeObject);

	    return codeObject;
	  }

    public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
    {
      CodeDomSerializer baseClassSerializer;
	    baseClassSerializer = (CodeDomSerializer) manager.GetSerializer(GetSerializedType().BaseType, typeof(CodeDomSerializer));
	    return baseClassSerializer.Deserialize(manager, codeObject);
    }

    /// <summary>
    /// The default hook leaves the statements as they are. It runs only when the base serializer
    /// returned a CodeStatementCollection.
    /// </summary>
    protected virtual void ProcessStatements(object value, CodeStatementCollection statements)
    {
    }
  }
}
