/*
 * Names four authentication options: not identified, SSL, X509 and specified.
 */
namespace JallaRel.DbTools.Security.MySql
{
    public enum Authentications
    {
        NotIdentified,
        SSL,
        X509,
        Specified
    }
}
