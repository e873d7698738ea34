/*
 * A type converter whose convertible database type is set to Number when it is created.
 */
namespace JallaRel.Oracle
{
  internal class NumberParameter : OracleDbTypeConverter
  {
    public NumberParameter() => this.convertibleDbType = OracleDbType.Number;
  }
}
