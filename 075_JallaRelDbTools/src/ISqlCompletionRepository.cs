/*
 * Contract holding one untyped provider object that can be read and replaced.
 */
namespace JallaRel.DbTools{
  public interface ISqlCompletionRepository{

    object Provider { set; get; }

  }

}
