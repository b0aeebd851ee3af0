/*
 * Offers only Critical, which passes the message unchanged to the global Log class.
 */
namespace SoulEngine
{
    public static class Log
    {
        public static void Critical(object msg)
        {
            global::Log.Critical(msg);
        }
    }
}
