namespace JallaRel.MyDac
{
  // The property ids the components hand to the session's and command's GetProp/SetProp; their values are the
  // ones TMySQLCommand.GetProp/SetProp and TMySQLConnection.GetProp switch on.
  public enum MySQLCommandProp { pnCommandTimeout = 1016, pnReadParams = 1026, pnParamNamePos = 1027, pnParamCheck = 1028 }
  public enum MySQLConnectionProp { pnInsertID = 1003 }
}
